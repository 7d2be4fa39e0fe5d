/*
 * Holds one post record: a local integer id, the post id, the poster's screen name, the post text,
 * an add date and an integer flag. Each property reads and writes its private field directly with
 * no validation, and the strings stay null until they are set.
 */
namespace TalneNex.Model
{
    /// <summary>
    /// 社会化媒体搜索实体类
    /// </summary>
    public class ExpressSearch
    {
        private int m_KuaiDiID;
        /// <summary>
        /// This id is kept as a string, unlike the long id in SinaStatus, so moving a value between
        /// the two needs an explicit conversion.
        /// </summary>
        private string m_StatusID;
        private string m_ScreenName;
        private string m_ExpressContent;
        /// <summary>
        /// The date is plain text that is never parsed here, so its format is whatever the caller
        /// stored.
        /// </summary>
        private string m_AddDate;
        private int m_IsCatch;

        /// <summary>
        /// Id
        /// </summary>
        public int KuaiDiID
        {
            get { return m_KuaiDiID; }
            set { m_KuaiDiID = value; }
        }
        /// <summary>
        /// 微博Id
        /// </summary>
        public string StatusID
        {
            get { return m_StatusID; }
            set { m_StatusID = value; }
        }
        /// <summary>
        /// 微博发布用户名
        /// </summary>
        public string ScreenName
        {
            get { return m_ScreenName; }
            set { m_ScreenName = value; }
        }
        /// <summary>
        /// 微博内容
        /// </summary>
        public string ExpressContent
        {
            get { return m_ExpressContent; }
            set { m_ExpressContent = value; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        public string AddDate
        {
            get { return m_AddDate; }
            set { m_AddDate = value; }
        }
        /// <summary>
        /// 删除标记
        /// </summary>
        public int IsCatch
        {
            get { return m_IsCatch; }
            set { m_IsCatch = value; }
        }
    }
}
