/*
 * Holds one record of an integer id, a site name, a channel name, an address and an integer flag,
 * each kept in a private field behind a plain get/set property with no checks or conversion.
 * String members stay null until a caller assigns them.
 */
namespace TalneNex.Model
{
    /// <summary>
    /// 抓取实体类
    /// </summary>
    public class CatchList
    {
        private int m_CatchId;
        private string m_CatchWebname;
        private string m_CatchChannelname;
        private string m_CatchUrl;
        /// <summary>
        /// Nothing limits this flag to particular values, so any int is accepted, and an object
        /// that never had it set reads 0.
        /// </summary>
        private int m_IsCatch;

        /// <summary>
        /// Id
        /// </summary>
        public int CatchId
        {
            get { return m_CatchId; }
            set { m_CatchId = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string CatchWebname
        {
            get { return m_CatchWebname; }
            set { m_CatchWebname = value; }
        }

        /// <summary>
        /// 频道
        /// </summary>
        public string CatchChannelname
        {
            get { return m_CatchChannelname; }
            set { m_CatchChannelname = value; }
        }

        /// <summary>
        /// 抓取地址
        /// </summary>
        public string CatchUrl
        {
            get { return m_CatchUrl; }
            set { m_CatchUrl = value; }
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
