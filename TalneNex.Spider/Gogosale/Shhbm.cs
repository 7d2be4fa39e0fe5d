/*
 * Scrapes one discount-listing site. AccordingURLGetNewsList downloads a list page as GB2312, cuts
 * out the region between two caller-supplied markers and hands it to GetNewsListAllLink. That
 * method finds every article link in the region and calls GetArticlesContentAccordingLink for each
 * one in page order. After each link it writes a timestamped progress line and a status line to
 * the shared PublicValue message store and refreshes the RichTextBox. The per-article method
 * fetches the page, extracts title and body, and inserts a News record unless NewsDAL already
 * holds the link, returning a numeric status code. Each stage catches its own exceptions and
 * writes them to Log, so a failing article does not stop the run.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TalneNex.Model;
using TalneNex.BLL;
using TalneNex.Utility;
using TalneNex.DAL;
namespace TalneNex.Spider.Gogosale
{
    public class Shhbm
    {
        /// <summary>
        /// 根据打折信息栏目页面地址获取打折信息列表
        /// </summary>
        /// <param name="strWebUrl">打折信息栏目页面地址</param>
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
                // A new client is created for each call, and the page is decoded as GB2312. The
                // HTML is then read from RespHtml once OpenRead has returned.
                TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                wFileRead.Encoding = System.Text.Encoding.GetEncoding("gb2312");
                wFileRead.OpenRead(strWebUrl);
                string strGetHtmlContent = wFileRead.RespHtml;
                // The markers are inserted into the pattern unescaped, so they are
                // regular-expression syntax rather than plain text. The capture is greedy and
                // Singleline lets it cross lines, so the region runs from the first start marker
                // to the last end marker on the page.
                Regex rg = new Regex(strStartMarkString + "(?<content>[\\s\\S]*)?" + strEndMarkString, RegexOptions.Singleline);
                // When the markers are not found the match fails and Result throws, so the catch
                // below logs the IDs and nothing from this page is scraped.
                string newsContentStr = rg.Match(strGetHtmlContent).Result("${content}");
                GetNewsListAllLink(newsContentStr, rb, strMallID, strCityID, strSourceName);
            }
            catch (Exception err)
            {
                string strErrDescription = "打折信息列表抓取匹配失败，主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + err.Message;
                Log.SaveErrorLog("抓取打折信息入口 -> " + strErrDescription);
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
                // The lazy capture stops at the first ".html'>", so each match yields one link
                // without its extension. Because the pattern consumed ".html", it is appended
                // again below: a captured "abc" becomes "abc.html".
                Regex rg = new Regex(@"</span><a href='(.+?).html'>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match mc = rg.Match(strGetHtmlContent);
                while (mc.Success)
                {
                    //获取匹配的第1个分组的值
                    string strLink = mc.Groups[1].ToString().Trim();
                    strLink += ".html";
                    // The progress line carries month, day and time, while the status line below
                    // carries only minute and second.
                    PublicValue.SaveMessage(DateTime.Now.ToString("MM-dd HH:mm:ss") + " 正在抓取链接 -> " + strLink);
                    rb.Text = PublicValue.GetMessage();
                    string strStatus = "";
                    //根据打折信息链接获取打折信息对应的内容，并添加到数据库中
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
                    }
                    PublicValue.SaveMessage("\r\n" + DateTime.Now.ToString("mm:ss") + " 状态：" + strStatus);
                    rb.Text = PublicValue.GetMessage();
                    // Links are handled one at a time in page order. A failing article only
                    // changes its status code and does not end the loop.
                    mc = mc.NextMatch();
                }
            }
            catch (Exception err)
            {
                // An exception that reaches this point, for example from the text box or the
                // message store, ends the whole loop, and links not yet visited are skipped.
                Log.SaveErrorLog("获取网页地址列表 ->" + err.Message);
            }
        }

        /// <summary>
        /// 根据打折信息链接获取打折信息对应的内容，并添加到数据库中
        /// </summary>
        /// <param name="strLink">打折信息链接</param>
        public int GetArticlesContentAccordingLink(string strLink, string strMallID, string strCityID, string strChannelName)
        {
            // Starting at 1 means that when the title cannot be matched or comes out empty, the
            // method returns 1 without touching the database.
            int nFlag = 1;
            try
            {
                TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                wFileRead.Encoding = System.Text.Encoding.GetEncoding("gb2312");
                wFileRead.OpenRead(strLink);
                string strGetArticlesContent = wFileRead.RespHtml;

                string strArticlesTitle = "";//标题
                string strArticlesBody = "";//内容
                //标题
                try
                {
                    // The title lies between the title div and the subtitle div. Tags are stripped
                    // by CleanHtml, and line breaks and tabs are removed so the title fits on one
                    // line.
                    Regex rg1 = new Regex(@"<div class=""title"">(?<content>[\s\S]*)?<div class=""subtit"">", RegexOptions.Singleline);
                    strArticlesTitle = rg1.Match(strGetArticlesContent).Result("${content}");
                    strArticlesTitle = StringHelper.CleanHtml(strArticlesTitle);
                    strArticlesTitle = strArticlesTitle.Replace("\r", "");
                    strArticlesTitle = strArticlesTitle.Replace("\n", "");
                    strArticlesTitle = strArticlesTitle.Replace("\t", "");
                    nFlag = 1;
                }
                catch (Exception ex)
                {
                    string strErrDescription = "打折信息标题匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + ex.Message;
                    Log.SaveErrorLog(strErrDescription);
                }
                //内容
                if (strArticlesTitle != "")
                {
                    try
                    {
                        // The body is found in two steps. First the outer region between the con
                        // div and a link paragraph is taken, then inside it the region between the
                        // jj2 STYLE1 div and a later link paragraph. Both captures are greedy, so
                        // each region ends at the last occurrence of its end marker.
                        Regex rg1 = new Regex(@"<div class=""con"">(?<content>[\s\S]*)?<p><a target=""_blank"" href=", RegexOptions.Singleline);
                        string strArticlesBodyOuter = rg1.Match(strGetArticlesContent).Result("${content}");

                        Regex rg2 = new Regex(@"<div class=""jj2 STYLE1"">(?<content>[\s\S]*)?<p><a href=", RegexOptions.Singleline);
                        strArticlesBody = rg2.Match(strArticlesBodyOuter).Result("${content}");
                        strArticlesBody = strArticlesBody.Replace("\r", "");
                        strArticlesBody = strArticlesBody.Replace("\n", "");
                        strArticlesBody = strArticlesBody.Replace("\t", "");
                        // Every ordinary space is removed, after the line breaks and tabs and
                        // before CleanHtml runs.
                        strArticlesBody = strArticlesBody.Replace(" ", "");
                        strArticlesBody = StringHelper.CleanHtml(strArticlesBody);
                    }
                    catch (Exception ex)
                    {
                        // Nothing is stored for a page whose body cannot be matched, so it returns
                        // 2 and the link is read again on the next run.
                        nFlag = 2;
                        string strErrDescription = "打折信息内容匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + ex.Message;
                        Log.SaveErrorLog(strErrDescription);
                        return nFlag;
                    }

                    //组合 标题和内容
                    string strfullContent = strArticlesTitle + "," + strArticlesBody;

                    //更新到数据库
                    try
                    {
                        NewsDAL vd = new NewsDAL();
                        //判断打折信息是否已经抓取过
                        if (vd.CheckNewsIsExist(strLink))
                        {
                            nFlag = 6;
                        }
                        else
                        {
                            // No picture is taken for this site, so PicURL stays empty, and
                            // SiteType holds a fixed site label.
                            News Model = new News();
                            Model.NewsContent = strfullContent;
                            Model.PicURL = "";
                            Model.LinkURL = strLink;
                            Model.SiteType = "上海打折网";

                            NewsBLL nb = new NewsBLL();
                            nb.InsertNewsBLL(Model);

                            nFlag = 3;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrDescription = ex.Message;
                        Log.SaveErrorLog("添加到本地Sqlite数据库 -> " + strErrDescription);
                        nFlag = 4;
                    }
                }
            }
            catch (Exception ex)
            {
                // Fetch failures, and anything not caught by the inner blocks, end here with code
                // 5.
                string strErrDescription = ex.Message;
                Log.SaveErrorLog("根据打折信息链接获取打折信息对应的内容，并添加到数据库中 -> " + strErrDescription);
                nFlag = 5;
            }
            return nFlag;
        }

    }
}
