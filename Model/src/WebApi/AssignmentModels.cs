using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 课堂作业（列表项，带当前用户的提交状态）
    /// </summary>
    public class AssignmentModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "beginTime")]
        public long BeginTime { get; set; }

        [JsonProperty(PropertyName = "endTime")]
        public long EndTime { get; set; }

        [JsonProperty(PropertyName = "gradePoint")]
        public string GradePoint { get; set; }

        [JsonProperty(PropertyName = "isGrade")]
        public int IsGrade { get; set; }

        [JsonProperty(PropertyName = "isSubmit")]
        public int IsSubmit { get; set; }

        [JsonProperty(PropertyName = "isRejected")]
        public bool IsRejected { get; set; }

        [JsonProperty(PropertyName = "submitId")]
        public string SubmitId { get; set; }
    }

    /// <summary>
    /// 作业要求与附件
    /// </summary>
    public class AssignmentDetailModel
    {
        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "attachmentIds")]
        public List<AttachIdModel> AttachmentIds { get; set; }
    }

    /// <summary>
    /// 附件编号，Flag "1" 为提交的附件，"2" 为反馈的附件
    /// </summary>
    public class AttachIdModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "flag")]
        public string Flag { get; set; }
    }

    /// <summary>
    /// 学生的作业提交状态
    /// </summary>
    public class StudentAssignmentSubmitionStatusModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "gradePoint")]
        public string GradePoint { get; set; }

        [JsonProperty(PropertyName = "isGraded")]
        public bool IsGraded { get; set; }

        [JsonProperty(PropertyName = "submited")]
        public bool Submited { get; set; }

        [JsonProperty(PropertyName = "isRejected")]
        public bool IsRejected { get; set; }
    }

    /// <summary>
    /// 学生提交的作业详情（内容、反馈、评分、附件）
    /// </summary>
    public class StudentAssignmentSubmitionDetailModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "feedback")]
        public string Feedback { get; set; }

        [JsonProperty(PropertyName = "gradePoint")]
        public string GradePoint { get; set; }

        [JsonProperty(PropertyName = "isGraded")]
        public string IsGraded { get; set; }

        [JsonProperty(PropertyName = "isRejected")]
        public bool IsRejected { get; set; }

        [JsonProperty(PropertyName = "attachIds")]
        public List<AttachIdModel> AttachIds { get; set; }
    }

    /// <summary>
    /// 布置或编辑作业
    /// </summary>
    public class JsonNewAssignmentInfoModel
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "beginTime")]
        public long BeginTime { get; set; }

        [JsonProperty(PropertyName = "endTime")]
        public long EndTime { get; set; }

        [JsonProperty(PropertyName = "attachIds")]
        public string AttachIds { get; set; }
    }

    /// <summary>
    /// 提交或重新提交作业
    /// </summary>
    public class StudentAssignmentSubmitionJsonModel
    {
        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "attachIds")]
        public string AttachIds { get; set; }
    }

    /// <summary>
    /// 教师的作业反馈
    /// </summary>
    public class StudentAssignmentSubmitionFeedbackJsonModel
    {
        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "attachIds")]
        public string AttachIds { get; set; }
    }
}
