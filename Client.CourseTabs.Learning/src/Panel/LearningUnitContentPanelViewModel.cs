/*
 * Coordinates the content shown for one learning unit. On the service's
 * UserTrySetCurrentLearningUnitEvent, it loads the unit's folder structure and passes it to the
 * courseware and extra-resource panel view models. It then sets the title and navigates the
 * content tab region to CoursewarePanel. Leave and enter events are published around a switch to a
 * different unit, while reopening the same unit reloads its content without them. Leaving the
 * course clears the shown unit, which hides the content.
 */
using System;
using System.Collections.Generic;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Client.Infrastructure.ViewModel.Folder;
using Model.WebApi;
using PublishLogger;

namespace Client.CourseTabs.Learning.Panel
{
	public class LearningUnitContentPanelViewModel : NotificationObject, IBusy
	{
		private readonly ILearningPanelBusinessService _learningPanelBusinessService;
		private readonly IRegionManager _regionManager;
		private readonly IEventAggregator _eventAggregator;
		private readonly CoursewarePanelViewModel _coursewarePanelViewModel;
		private readonly ExtraResourcePanelViewModel _extraResourcePanelViewModel;
		private bool _isBusy;
		private LearningUnitViewModel _showingLearningUnit;

		public LearningUnitContentPanelViewModel(ILearningPanelBusinessService learningPanelBusinessService,
			IRegionManager regionManager, IEventAggregator eventAggregator, CoursewarePanelViewModel coursewarePanelViewModel,
			ExtraResourcePanelViewModel extraResourcePanelViewModel)
		{
			_learningPanelBusinessService = learningPanelBusinessService;
			_regionManager = regionManager;
			_eventAggregator = eventAggregator;
			_coursewarePanelViewModel = coursewarePanelViewModel;
			_extraResourcePanelViewModel = extraResourcePanelViewModel;
			// On course leave only the shown unit is cleared; no LearningUnitLeftEvent is
			// published for it there.
			_eventAggregator.GetEvent<CourseLeftEvent>().Subscribe(OnCurrentCourseLeft);
			_learningPanelBusinessService.UserTrySetCurrentLearningUnitEvent += LearningPanelBusinessServiceOnUserTrySetCurrentLearningUnitEvent;
			NavigateCommand = new DelegateCommand<string>(OnNavigate);
		}

		private void OnCurrentCourseLeft(CourseViewModel course)
		{
			ShowingLearningUnit = null;
		}

		private void OnNavigate(string view)
		{
			// The view name is the command parameter; the region name must match the one
			// registered in LearningUnitContentPanel.
			_regionManager.RequestNavigate("LearningUnitContentTabRegion", view);
		}

		private async void LearningPanelBusinessServiceOnUserTrySetCurrentLearningUnitEvent(object sender, EventArgs e)
		{
			// A unit selected while another is still loading is ignored, and the user has to
			// select it again.
			if (IsBusy)
			{
				return;
			}
			IsBusy = true;
			try
			{
				var learningUnit = sender as LearningUnitViewModel;
				if (learningUnit == null)
				{
					throw new ArgumentNullException("sender");
				}
				// The title is blanked before the await so the old title is not shown while
				// loading; if the load fails, it stays blank.
				CurrentLearningUnitTitle = string.Empty;
				RaisePropertyChanged(() => CurrentLearningUnitTitle);
				// Matching Ids count as a reopen even for a different view model instance; e.g.
				// selecting the shown unit again reloads its content without leave or enter
				// events.
				bool sameReopen = ShowingLearningUnit != null && ShowingLearningUnit.Model.Id == learningUnit.Model.Id ;
				if (!sameReopen)
				{
					// On a switch, the left event fires for the old unit and ShowingLearningUnit
					// becomes null, which hides the content during the await.
					InvokeLeftShowingLearningUnitEvent();
				}

				IEnumerable<FolderModel> folders = await _learningPanelBusinessService.GetLearningUnitStruct(learningUnit.Model.Id);
				// Set only after the load succeeds; if GetLearningUnitStruct throws during a
				// switch, no unit stays shown.
				ShowingLearningUnit = learningUnit;
				FillLearningUnitContent(learningUnit, folders);
				CurrentLearningUnitTitle = learningUnit.Model.Title;
				RaisePropertyChanged(() => CurrentLearningUnitTitle);
				// Every successful load starts on the courseware tab, whichever tab was showing
				// before.
				_regionManager.Regions["LearningUnitContentTabRegion"].RequestNavigate("CoursewarePanel");
				if (!sameReopen)
				{
					// The enter event is published only after both panels are filled and
					// navigation has been requested.
					InvokeEnterShowingLearningUnitEvent(learningUnit);
				}
			}
			catch (Exception ex)
			{
				_learningPanelBusinessService.WhenFailed(ex);
                LogCls.WriteLog(LogCls.LogPath, "<LearningUnitContentPanelViewModel.LearningPanelBusinessServiceOnUserTrySetCurrentLearningUnitEvent>__________" + ex.Message.ToString());
			}
			finally
			{
				IsBusy = false;
			}
		}
		private void FillLearningUnitContent(LearningUnitViewModel learningUnit, IEnumerable<FolderModel> folders)
		{
			// Both panels receive the same folder list; the extra-resource panel throws unless the
			// list holds exactly one ExtendFolder.
			_coursewarePanelViewModel.FillCoursewares(learningUnit, folders);
			_extraResourcePanelViewModel.FillExtraFolders(learningUnit, folders);
		}

		private void InvokeLeftShowingLearningUnitEvent()
		{
			// Does nothing when no unit is shown, e.g. on the first selection after entering a
			// course.
			if (ShowingLearningUnit != null)
			{
				_eventAggregator.GetEvent<LearningUnitLeftEvent>().Publish(ShowingLearningUnit);
				ShowingLearningUnit = null;
			}
		}

		private void InvokeEnterShowingLearningUnitEvent(LearningUnitViewModel learningUnit)
		{
			if (learningUnit != null)
			{
				ShowingLearningUnit = learningUnit;
				_eventAggregator.GetEvent<LearningUnitEnterEvent>().Publish(ShowingLearningUnit);
			}
		}

		#region Bind target
		public bool IsBusy
		{
			get { return _isBusy; }
			private set
			{
				_isBusy = value;
				RaisePropertyChanged(() => IsBusy);
			}
		}

		public LearningUnitViewModel ShowingLearningUnit
		{
			get { return _showingLearningUnit; }
			set
			{
				_showingLearningUnit = value;
				RaisePropertyChanged(() => ShowingLearningUnit);
				RaisePropertyChanged(() => LearningUnitContentVisible);
			}
		}

		/// <summary>
		/// 是否显示当前单元下的课件等内容
		/// </summary>
		public bool LearningUnitContentVisible
		{
			get { return ShowingLearningUnit != null; }
		}

		public DelegateCommand<string> NavigateCommand { get; set; }

	    /// <summary>
	    /// This auto-property raises no notification itself, so the loader calls
	    /// RaisePropertyChanged after each assignment.
	    /// </summary>
	    public string CurrentLearningUnitTitle { get; set; }
	    #endregion
	}
}
