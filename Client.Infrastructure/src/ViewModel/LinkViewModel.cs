namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 资源 （链接） 展示集合
    /// </summary>
    public class LinkViewModel
    {
        /// <summary>
        /// 链接名
        /// </summary>
        public string LinkName { get; set; }

        /// <summary>
        /// 链接url 可下载的情况 下载/打开
        /// </summary>
        public string LinkUrl { get; set; }

    }
}
