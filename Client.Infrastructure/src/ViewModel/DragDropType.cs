namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 拖动数据的类型
    /// </summary>
    public enum DragDropType
    {
        /// <summary>
        /// 从云盘客户端拖出的课堂
        /// </summary>
        CloudDiskeCourse
    }
}
