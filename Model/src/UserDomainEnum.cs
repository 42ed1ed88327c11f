namespace Model
{
    /// <summary>
    /// 用户所属的教学域
    /// </summary>
    public enum UserDomainEnum
    {
    }
}
