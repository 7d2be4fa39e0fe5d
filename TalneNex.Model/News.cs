using System;

namespace TalneNex.Model
{
    /// <summary>
    /// 新闻信息实体类
    /// </summary>
    public class News
    {
        /// <summary>
        /// Crawled news item. String fields start null and ints 0; nothing is validated or trimmed
        /// on assignment.
        /// </summary>
        private int iNewsID;
        private string strNewsContent;
        private string strNewsDetails;
        private string strPicURL;
        private string strLinkURL;
        /// <summary>
        /// DateTime is a value type, so an unset PostTime reads as DateTime.MinValue, not null.
        /// </summary>
        private DateTime dtPostTime;
        /// <summary>
        /// A string, so the crawl time is kept in whatever text form the caller supplies and is
        /// never parsed here.
        /// </summary>
        private string strSetTime;
        private string strSiteType;
        private int iCatchID;
        /// <summary>
        /// Stored as given; no check ties it to LinkURL, and duplicate values are not rejected.
        /// </summary>
        private string strUrlCheck;

        /// <summary>
        /// Id
        /// </summary>
        public int NewsID
        {
            get { return iNewsID; }
            set { iNewsID = value; }
        }
        /// <summary>
        /// Url校验
        /// </summary>
        public string UrlCheck
        {
            get { return strUrlCheck; }
            set { strUrlCheck = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string NewsContent
        {
            // Holds the headline per its summary, not the body; the description lives in
            // NewsDetails.
            get { return strNewsContent; }
            set { strNewsContent = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string NewsDetails
        {
            get { return strNewsDetails; }
            set { strNewsDetails = value; }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string PicURL
        {
            get { return strPicURL; }
            set { strPicURL = value; }
        }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkURL
        {
            get { return strLinkURL; }
            set { strLinkURL = value; }
        }

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PostTime
        {
            get { return dtPostTime; }
            set { dtPostTime = value; }
        }

        /// <summary>
        /// 抓取时间
        /// </summary>
        public string SetTime
        {
            get { return strSetTime; }
            set { strSetTime = value; }
        }

        /// <summary>
        /// 类别
        /// </summary>
        public string SiteType
        {
            get { return strSiteType; }
            set { strSiteType = value; }
        }

        /// <summary>
        /// 站点Id
        /// </summary>
        public int CatchID
        {
            // Matches CatchList.CatchId only by convention; no reference between the two types is
            // enforced.
            get { return iCatchID; }
            set { iCatchID = value; }
        }
    }
}
