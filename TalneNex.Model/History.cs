/*
 * Records one history entry made of an id, the content, a type label, the post time and a status
 * text, each stored exactly as given through plain properties.
 */
using System;

namespace TalneNex.Model
{
    /// <summary>
    /// 微博发布历史实体类
    /// </summary>
    public class History
    {
        private int iHistoryID;
        private string strHistoryContent;
        private string strTalneNexType;
        /// <summary>
        /// This is a non-nullable DateTime, so an entry whose time was never set reads back as
        /// DateTime.MinValue rather than null, and callers that need "no time" must test for that
        /// value.
        /// </summary>
        private DateTime dtPostTime;
        /// <summary>
        /// The status is free text, so any string, including null, is accepted.
        /// </summary>
        private string strPostStatus;

        /// <summary>
        /// Id
        /// </summary>
        public int HistoryID
        {
            get { return iHistoryID; }
            set { iHistoryID = value; }
        }

        /// <summary>
        /// 微博内容
        /// </summary>
        public string HistoryContent
        {
            get { return strHistoryContent; }
            set { strHistoryContent = value; }
        }

        /// <summary>
        /// 微博类型
        /// </summary>
        public string TalneNexType
        {
            get { return strTalneNexType; }
            set { strTalneNexType = value; }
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
        /// 发布状态
        /// </summary>
        public string PostStatus
        {
            get { return strPostStatus; }
            set { strPostStatus = value; }
        }
    }
}
