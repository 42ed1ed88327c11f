/*
 * Base class for list items that open a shared context menu. Each action is a Prism
 * DelegateCommand pairing an On method with a Can method; by default every Can returns false and
 * every On only hides the menu, so a subclass enables an action by overriding both.
 * ContextMenuCommand hands this item to the context-menu view model and then asks the shell to
 * show the menu. The Commands list drives HasContextMenuFunction.
 */
namespace Client.Infrastructure.ContextMenuOperationBase
{
    using Client.Infrastructure.ViewModelInterface;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.ViewModel;
    using CommonServiceLocator;
    using System.Collections.Generic;

    public abstract class ContextMenuItem : NotificationObject
    {
        public abstract string ContextMenuTitle { get; }
        /// <summary>
        /// Default labels for the menu entries; subclasses may override them, while
        /// ContextMenuTitle must be supplied.
        /// </summary>
        public virtual string NewItemTitle { get { return "新建"; } }
        public virtual string EditItemTitle { get { return "重命名"; } }
        public virtual string MoveUpTitle { get { return "上移"; } }
        public virtual string MoveDownTitle { get { return "下移"; } }
        public DelegateCommand DownloadCommand { get; set; }
        public DelegateCommand ViewCommand { get; set; }
        public DelegateCommand RenameCommand { get; set; }
        public DelegateCommand MoveUpCommand { get; set; }
        public DelegateCommand MoveDownCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand NewItemCommand { get; set; }
        public DelegateCommand LockItemCommand { get; set; }
        public DelegateCommand UnlockItemCommand { get; set; }
        public DelegateCommand ContextMenuCommand { get; set; }
        public List<DelegateCommand> Commands { get; set; }
        /// <summary>
        /// True when any command in Commands can run. With the base Can methods all false it is
        /// false; a subclass that enables only MoveUp or NewItem still gets false, because those
        /// two commands are not in the list.
        /// </summary>
        public bool HasContextMenuFunction { get { return Commands.Exists(cmd => cmd.CanExecute()); } }

        public ContextMenuItem()
        {
            // The delegates bind to virtual methods, so when a command runs or is queried, the
            // subclass override is what executes, even though the commands are created in the base
            // constructor.
            this.DownloadCommand = new DelegateCommand(this.OnDownload, this.CanDownload);
            this.ViewCommand = new DelegateCommand(this.OnView, this.CanView);
            this.RenameCommand = new DelegateCommand(this.OnEdit, this.CanEdit);
            this.MoveUpCommand = new DelegateCommand(this.OnMoveUp, this.CanMoveUp);
            this.MoveDownCommand = new DelegateCommand(this.OnMoveDown, this.CanMoveDown);
            this.DeleteCommand = new DelegateCommand(this.OnDelete, this.CanDelete);
            this.NewItemCommand = new DelegateCommand(this.OnNewItem, this.CanNewItem);
            this.LockItemCommand = new DelegateCommand(this.OnLockItem, this.CanLockItem);
            this.UnlockItemCommand = new DelegateCommand(this.OnUnlockItem, this.CanUnlockItem);
            // The list holds the command objects created above; assigning a new command to a
            // property afterwards does not change what the list contains.
            this.Commands = new List<DelegateCommand>
            {
                DownloadCommand, ViewCommand, RenameCommand, MoveDownCommand, DeleteCommand, LockItemCommand, UnlockItemCommand
            };
            // Created without a Can method, so it can always run.
            this.ContextMenuCommand = new DelegateCommand(this.OpenContextMenu);
        }

        public virtual void OpenContextMenu()
        {
            // CurrentItem is set before the menu is shown so that the menu binds to this item
            // rather than the previous one.
            ServiceLocator.Current.GetInstance<IContextMenuViewModel>().CurrentItem = this;
            ServiceLocator.Current.GetInstance<ShellViewModel>().ShowContextMenu();
        }

        /// <summary>
        /// A Can method that later starts returning true needs the command's RaiseCanExecuteChanged
        /// call before bound menu entries enable themselves.
        /// </summary>
        public virtual bool CanDelete()
        {
            return false;
        }

        /// <summary>
        /// Overrides that do not call base must hide the menu themselves, or it stays open after
        /// the action.
        /// </summary>
        public virtual void OnDelete()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanMoveDown()
        {
            return false;
        }

        public virtual void OnMoveDown()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanMoveUp()
        {
            return false;
        }

        public virtual void OnMoveUp()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanDownload()
        {
            return false;
        }

        public virtual void OnDownload()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanView()
        {
            return false;
        }

        public virtual void OnView()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanEdit()
        {
            return false;
        }

        public virtual void OnEdit()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanNewItem()
        {
            return false;
        }

        public virtual void OnNewItem()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanLockItem()
        {
            return false;
        }

        public virtual void OnLockItem()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }

        public virtual bool CanUnlockItem()
        {
            return false;
        }

        public virtual void OnUnlockItem()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }
    }
}
