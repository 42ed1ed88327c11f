/*
 * Drives the extra-resource tab of a learning unit: the folder being browsed, its title as path
 * text, the tab header count and the Upward and new-folder commands. FillExtraFolders receives a
 * unit's folder models, builds a browsed folder and a separate root folder from the extend-folder
 * model, and announces the new current folder through the learning-panel service. Folder requests
 * raised by the service are loaded asynchronously with GetExtraFolderResource and filled into the
 * folder view model. UpdateExtraFolder then makes the folder current and announces it again, while
 * UpdateExtraFolders only refreshes the shown folder in place. Both loaders share the IsBusy flag,
 * so a request that arrives during a load is dropped, not queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model;
using Model.WebApi;
using PublishLogger;

namespace Client.CourseTabs.Learning.Panel
{
	public class ExtraResourcePanelViewModel : NotificationObject, ITabItemViewModel
	{

		private readonly ILearningPanelBusinessService _learningPanelBusinessService;
		private readonly IEventAggregator _eventAggregator;
		private readonly ICourseCenterBusinessService _courseCenterBusinessService;
		private bool _isBusy;
		private ExtraFolderViewModel _currentExtraFolder;

		public ExtraResourcePanelViewModel(ILearningPanelBusinessService learningPanelBusinessService,
			IEventAggregator eventAggregator, ICourseCenterBusinessService courseCenterBusinessService)
		{
			_learningPanelBusinessService = learningPanelBusinessService;
			_eventAggregator = eventAggregator;
			_courseCenterBusinessService = courseCenterBusinessService;
			_learningPanelBusinessService.CurrentExtraFolderUpdated += _learningPanelBusinessService_CurrentExtraFolderUpdated;
			_learningPanelBusinessService.UserTrySetCurrentExtraFolderEvent +=
				LearningPanelBusinessServiceOnUserTrySetCurrentExtraFolderEvent;
			_learningPanelBusinessService.ShouldUpdateExtraFoldersEvent += LearningPanelBusinessServiceOnShouldUpdateExtraFoldersEvent;
			// Entering a course only refreshes CurrentCourse, which reads straight through to the
			// course-center service.
			_eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseEntered);
			// Upward is enabled only while the current folder's Id differs from the root's, and
			// its state is re-queried in the CurrentExtraFolderUpdated handler.
			UpwardCommand = new DelegateCommand(GoUpward, CanUpward);
			NewExtendFolderCommand = new DelegateCommand(OnNewExtendFolder);
		}
	    private void LearningPanelBusinessServiceOnShouldUpdateExtraFoldersEvent(object sender, EventArgs e)
	    {
	        // Reloads the folder already shown; with no folder current, the null check in
	        // UpdateExtraFolders sends the failure to WhenFailed.
	        UpdateExtraFolders(CurrentExtraFolder);
	    }

	    private async void UpdateExtraFolders(ExtraFolderViewModel extraFolder)
		{
			// Shared busy guard: a reload requested while any folder load is pending is ignored,
			// and nothing retries it later.
			if (IsBusy)
			{
				return;
			}
			IsBusy = true;
			try
			{
				if (extraFolder == null)
				{
					// Thrown inside the try block, so a missing folder is reported and logged like
					// any load failure, and finally still resets IsBusy.
					throw new ArgumentNullException("extraFolder");
				}

				FolderSubItemModel items = await _learningPanelBusinessService.GetExtraFolderResource(extraFolder);
				// Refills the folder in place without reassigning CurrentExtraFolder or announcing
				// it, so the path text and Upward state are left as they were.
				extraFolder.FillWithSubItems(items);
			}
			catch (Exception e)
			{
				// Nothing awaits an async void method, so every failure is handed to the service
				// and written to the log here instead of propagating.
				_learningPanelBusinessService.WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<ExtraResourcePanelViewModel.UpdateExtraFolders>__________" + e.Message.ToString());
			}
			finally
			{
				IsBusy = false;
			}
		}
		private void UpdateUi()
		{
			// The count comes from the root instance, e.g. ItemsCount 5 gives 扩展资源[5];
			// ExtraFolderRoot must already be set when this runs.
			Header = string.Format("扩展资源[{0}]", ExtraFolderRoot.Model.ItemsCount);
			RaisePropertyChanged(() => Header);
			RaisePropertyChanged(() => FolderPathString);
		}
		private bool CanUpward()
		{
			return IsExtraFolderNotRoot;
		}

		private void LearningPanelBusinessServiceOnUserTrySetCurrentExtraFolderEvent(object sender, EventArgs eventArgs)
		{
			// The folder to open arrives as the event sender; any other sender throws here,
			// outside a try block, into the code that raised the event.
			var folder = sender as ExtraFolderViewModel;
			if (folder == null)
			{
				throw new ArgumentNullException("sender");
			}
			UpdateExtraFolder(folder);

		}

		/// <summary>
		/// Loads the items first and makes the folder current only after that, so a failed load
		/// leaves the previous folder shown.
		/// </summary>
		private async void UpdateExtraFolder(ExtraFolderViewModel extraFolder)
		{
			if (IsBusy)
			{
				return;
			}
			IsBusy = true;
			try
			{
				FolderSubItemModel items = await _learningPanelBusinessService.GetExtraFolderResource(extraFolder);
				extraFolder.FillWithSubItems(items);
				CurrentExtraFolder = extraFolder;
				_learningPanelBusinessService.InvokeExtraFolderUpdated(CurrentExtraFolder);
				
			}
			catch (Exception e)
			{
				_learningPanelBusinessService.WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<ExtraResourcePanelViewModel.UpdateExtraFolder>__________" + e.Message.ToString());
			}
			finally
			{
				IsBusy = false;
			}
		}

		private void CourseEntered(CourseViewModel course)
		{
			RaisePropertyChanged(() => CurrentCourse);
		}

		private void OnNewExtendFolder()
		{
			_learningPanelBusinessService.NewExtendFolder(ExtraFolderRoot);
		}

		private void GoUpward()
		{
			// At a folder with no parent nothing happens; otherwise the parent is reloaded and
			// becomes current through UpdateExtraFolder.
			if (CurrentExtraFolder.ParentExtraFolder != null)
			{
				UpdateExtraFolder(CurrentExtraFolder.ParentExtraFolder);
			}

		}
		/// <summary>
		/// Handles every folder change announced through the service, including the ones this class
		/// announces, and re-evaluates CanUpward so the Upward button follows the new folder.
		/// </summary>
		private void _learningPanelBusinessService_CurrentExtraFolderUpdated(object sender, EventArgs e)
		{
			RaisePropertyChanged(() => CurrentExtraFolder);
			RaisePropertyChanged(() => FolderPathString);
			RaisePropertyChanged(() => IsExtraFolderNotRoot);
			UpwardCommand.RaiseCanExecuteChanged();
		}

        public bool IsBusy
		{
			get { return _isBusy; }
			private set
			{
				_isBusy = value;
				RaisePropertyChanged(() => IsBusy);
			}
		}

	    public ExtraFolderViewModel CurrentExtraFolder
		{
			get { return _currentExtraFolder; }
			set
			{
				// Assigning this refreshes only the folder and its path; IsExtraFolderNotRoot and
				// the Upward command update through the service's CurrentExtraFolderUpdated event.
				_currentExtraFolder = value;
				RaisePropertyChanged(() => CurrentExtraFolder);
				RaisePropertyChanged(() => FolderPathString);
			}
		}

		/// <summary>
		/// Filled from the same model as the first browsed folder; here only its ItemsCount and Id
		/// are read.
		/// </summary>
		public ExtraFolderViewModel ExtraFolderRoot { get; private set; }

		public DelegateCommand UpwardCommand { get; set; }

		public CourseViewModel CurrentCourse
		{
			get { return _courseCenterBusinessService.CurrentCourse; }
		}


		public DelegateCommand NewExtendFolderCommand { get; set; }

		public string FolderPathString
		{
			get
			{
				// Only the current folder's title is shown, not a full path; the fixed root text
				// appears only while no folder is current.
				if (CurrentExtraFolder != null)
				{
					return CurrentExtraFolder.Model.Title;
				}
				return "//扩展资源/";
			}
		}
		public bool IsExtraFolderNotRoot
		{
			get { return !IsExtraFolderRoot; }
		}

		public bool IsExtraFolderRoot
		{
			get
			{
				// Counts as root unless both folders exist and their Ids differ, so before
				// FillExtraFolders has run, Upward stays disabled.
				if (CurrentExtraFolder != null && ExtraFolderRoot != null && CurrentExtraFolder.Model.Id != ExtraFolderRoot.Model.Id)
				{
					return false;
				}
				return true;
			}
		}

		public string Header { get; private set; }


	    #region Extra Folder

		#region Drop

		public DelegateCommand OnDropCommand { get; set; }

		#endregion
		#endregion
		#region Accept Data

		public void FillExtraFolders(LearningUnitViewModel learningUnit, IEnumerable<FolderModel> folders)
		{
			// The old folder's items and the selection are cleared before the new unit's folders
			// are built.
			if (CurrentExtraFolder != null)
			{
				CurrentExtraFolder.FolderItems.Clear();
				CurrentExtraFolder = null;
			}
			// Single requires exactly one ExtendFolder entry in the list and throws if there is
			// none or more than one.
			var subExtraFolders = folders.Single(fd => fd.FolderType == FolderTypeEnum.ExtendFolder);
			// Two instances are filled from the same model. One is browsed; the root keeps the
			// header count and the Id for the root check. The unit is set before filling, so the
			// sub-folders and files copy it.
			var courseFolder = ServiceLocator.Current.GetInstance<ExtraFolderViewModel>();
			courseFolder.ParentLearningUnit = learningUnit;
			courseFolder.FillWithModel(subExtraFolders);

			var extraFolderRoot = ServiceLocator.Current.GetInstance<ExtraFolderViewModel>();
			extraFolderRoot.ParentLearningUnit = learningUnit;
			extraFolderRoot.FillWithModel(subExtraFolders);
			CurrentExtraFolder = courseFolder;
			ExtraFolderRoot = extraFolderRoot;
			// Announced only after both properties are set; UpdateUi then reads ExtraFolderRoot
			// for the header count.
			_learningPanelBusinessService.InvokeExtraFolderUpdated(CurrentExtraFolder);
			UpdateUi();
		}


		#endregion

	}
}
