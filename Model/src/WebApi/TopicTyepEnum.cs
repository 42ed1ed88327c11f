namespace Model.WebApi
{
    /// <summary>
    /// Topic类型：学习主题或专题
    /// </summary>
    public enum TopicTyepEnum
    {
        Course,
        Special
    }
}
