/*
 * Scrapes one list page, follows every article link in it and stores each article as a short post.
 * AccordingURLGetNewsList downloads the list page as UTF-8, cuts out the part between two
 * caller-given marks and hands it to GetNewsListAllLink, which walks the links one at a time. For
 * each link, GetArticlesContentAccordingLink fetches the page, pulls out the h1 title and the
 * detail block, and inserts a record only when the link is new and the combined text fits the 140
 * limit. Its numeric result becomes a status line that is appended through PublicValue and shown
 * in the RichTextBox. Failures are logged through Log.SaveErrorLog and are not rethrown.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TalneNex.Utility;
using TalneNex.DAL;
using TalneNex.Model;
using TalneNex.BLL;

namespace TalneNex.Spider.Customer
{
    /// <summary>
    /// 嘻嘻哈哈
    /// </summary>
    public class Xxhh
    {
        /// <summary>
        /// 根据网页地址获取新闻列表
        /// </summary>
        public void AccordingURLGetNewsList(string strWebUrl, string strStartMarkString, string strEndMarkString, RichTextBox rb, string strMallID, string strCityID, string strSourceName)
        {
            try
            {
                //抓取网页html信息
                WebClient client = new WebClient();
                client.Encoding = Encoding.UTF8;
                client.OpenRead(strWebUrl);
                string strGetHtmlContent = client.RespHtml;
                //以开始标记和结束标记截取内容
                Regex regStart = new Regex(strStartMarkString + @"(?<content>[\s\S]*)?" + strEndMarkString, RegexOptions.Singleline);
                //返回截取后的内容信息
                string strNewContent = regStart.Match(strGetHtmlContent).Result("${content}");
                // The slice passed on was cut with a pattern built from the unescaped marks, so
                // regex metacharacters in them keep their meaning. Because the capture is greedy,
                // it runs from the first start mark to the last end mark. If a mark is missing,
                // Match.Result throws on the failed match and the catch below logs it, so no link
                // is crawled.
                GetNewsListAllLink(strNewContent, rb, strMallID, strCityID, strSourceName);
            }
            catch (System.Exception err)
            {
                // Reached on a download error or when the marks are not found; the text carries
                // both category IDs so the failing list can be told apart, and nothing reaches the
                // caller.
                string strErr = "打折信息列表抓取匹配失败，主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message;
                Log.SaveErrorLog("抓取打折信息入口 -> " + strErr);
            }
        }

        /// <summary>
        /// 获取列表的连接以及抓取内容
        /// </summary>
        /// <param name="strGetHtmlContent">待分析提取的数据</param>
        /// <param name="rb">解析日志</param>
        /// <param name="strMallID">主分类ID</param>
        /// <param name="strCityID">子分类ID</param>
        /// <param name="strChannelName">频道名称</param>
        public void GetNewsListAllLink(string strGetHtmlContent, RichTextBox rb, string strMallID, string strCityID, string strChannelName)
        {
            try
            {
                // Each match is one list entry. The lazy (.+?) stops at the first closing quote,
                // and only anchors placed directly after <li> with href as their only attribute
                // are picked up.
                Regex reg = new Regex("<li><a href=\"(.+?)\">", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match m = reg.Match(strGetHtmlContent);
                string strStatus = "";
                while (m.Success)
                {
                    string strLink = m.Groups[1].ToString().Trim();
                    // Hrefs on this list are relative, so the site root is prefixed; an absolute
                    // href would end up with two hosts joined together.
                    strLink = "http://www.xxhh.net" + strLink;
                    // A line per link is stored before the fetch and the RichTextBox is refreshed
                    // from PublicValue.GetMessage, so the link is shown while its page is still
                    // being read.
                    PublicValue.SaveMessage(System.DateTime.Now.ToString("MM-dd HH:mm:ss") + " 正在抓取链接 -> " + strLink);
                    rb.Text = PublicValue.GetMessage();
                    strStatus = "";
                    //根据链接获取内容
                    int iResult = GetArticlesContentAccordingLink(strLink.Trim(), strMallID, strCityID, strChannelName);
                    // Codes 1 to 7 map to the status texts below; any other value leaves the
                    // status empty.
                    if (iResult == 1)
                    {
                        strStatus = "标题匹配失败";
                    }
                    if (iResult == 2)
                    {
                        strStatus = "内容匹配失败";
                    }
                    if (iResult == 3)
                    {
                        strStatus = "抓取成功";
                    }
                    if (iResult == 4)
                    {
                        strStatus = "抓取失败";
                    }
                    if (iResult == 5)
                    {
                        strStatus = "内容抓取失败";
                    }
                    if (iResult == 6)
                    {
                        strStatus = "重复，此数据已抓取过";
                    }
                    if (iResult == 7)
                    {
                        strStatus = "内容超过140字符";
                    }
                    PublicValue.SaveMessage("\r\n" + System.DateTime.Now.ToString("mm:ss") + " 状态：" + strStatus);
                    rb.Text = PublicValue.GetMessage();

                    m = m.NextMatch();
                }
            }
            catch (System.Exception err)
            {
                Log.SaveErrorLog("获取网页地址列表 ->" + err.Message);
            }
        }

        /// <summary>
        /// 根据链接抓取对应内容，并添加到数据库中
        /// </summary>
        /// <param name="strLink">文章链接</param>
        /// <param name="strMallID">主分类ID</param>
        /// <param name="strCityID">子分类ID</param>
        /// <param name="strChannelName">主分类名称</param>
        /// <returns>返回值 1：标题失败，2：内容失败，3：成功，4：入库失败，5：抓取失败，6：重复，7：内容超过140字符</returns>
        public int GetArticlesContentAccordingLink(string strLink, string strMallID, string strCityID, string strChannelName)
        {
            // Starts at 1 so that a page whose title does not match returns 1 without reaching the
            // body or storing steps. In that case Match.Result throws and the catch leaves the
            // title empty.
            int iResult = 1;
            try
            {
                WebClient client = new WebClient();
                client.Encoding = Encoding.UTF8;
                client.OpenRead(strLink);
                string strGetHtmlContent = client.RespHtml; //抓取网页内容
                string strArticleTitle = ""; //文章标题
                string strArticleContent = ""; //文章内容
                try
                {
                    // The greedy capture runs from the first <h1> to the last </h1> on the page,
                    // and no HTML is stripped from the title.
                    Regex reg = new Regex(@"<h1>(?<content>[\s\S]*)?</h1>", RegexOptions.Singleline);
                    strArticleTitle = reg.Match(strGetHtmlContent).Result("${content}");
                    iResult = 1;
                }
                catch (System.Exception err)
                {
                    Log.SaveErrorLog("标题匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message);
                }
                if (strArticleTitle != "")
                {
                    //获取正文开始区域
                    try
                    {
                        // The body is found in two steps. The first takes everything from <h1> to
                        // the copybox div. The second takes, within that, the greedy span from the
                        // first detail div to the last </div>, so nested divs stay in the capture.
                        Regex regContent = new Regex(@"<h1>(?<content>[\s\S]*)?<div id=""copybox"">", RegexOptions.Singleline);
                        string strContent = regContent.Match(strGetHtmlContent).Result("${content}");
                        //获取正文截取区域
                        Regex regStart = new Regex(@"<div class=""detail"">(?<content>[\s\S]*)?</div>", RegexOptions.Singleline);
                        strArticleContent = regStart.Match(strContent).Result("${content}");
                        // Line breaks, tabs, every plain space and &nbsp; are removed before
                        // CleanHtml runs, so no spaces are left between words.
                        strArticleContent = strArticleContent.Replace("\r", "");
                        strArticleContent = strArticleContent.Replace("\n", "");
                        strArticleContent = strArticleContent.Replace("\t", "");
                        strArticleContent = strArticleContent.Replace(" ", ""); //空格
                        strArticleContent = strArticleContent.Replace("&nbsp;", ""); //空格
                        strArticleContent = StringHelper.CleanHtml(strArticleContent);

                    }
                    catch (System.Exception err)
                    {
                        // Nothing is stored for a page whose body cannot be matched; it returns 2.
                        iResult = 2;
                        Log.SaveErrorLog("内容匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message);
                        return iResult;
                    }

                    // The title is wrapped in 【】 and the body is appended directly. This one
                    // string is both what gets stored and what the length limit is measured on.
                    string strContentAll = "【" + strArticleTitle + "】" + strArticleContent;

                    //入库操作
                    try
                    {
                        NewsDAL dal = new NewsDAL();
                        // The link is the duplicate key, so an already stored link returns 6
                        // before its length is checked.
                        if (!dal.CheckNewsIsExist(strLink))
                        {
                            News model = new News();
                            model.NewsContent = strContentAll;
                            model.PicURL = "";
                            model.LinkURL = strLink;
                            model.SiteType = "嘻嘻哈哈";
                            // Length is measured by StringHelper.GetStringLen, not string.Length.
                            // Text of at most 140 is inserted; longer text returns 7 and nothing
                            // is stored.
                            if (StringHelper.GetStringLen(strContentAll) <= 140)
                            {
                                NewsBLL bll = new NewsBLL();
                                bll.InsertNewsBLL(model);
                                iResult = 3;
                            }
                            else
                            {
                                iResult = 7;
                            }
                        }
                        else
                        {
                            iResult = 6;
                        }
                    }
                    catch (Exception err)
                    {
                        Log.SaveErrorLog("添加到本地Sqlite数据库 -> " + err.Message);
                        // Any database error, including one from the duplicate check, ends in code
                        // 4.
                        iResult = 4;
                    }
                }
            }
            catch (System.Exception err)
            {
                Log.SaveErrorLog("根据打折信息链接获取打折信息对应的内容，并添加到数据库中 -> " + err.Message);
                // Download errors and any other uncaught error end in code 5, which replaces
                // whatever code was set before.
                iResult = 5;
            }
            return iResult;
        }
    }
}
