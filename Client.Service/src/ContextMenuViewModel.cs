/*
 * Holds the item a context menu is shown for, plus a command that closes the menu. Setting
 * CurrentItem raises change notices for both CurrentItem and the derived ItemInfo text.
 * HideContextMenuCommand resolves the shell view model from the service locator when it runs and
 * asks it to hide the menu.
 */
#region

using System;
using System.Windows;
using Client.Infrastructure;
using Client.Infrastructure.ContextMenuOperationBase;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;

#endregion

namespace Client.Service
{
    public class ContextMenuViewModel : NotificationObject, IContextMenuViewModel
    {
        private ContextMenuItem _currentItem;

        public ContextMenuViewModel()
        {
            HideContextMenuCommand = new DelegateCommand(OnHideContextMenu);
        }

        private void OnHideContextMenu()
        {
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideContextMenu();
        }


        public ContextMenuItem CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // An equal value returns early, so bindings get no notice for a no-op assignment.
                if (object.Equals(value, _currentItem))
                {
                    return;
                }
                _currentItem = value;
                RaisePropertyChanged(()=>CurrentItem);
                // ItemInfo is computed from CurrentItem and has no setter, so its notice must be
                // raised here.
                RaisePropertyChanged(() => ItemInfo);
            }
        }

       
        public DelegateCommand HideContextMenuCommand { get; set; }


        public string ItemInfo
        {
            get
            {
                if (CurrentItem != null)
                {
                    return CurrentItem.ContextMenuTitle;
                }
                // With no item, bindings get an empty title rather than null.
                return "";
            }
        }
    }
}
