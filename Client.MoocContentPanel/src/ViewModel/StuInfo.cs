/*
 * Plain holder pairing a user id with a site id; both fields start null until assigned.
 */
namespace Client.MoocContentPanel.ViewModel
{
    public class StuInfo
    {
        public string userId;
        public string siteId;
    }
}
