/*
 * Drives the dialog for creating or editing a learning unit. Setting CurrentLearningUnit snapshots
 * the unit's model into TempLearningUnit, cancel restores that snapshot, and OK turns the edited
 * model into a JSON payload. OK then sends the payload to the catalog web API as a create or an
 * edit and refreshes the catalog. The attachment command hides the dialog, opens an upload box
 * limited to doc, docx and pdf, and the upload callback stores the file on the current unit. IsNew
 * must be set before CurrentLearningUnit, because the setter reads IsNew when it calls BeginEdit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Client.Infrastructure;
using Client.Infrastructure.Exceptions;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using Model.WebApi;
using PublishLogger;

namespace Client.CourseTabs.Learning.Learning
{
    public class LearningUnitMessageBoxViewModel : DialogViewModelBase, IEditableObject
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        private readonly ICourseCatalogWebApiService _courseCatalogWebApiService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;

        public LearningUnitMessageBoxViewModel(ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService,ICourseCatalogWebApiService courseCatalogWebApiService,IMetroMessageBoxService metroMessageBoxService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
            _courseCatalogWebApiService = courseCatalogWebApiService;
            _metroMessageBoxService = metroMessageBoxService;
            
            // The command is built without a can-execute predicate, so it can always run and
            // RaiseCanExecuteChanged only makes bindings query it again.
            AddAttachmentCommand = new DelegateCommand(OnSetAttachment);
        }

        public JsonLearningUnitSubmitionModel SubmitionModel { get; set; }

        private bool _isUiEditMode;
        private bool _isNew;
        private LearningUnitViewModel _currentLearningUnit;
        /// <summary>
        /// The text shown in the upload box; it has to describe the same limits as
        /// SupportedFileTypeAndSize.
        /// </summary>
        private const string RequirementText = "上传文件要求：doc、docx、pdf，小于2M"; 
        public LearningUnitViewModel CurrentLearningUnit
        {
            get
            {
                return _currentLearningUnit;
            }
            set
            {
                _currentLearningUnit = value;
                // The snapshot is taken on every assignment, so assigning a unit again in the
                // middle of an edit replaces the snapshot with the unit's current, already edited
                // state.
                BeginEdit();
                RaisePropertyChanged(() => CurrentLearningUnit);
            }
        }

        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }
        
        /// <summary>
        /// Holds the snapshot that CancelEdit restores; it stays unset until BeginEdit runs with
        /// IsNew false.
        /// </summary>
        private LearningUnitModel TempLearningUnit { get; set; }
        
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if (value.Equals(_isNew)) return;
                _isNew = value;
                RaisePropertyChanged(() => IsNew);
            }
        }

        public DelegateCommand AddAttachmentCommand { get; set; }

      
        public DelegateCommand<object> DeleteCommand { get; set; }
        public void BeginEdit()
        {
            // A new unit has no earlier state to restore. For an existing unit,
            // CurrentLearningUnit must be non-null here.
            if(IsNew)return;
            // The instance comes from the service locator and is filled one field at a time with
            // Id, ParentId, Order, Title, Guidance, GuidanceAttachment and LearningTime.
            TempLearningUnit = ServiceLocator.Current.GetInstance<LearningUnitModel>();
            TempLearningUnit.Guidance = CurrentLearningUnit.Model.Guidance;
            TempLearningUnit.GuidanceAttachment = CurrentLearningUnit.Model.GuidanceAttachment;
            TempLearningUnit.LearningTime = CurrentLearningUnit.Model.LearningTime;
            TempLearningUnit.Id = CurrentLearningUnit.Model.Id;
            TempLearningUnit.Title = CurrentLearningUnit.Model.Title;
            TempLearningUnit.ParentId = CurrentLearningUnit.Model.ParentId;
            TempLearningUnit.Order = CurrentLearningUnit.Model.Order;
        }

        /// <summary>
        /// Builds the payload from the edited model. The attachment field carries the attachment
        /// file's Id when an attachment view model is set, and null otherwise.
        /// </summary>
        public void EndEdit()
        {
            SubmitionModel = ServiceLocator.Current.GetInstance<JsonLearningUnitSubmitionModel>();
            // Only Title, Guidance, LearningTime and the attachment Id go into the payload; Id,
            // ParentId and Order are not sent.
            SubmitionModel.Title = CurrentLearningUnit.Model.Title;
            SubmitionModel.Guidance = CurrentLearningUnit.Model.Guidance;
            SubmitionModel.LearningTime = CurrentLearningUnit.Model.LearningTime;
            SubmitionModel.GuidanceAttachment = CurrentLearningUnit.GuidanceAttachment == null ? null : CurrentLearningUnit.GuidanceAttachment.Model.Id;
        }

        public void CancelEdit()
        {
            if(IsNew)return;
            // Puts the snapshot back into the unit view model. For a new unit nothing is restored,
            // so whatever was typed stays on the unit.
            CurrentLearningUnit.FillWithModel(TempLearningUnit);
        }

        public override void OnMessageBoxCancel()
        {
            // The unit is restored before the base class handles the cancel.
            CancelEdit();
            base.OnMessageBoxCancel();
        }

        /// <summary>
        /// async void: the dialog closes before the web call, and exceptions from the calls are not
        /// returned to the caller; a failed call is collected and logged. The catalog is refreshed
        /// after the create or edit call, also when it failed.
        /// </summary>
        public override async void OnMessageBoxOk()
        {
            EndEdit();
            base.OnMessageBoxOk();
            try
            {
                // A new unit is created under its parent topic's Id, so ParentTopic must be set in
                // that case; an existing unit is edited by its own Id.
                if(IsNew)
                    await _courseCatalogWebApiService.NewLearningUnit(CurrentLearningUnit.ParentTopic.Model.Id, SubmitionModel);
                else
                    await _courseCatalogWebApiService.EditLearningUnit(CurrentLearningUnit.Model.Id,SubmitionModel);
            }
            catch (Exception exception)
            {
                _learningPanelBusinessService.WhenFailed(exception);
                LogCls.WriteLog(LogCls.LogPath, "<LearningUnitMessageBoxViewModel.OnMessageBoxOk>__________" + exception.Message.ToString());
            }
            await _learningPanelBusinessService.UpdateCatalog();
        }

        private async void OnSetAttachment()
        {
            // The dialog is hidden before the upload box is shown. The same HostDialog is passed
            // to the upload box and later becomes the attachment's ParentDialog.
            await HideDialog();
            await _metroMessageBoxService.ShowUploadAttachmentMessageBox(SupportedFileTypeAndSize, RequirementText, AttachmentUploadedCallBack,HostDialog);
        }

        /// <summary>
        /// Called with the uploaded file. It replaces any attachment the unit already had with a
        /// new attachment view model.
        /// </summary>
        private void AttachmentUploadedCallBack(FileModel file)
        {
            var viewModel = ServiceLocator.Current.GetInstance<AnnouncementAttachmentFileViewModel>();
            viewModel.FillWithModel(file);
            viewModel.ParentDialog = HostDialog;
            CurrentLearningUnit.GuidanceAttachment = viewModel;
            AddAttachmentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The limit is 2 * 1024 * 1024 = 2,097,152 bytes for each of the three extensions.
        /// </summary>
        private static readonly List<TypeSizeMapping> SupportedFileTypeAndSize = new List<TypeSizeMapping>
        {
            new TypeSizeMapping(".doc",2 * 1024 * 1024),
            new TypeSizeMapping(".docx", 2 * 1024 * 1024),
            new TypeSizeMapping(".pdf",2 * 1024 * 1024),
        };
    }
}
