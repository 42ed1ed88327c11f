namespace Model
{
    /// <summary>
    /// 与服务器约定的常量
    /// </summary>
    public static class ServerConstants
    {
        /// <summary>
        /// 客户端适用的服务版本
        /// </summary>
        public const string ServiceGuid = "6f1c2a8e-4b7d-4e2a-9c1e-3d5f7a9b0c21";
    }
}
