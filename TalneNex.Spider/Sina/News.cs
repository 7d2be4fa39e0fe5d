/*
 * Runs the same list-then-article crawl for a news portal, with pages decoded as GB2312.
 * AccordingURLGetNewsList downloads the list page, cuts it between the caller's marks and passes
 * the slice to GetNewsListAllLink, which visits every link opened with target _blank.
 * GetArticlesContentAccordingLink extracts the headline and picks an end marker for the body. For
 * each new link it stores two texts: the first paragraph as the post and the whole cleaned body as
 * its details. Results come back as numeric codes, which the loop turns into status lines in the
 * shared message store and the RichTextBox.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TalneNex.Utility;
using TalneNex.Model;
using TalneNex.BLL;
using TalneNex.DAL;

namespace TalneNex.Spider.Sina
{
    /// <summary>
    /// 新浪新闻抓取
    /// </summary>
    public class News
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
                // The marks and patterns below contain Chinese text, and they can only match if
                // the page is decoded with the same GB2312 encoding that is used again for each
                // article.
                client.Encoding = Encoding.GetEncoding("gb2312");
                client.OpenRead(strWebUrl);
                string strGetHtmlContent = client.RespHtml;
                //以开始标记和结束标记截取内容
                Regex regStart = new Regex(strStartMarkString + @"(?<content>[\s\S]*)?" + strEndMarkString, RegexOptions.Singleline);
                //返回截取后的内容信息
                string strNewContent = regStart.Match(strGetHtmlContent).Result("${content}");
                // The slice runs from the first start mark to the last end mark because the
                // capture is greedy. The marks are regex syntax, not literal text, and a missing
                // mark makes Match.Result throw into the catch below.
                GetNewsListAllLink(strNewContent, rb, strMallID, strCityID, strSourceName);
            }
            catch (System.Exception err)
            {
                string strErr = "打折信息列表抓取匹配失败，主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message;
                Log.SaveErrorLog("抓取打折信息入口 -> " + strErr);
            }
        }

        /// <summary>
        /// 获取新闻列表的连接以及抓取内容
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
                // Only anchors whose href is followed directly by target="_blank" are taken. The
                // href is used exactly as written, so these links are expected to be absolute.
                Regex reg = new Regex(@"<a href=""(.+?)"" target=""_blank""", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match m = reg.Match(strGetHtmlContent);
                while (m.Success)
                {
                    string strLink = m.Groups[1].ToString().Trim();
                    PublicValue.SaveMessage(System.DateTime.Now.ToString("MM-dd HH:mm:ss") + " 正在抓取链接 -> " + strLink);
                    rb.Text = PublicValue.GetMessage();
                    string strStatus = "";
                    //根据链接获取内容
                    int iResult = GetArticlesContentAccordingLink(strLink.Trim(), strMallID, strCityID, strChannelName);
                    // Code 1 covers both an empty title and a body too short to store.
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
                        strStatus = "采集成功";
                    }
                    if (iResult == 4)
                    {
                        strStatus = "采集失败";
                    }
                    if (iResult == 5)
                    {
                        strStatus = "内容采集失败";
                    }
                    if (iResult == 6)
                    {
                        strStatus = "重复，此数据已采集过";
                    }
                    // The status line carries only minutes and seconds, while the link line above
                    // carries the full date and time.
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
        /// 根据新闻链接抓取对应内容，并添加到数据库中
        /// </summary>
        /// <param name="strLink">新闻链接</param>
        /// <param name="strMallID">主分类ID</param>
        /// <param name="strCityID">子分类ID</param>
        /// <param name="strChannelName">主分类名称</param>
        /// <returns>返回值 1：标题失败或内容过短，3：成功，4：入库失败，5：抓取失败，6：重复</returns>
        public int GetArticlesContentAccordingLink(string strLink, string strMallID, string strCityID, string strChannelName)
        {
            int iResult = 1;
            try
            {
                WebClient client = new WebClient();
                client.Encoding = Encoding.GetEncoding("gb2312");
                client.OpenRead(strLink);
                string strGetHtmlContent = client.RespHtml; //抓取网页内容
                string strArticleTitle = ""; //文章标题
                string strArticleContent = ""; //文章内容
                try
                {
                    // The greedy span runs from the container div to the last </h1>, so all markup
                    // in between is captured; CleanHtml and the removals below are then applied to
                    // it.
                    Regex reg = new Regex(@"<div class=""blkContainerSblk"">(?<content>[\s\S]*)?</h1>", RegexOptions.Singleline);
                    strArticleTitle = reg.Match(strGetHtmlContent).Result("${content}");
                    strArticleTitle = StringHelper.CleanHtml(strArticleTitle);
                    strArticleTitle = strArticleTitle.Replace("\r", "");
                    strArticleTitle = strArticleTitle.Replace("\n", "");
                    strArticleTitle = strArticleTitle.Replace("\t", "");
                    strArticleTitle = strArticleTitle.Trim();
                    iResult = 1;
                }
                catch (System.Exception err)
                {
                    // A failed title match is only logged. The title stays empty, so the method
                    // returns 1 without reading the body.
                    Log.SaveErrorLog("FX168标题匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message);
                }
                if (strArticleTitle != "")
                {
                    //获取文章内容截取标记
                    string strEndMark = "";
                    // The body ends at the first of three markers found anywhere in the page,
                    // tried in this order. When neither of the first two appears, the share
                    // comment is used, and if that is missing too the body match fails.
                    if (strGetHtmlContent.Contains("<div id=\"blk_n001_004\""))
                    {
                        //判断是否存在相关新闻
                        strEndMark = "<div id=\"blk_n001_004\"";
                    }
                    else if (strGetHtmlContent.Contains("<div style=\"clear:both;height:0;visibility:hiddden;overflow:hidden;\"></div>"))
                    {
                        //判断是否存在责任编辑标签
                        strEndMark = "<div style=\"clear:both;height:0;visibility:hiddden;overflow:hidden;\"></div>";
                    }
                    else
                    {
                        //分享标签
                        strEndMark = "<!-- 分享 begin -->";
                    }
                    // There is no inner try here: a failed body match throws from Match.Result to
                    // the outer catch and returns 5. The greedy capture ends at the last
                    // occurrence of the chosen marker.
                    Regex regContent = new Regex(@"<!-- 正文内容 begin -->(?<content>[\s\S]*)?" + strEndMark, RegexOptions.Singleline);
                    string strContent = regContent.Match(strGetHtmlContent).Result("${content}");

                    //原文章内容
                    strArticleContent = strContent;
                    strArticleContent = StringHelper.CleanHtml(strArticleContent);
                    //微博内容
                    string strWBContent = strContent;
                    // Tildes are removed first so that, once each </p> becomes a tilde, the split
                    // breaks only at paragraph ends. For example, "<p>A</p><p>B</p>" becomes
                    // "<p>A~<p>B~" and splits into "<p>A", "<p>B" and an empty string; the post
                    // keeps "<p>A" before CleanHtml. Text with no </p> keeps the whole body.
                    strWBContent = strWBContent.Replace("~", ""); //先将波浪线替换掉，防止内容截取时已经包含波浪线
                    strWBContent = strWBContent.Replace("</p>", "~");
                    string[] arrWBContent = strWBContent.Split('~');
                    strWBContent = arrWBContent[0]; //获取微博文章内容
                    strWBContent = strWBContent.Replace("\r", "");
                    strWBContent = strWBContent.Replace("\n", "");
                    strWBContent = strWBContent.Replace("\t", "");
                    strWBContent = StringHelper.CleanHtml(strWBContent);

                    //入库操作
                    try
                    {
                        NewsDAL dal = new NewsDAL();
                        if (!dal.CheckNewsIsExist(strLink))
                        {
                            // The whole cleaned body must be longer than 18 characters by
                            // string.Length. A shorter body inserts nothing and leaves the code at
                            // 1.
                            if (strArticleContent.Length > 18)
                            {
                                // Inside this class the bare name News means the enclosing crawler
                                // class, so the model type has to be written fully qualified.
                                TalneNex.Model.News model = new TalneNex.Model.News();
                                // The post holds only the first paragraph and the details hold the
                                // whole body; no 140 length cap is applied to the post here.
                                model.NewsContent = strWBContent;
                                model.NewsDetails = strArticleContent;
                                model.PicURL = "";
                                model.LinkURL = strLink;
                                model.SiteType = "sina";
                                model.CatchID = 1;
                                NewsBLL bll = new NewsBLL();
                                bll.InsertNewsBLL(model);
                                iResult = 3;
                            }
                        }
                        else
                        {
                            // The link is the duplicate key, so a stored link returns 6 whatever
                            // its content.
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
                Log.SaveErrorLog("根据FX168链接获取FX168对应的内容，并添加到数据库中 -> " + err.Message);
                // Download errors and a failed body match end here with code 5, which replaces any
                // earlier code.
                iResult = 5;
            }
            return iResult;
        }
    }
}
