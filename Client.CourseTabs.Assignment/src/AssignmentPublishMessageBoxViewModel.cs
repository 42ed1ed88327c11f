/*
 * Backs the dialog that creates or edits an assignment. It copies an AssignmentViewModel's title,
 * description and dates into its own bindable properties, lets the user add up to three
 * attachments and delete them, and on OK validates the form, builds a JsonNewAssignmentInfoModel
 * and posts or puts it through the assignment service. IsNew must be set before
 * ToBeOpertatedAssignment is assigned, because that setter calls BeginEdit, which takes a snapshot
 * only for existing assignments. Attachment changes go straight into the assignment's own list, so
 * for edits CancelEdit restores that list and the model fields from the snapshot. For new
 * assignments, cancel undoes nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MahApps.Metro.Controls.Dialogs;
using Model;
using Model.WebApi;
using System.Collections.Generic;
using System.Linq;

namespace Client.CourseTabs.Assignment
{
    public class AssignmentPublishMessageBoxViewModel : DialogViewModelBase, IEditableObject
    {

        /// <summary>
        /// Shown in the upload box. It names the same four extensions and limit as
        /// SupportedFileTypeAndSize, so change both together.
        /// </summary>
        private const string RequirementText = "上传文件要求：doc、docx、pdf、zip，小于10M";


        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ICourseAssignmentBusinessService _courseAssignmentBusinessService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;


        /// <summary>
        /// Reads through to the course service each time, so it reflects whichever course is
        /// current at that moment.
        /// </summary>
        public CourseViewModel CurrentCourse { 
            get { return _courseCenterBusinessService.CurrentCourse; } 
        }

        /// <summary>
        /// Resets the form to an empty title and description with both dates set to today, and
        /// empties the current assignment's attachments. ToBeOpertatedAssignment must already be
        /// set or the last step throws.
        /// </summary>
        public void Reset()
        {
            AssignmentTitle = string.Empty;
            AssignmentDescription = string.Empty;
            BeginDate = System.DateTime.Now.Date;
            EndDate = System.DateTime.Now.Date;

            ToBeOpertatedAssignment.AttachmentFiles.Clear();
        }


        private string _assignmentTitle;

        public string AssignmentTitle
        {
            get { return _assignmentTitle; }
            set
            {
                // Unchanged values return early, so no PropertyChanged is raised for them.
                if (value == _assignmentTitle)
                {
                    return;
                }
                _assignmentTitle = value;
                RaisePropertyChanged(() => AssignmentTitle);
            }
        }

        private string _assignmentDescription;

        public string AssignmentDescription
        {
            get { return _assignmentDescription; }
            set
            {
                if (value == _assignmentDescription)
                {
                    return;
                }
                _assignmentDescription = value;
                RaisePropertyChanged(() => AssignmentDescription);
            }
        }

        public DelegateCommand AddNewAttachmentCommand { get; set; }


        private DateTime _beginDate;

        public DateTime BeginDate
        {
            get { return _beginDate; }
            set
            {
                if (value.Equals(_beginDate))
                {
                    return;
                }
                _beginDate = value;
                RaisePropertyChanged(() => BeginDate);
            }
        }

        private DateTime _endDate;

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (value.Equals(_endDate))
                {
                    return;
                }
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }


        private AssignmentViewModel _toBeOpertatedAssignment;

        /// <summary>
        /// BeginEdit runs before the fields are copied, so the snapshot holds the model values as
        /// they were on entry. Model and DetailModel must both be non-null: the description comes
        /// from DetailModel.Content, while the title and dates come from Model.
        /// </summary>
        public AssignmentViewModel ToBeOpertatedAssignment
        {
            get { return _toBeOpertatedAssignment; }
            set
            {
                _toBeOpertatedAssignment = value;

                BeginEdit();

                AssignmentTitle = _toBeOpertatedAssignment.Model.Title;
                AssignmentDescription = _toBeOpertatedAssignment.DetailModel.Content;


                BeginDate = _toBeOpertatedAssignment.Model.BeginTime.ConvertFromJavaLong();
                EndDate = _toBeOpertatedAssignment.Model.EndTime.ConvertFromJavaLong();

                RaisePropertyChanged(() => ToBeOpertatedAssignment);
                
            }
        }

        /// <summary>
        /// Chooses between PostAssignment and PutAssignment on OK, and decides whether BeginEdit
        /// and CancelEdit do anything. It must be set before ToBeOpertatedAssignment.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// Built by EndEdit from the form fields and passed to the assignment service. It stays
        /// null until the first OK that passes validation.
        /// </summary>
        public JsonNewAssignmentInfoModel SubmitionModel { get; set; }


        public DelegateCommand<AssignmentAttachmentFileViewModel> DeleteCommand { get; set; }


        public AssignmentPublishMessageBoxViewModel(
            ICourseCenterBusinessService courseCenterBusinessService,
            ICourseAssignmentBusinessService courseAssignmentBusinessService,
            IMetroMessageBoxService metroMessageBoxService
            )
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _courseAssignmentBusinessService = courseAssignmentBusinessService;
            _metroMessageBoxService = metroMessageBoxService;


            AddNewAttachmentCommand = new DelegateCommand(OnAddNewAttachment);
            DeleteCommand = new DelegateCommand<AssignmentAttachmentFileViewModel>(OnDeleteAttachement);

            // Both dates start at midnight today, which OnMessageBoxOk rejects until EndDate is
            // moved later than BeginDate.
            BeginDate = System.DateTime.Now.Date;
            EndDate = System.DateTime.Now.Date;
        }

        /// <summary>
        /// Removes the attachment from the assignment's own list at once, not from a copy; only
        /// CancelEdit on an existing assignment brings it back.
        /// </summary>
        private void OnDeleteAttachement(AssignmentAttachmentFileViewModel attachment)
        {
            ToBeOpertatedAssignment.AttachmentFiles.Remove(attachment);
        }

        private async void OnAddNewAttachment()
        {


            // At three or more attachments, the host dialog is hidden while the message shows and
            // then shown again, leaving the form open.
            if (ToBeOpertatedAssignment.AttachmentFiles.Count>= 3)
            {
                await DialogManager.HideMetroDialogAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, HostDialog);
                await _metroMessageBoxService.ShowTextMessage("该作业已经包含3个附件，不能添加更多的附件了");
                await DialogManager.ShowMetroDialogAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, HostDialog);
                return;
            }
            // HostDialog is passed to the upload box together with the callback; this method
            // itself does not show the form again.
            await DialogManager.HideMetroDialogAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, HostDialog);

            await _metroMessageBoxService.ShowUploadAttachmentMessageBox(SupportedFileTypeAndSize,RequirementText,AttachmentUploadedCallBack,HostDialog);
            
        }


        /// <summary>
        /// Each entry pairs an extension with its size limit in bytes: 1024*1024*10 = 10,485,760
        /// bytes, the 10M named in RequirementText.
        /// </summary>
        private static readonly List<TypeSizeMapping> SupportedFileTypeAndSize = new List<TypeSizeMapping>()
        {
            new TypeSizeMapping(".doc", 1024*1024*10) ,
            new TypeSizeMapping(".docx", 1024*1024*10),
            new TypeSizeMapping(".pdf", 1024*1024*10),
            new TypeSizeMapping(".zip",1024*1024*10)
        };

        /// <summary>
        /// Runs when an upload completes. It wraps the returned FileModel in a container-resolved
        /// attachment view model, links it to HostDialog and appends it to the assignment's list,
        /// whose ids EndEdit later joins.
        /// </summary>
        private void AttachmentUploadedCallBack(FileModel fileModel)
        {
            var attachment = ServiceLocator.Current.GetInstance<AssignmentAttachmentFileViewModel>();
            attachment.FillWithModel(fileModel);
            attachment.ParentDialog = HostDialog;
            ToBeOpertatedAssignment.AttachmentFiles.Add(attachment);
        }

        public override void OnMessageBoxOk()
        {
            // Checks run in order and stop at the first failure, leaving the dialog open. The date
            // check uses >=, so equal dates fail too: a begin and end date both set to today are
            // rejected.
            if (BeginDate >= EndDate )
            {
                ShowErrorMessage("错误","作业结束时间不应早于开始时间");
                return;
            }
            // Whitespace-only titles count as empty; for example, "   " trims to empty and is
            // rejected.
            if (string.IsNullOrEmpty(AssignmentTitle) || AssignmentTitle.Trim() == string.Empty)
            {
                ShowErrorMessage("错误","作业标题没有填写");
                return;
            }

            if (string.IsNullOrEmpty(AssignmentDescription) || AssignmentDescription.Trim() == string.Empty)
            {
                ShowErrorMessage("错误","作业要求没有填写");
                return;
            }

            // EndEdit must run before the service call, because it fills SubmitionModel from the
            // current form values.
            EndEdit();
            base.OnMessageBoxOk();

            if (IsNew)
            {
                _courseAssignmentBusinessService.PostAssignment(SubmitionModel);
            }
            else
            {
                // Editing also passes the original view model along with the new values.
                _courseAssignmentBusinessService.PutAssignment(SubmitionModel,ToBeOpertatedAssignment);
            }
           
        }

        public override void OnMessageBoxCancel()
        {
            // The snapshot is restored before the base cancel handling runs.
            CancelEdit();
            base.OnMessageBoxCancel();
        }






        /// <summary>
        /// We have to avoid the two-way binding that may ruin the new or edit operation unexpectedly,
        /// that is why we pick this approach to deal with the problem below.
        /// </summary>
        public void BeginEdit()
        {
            // New assignments need no snapshot. For edits, Title, BeginTime, EndTime and the
            // attachment list are saved, so these are restored by CancelEdit.
            if (IsNew)
            {
                return;
            }
            TempAssignment = ServiceLocator.Current.GetInstance<AssignmentModel>();
            TempAssignment.Title = ToBeOpertatedAssignment.Model.Title;
            TempAssignment.BeginTime = ToBeOpertatedAssignment.Model.BeginTime;
            TempAssignment.EndTime = ToBeOpertatedAssignment.Model.EndTime;
            TempAttachmentFiles = ToBeOpertatedAssignment.AttachmentFiles.ToList();
        }
        /// <summary>
        /// Snapshot filled by BeginEdit for existing assignments and read by CancelEdit; it stays
        /// null for new ones.
        /// </summary>
        public AssignmentModel TempAssignment { get; set; }
        /// <summary>
        /// A separate list made by ToList, so adding or removing attachments in the dialog leaves
        /// it unchanged; the attachment objects themselves are shared.
        /// </summary>
        public List<AssignmentAttachmentFileViewModel> TempAttachmentFiles { get; set; }


        public void EndEdit()
        {
            // A fresh submission model is resolved from the container each time. It carries the
            // form fields rather than the values in ToBeOpertatedAssignment.Model, apart from the
            // attachment list.
            SubmitionModel = ServiceLocator.Current.GetInstance<JsonNewAssignmentInfoModel>();
            SubmitionModel.Title = AssignmentTitle;
            SubmitionModel.Content = AssignmentDescription;
            SubmitionModel.BeginTime = BeginDate.ConvertToJavaLong();
            SubmitionModel.EndTime = EndDate.ConvertToJavaLong();

            // The attachment ids are joined with ','.
            var FileIds = ToBeOpertatedAssignment.AttachmentFiles.Select(att => att.Model.Id);
            SubmitionModel.AttachIds = FileIds.ToList().ConcatWithChar(',');

        }

        public void CancelEdit()
        {
            if (IsNew)
            {
                return;
            }
            // Puts the snapshot back into the model, then refills the view model from it to undo
            // changes made through bindings. Attachments added or deleted in the dialog went
            // straight into the assignment's list, so that list is put back too.
            ToBeOpertatedAssignment.Model.Title = TempAssignment.Title;
            ToBeOpertatedAssignment.Model.BeginTime = TempAssignment.BeginTime;
            ToBeOpertatedAssignment.Model.EndTime = TempAssignment.EndTime;

            ToBeOpertatedAssignment.FillWithModel(ToBeOpertatedAssignment.Model);
            ToBeOpertatedAssignment.AttachmentFiles.Clear();
            TempAttachmentFiles.ForEach(ToBeOpertatedAssignment.AttachmentFiles.Add);
        }
    }
}
