/*
 * Hands a news item straight to the data layer for insertion and returns its result unchanged,
 * adding no checks.
 */
using TalneNex.DAL;
using TalneNex.Model;

namespace TalneNex.BLL
{
    /// <summary>
    /// 新闻业务逻辑
    /// </summary>
    public class NewsBLL
    {
        /// <summary>
        /// 添加新闻
        /// </summary>
        public int InsertNewsBLL(News ns)
        {
            return new NewsDAL().InsertNewsDAL(ns);
        }
    }
}
