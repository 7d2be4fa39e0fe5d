/*
 * Scrapes video search results. The list page is read as GB2312, its single-quoted target
 * attributes are rewritten, and the region between the caller's markers is scanned for result
 * links. Each link's page is fetched as UTF-8, and the text of its title heading becomes the
 * stored content, with an empty picture path. Progress and a status per link go through
 * PublicValue to the RichTextBox, and errors go to Log. Scanning stops at the first link already
 * in the database.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TalneNex.Utility;
using TalneNex.Model;
using TalneNex.BLL;
using TalneNex.DAL;
namespace TalneNex.Spider.Brokers
{
    /// <summary>
    /// 优酷视频搜索
    /// </summary>
    public class Youku
    {
        /// <summary>
        /// 根据资讯栏目页面地址获取资讯列表
        /// </summary>
        /// <param name="strWebUrl">资讯栏目页面地址</param>
        /// <param name="strStartMarkString">起始标记</param>
        /// <param name="strEndMarkString">终止标记</param>
        /// <param name="rb">文本域</param>
        /// <param name="strMallID">主分类ID</param>
        /// <param name="strCityID">子分类ID</param>
        /// <param name="strSourceName">频道名称</param>
        public void AccordingURLGetNewsList(string strWebUrl, string strStartMarkString, string strEndMarkString, RichTextBox rb, string strMallID, string strCityID, string strSourceName)
        {
            try
            {
                TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                wFileRead.Encoding = System.Text.Encoding.GetEncoding("gb2312");
                wFileRead.OpenRead(strWebUrl);
                string strGetHtmlContent = wFileRead.RespHtml;
                // This rewrite runs before the marker regex, so the markers must be written
                // against the rewritten form target=_blank.
                strGetHtmlContent = strGetHtmlContent.Replace("target='_blank'", "target=_blank");

                // The markers are regex syntax, and the greedy Singleline capture spans from the
                // first start marker to the last end marker. A failed match makes Result throw,
                // and the catch below logs it.
                Regex rg = new Regex(strStartMarkString + "(?<content>[\\s\\S]*)?" + strEndMarkString, RegexOptions.Singleline);
                string newsContentStr = rg.Match(strGetHtmlContent).Result("${content}");
                GetNewsListAllLink(newsContentStr, rb, strMallID, strCityID, strSourceName);
            }
            catch (Exception err)
            {
                string strErrDescription = "新闻列表抓取匹配失败，主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message;
                Log.SaveErrorLog("抓取新闻入口 -> " + strErrDescription);
            }
        }

        /// <summary>
        /// 获取每个链接地址包含的新闻
        /// </summary>
        /// <param name="strGetHtmlContent">传递的内容</param>
        /// <param name="rb">系统文本域</param>
        /// <param name="strMallID">主分类ID</param>
        /// <param name="strCityID">子分类ID</param>
        /// <param name="strChannelName">频道名称</param>
        public void GetNewsListAllLink(string strGetHtmlContent, RichTextBox rb, string strMallID, string strCityID, string strChannelName)
        {
            try
            {
                //匹配<li></li>
                Regex rg = new Regex(@"<li class=""v_title""><a href=""(.+?)"" charset=""", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match mc = rg.Match(strGetHtmlContent);
                while (mc.Success)
                {
                    //获取匹配的第1个分组的值
                    string strLink = mc.Groups[1].ToString().Trim();
                    PublicValue.SaveMessage(DateTime.Now.ToString("MM-dd HH:mm:ss") + " 正在抓取链接 -> " + strLink);
                    rb.Text = PublicValue.GetMessage();
                    string strStatus = "";
                    //根据新闻链接获取新闻对应的内容，并添加到数据库中
                    int nFlag = GetArticlesContentAccordingLink(strLink.Trim(), strMallID, strCityID, strChannelName);
                    if (nFlag == 1)
                    {
                        strStatus = "标题匹配失败";
                    }
                    if (nFlag == 2)
                    {
                        strStatus = "内容匹配失败";
                    }
                    if (nFlag == 3)
                    {
                        strStatus = "抓取成功";
                    }
                    if (nFlag == 4)
                    {
                        strStatus = "抓取失败";
                    }
                    if (nFlag == 5)
                    {
                        strStatus = "内容抓取失败";
                    }
                    if (nFlag == 6)
                    {
                        strStatus = "重复，此数据已抓取过";
                        // A duplicate ends the loop immediately, before its status line is
                        // written, and later links are not visited.
                        break;
                    }
                    PublicValue.SaveMessage("\r\n" + DateTime.Now.ToString("mm:ss") + " 状态：" + strStatus);
                    rb.Text = PublicValue.GetMessage();
                    mc = mc.NextMatch();
                }
            }
            catch (Exception err)
            {
                // An exception here ends the loop, and the remaining links are not processed.
                Log.SaveErrorLog("获取网页地址列表 ->" + err.Message);
            }
        }

        /// <summary>
        /// 根据新闻链接获取新闻对应的内容，并添加到数据库中
        /// </summary>
        /// <param name="strLink">新闻链接</param>
        public int GetArticlesContentAccordingLink(string strLink, string strMallID, string strCityID, string strChannelName)
        {
            // The code stays 1 when the heading comes out empty, so nothing is stored for such a
            // page.
            int nFlag = 1;
            try
            {
                TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                // Detail pages are decoded as UTF-8, unlike the GB2312 list page.
                wFileRead.Encoding = System.Text.Encoding.UTF8;
                wFileRead.OpenRead(strLink);
                string strGetArticlesContent = wFileRead.RespHtml;
                string strArticlesBody = "";//提取出的内容
                //内容
                string strPicURL = "";
                try
                {
                    // The capture is greedy, so it runs from the first title h1 to the last
                    // closing h1 on the page. The stored content is that text with tags, line
                    // breaks and tabs removed, then trimmed.
                    Regex rg1 = new Regex(@"<h1 class=""title"">(?<content>[\s\S]*)?</h1>", RegexOptions.Singleline);

                    strArticlesBody = rg1.Match(strGetArticlesContent).Result("${content}");
                    strArticlesBody = StringHelper.CleanHtml(strArticlesBody);
                    strArticlesBody = strArticlesBody.Replace("\r", "");
                    strArticlesBody = strArticlesBody.Replace("\n", "");
                    strArticlesBody = strArticlesBody.Replace("\t", "");
                    strArticlesBody = strArticlesBody.Trim();
                    if (!string.IsNullOrEmpty(strArticlesBody))
                    {
                        NewsDAL vd = new NewsDAL();
                        //判断新闻是否已经抓取过
                        if (vd.CheckNewsIsExist(strLink))
                        {
                            nFlag = 6;
                        }
                        else
                        {
                            AddData(strArticlesBody, strPicURL, strLink);
                            nFlag = 3;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This catch covers a failed heading match and any exception thrown by the
                    // duplicate check or by AddData, and all of them are reported as 1.
                    nFlag = 1;
                    string strErrDescription = "内容匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + ex.Message;
                    Log.SaveErrorLog(strErrDescription);
                }
            }
            catch (Exception ex)
            {
                string strErrDescription = ex.Message;
                Log.SaveErrorLog("根据新闻链接获取新闻对应的内容，并添加到数据库中 -> " + strErrDescription);
                nFlag = 5;
            }
            return nFlag;

        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="strPicURL"></param>
        /// <param name="strLink"></param>
        public void AddData(string strContent, string strPicURL, string strLink)
        {
            // Builds a News record with a fixed site label and CatchID 1 and inserts it through
            // NewsBLL. Exceptions are not caught here; they reach the caller's inner catch.
            News Model = new News();
            Model.NewsContent = strContent;
            Model.PicURL = strPicURL;
            Model.LinkURL = strLink;
            Model.SiteType = "优酷";
            Model.CatchID = 1;

            NewsBLL nb = new NewsBLL();
            nb.InsertNewsBLL(Model);
        }
    }
}
