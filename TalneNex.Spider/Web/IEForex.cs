/*
 * Scrapes news articles that each carry two picture-and-text sections. The list page is read as
 * GB2312, the region between the caller's markers is scanned for links, and each captured href is
 * prefixed with a fixed site root before GetArticlesContentAccordingLink fetches it. That method
 * pulls the publication date and splits the article body at paragraph ends into a fixed eight-part
 * layout. It then downloads both pictures into the application's images\down folder and stores two
 * News records through AddData, one per section. Progress and status codes go through PublicValue
 * to the RichTextBox, and errors go to Log.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Text.RegularExpressions;
using TalneNex.Model;
using TalneNex.BLL;
using TalneNex.Utility;
using System.Windows.Forms;
using TalneNex.DAL;
namespace TalneNex.Spider.Web
{
    public class IEForex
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
                TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                wFileRead.Encoding = System.Text.Encoding.GetEncoding("gb2312");
                wFileRead.OpenRead(strWebUrl);
                string strGetHtmlContent = wFileRead.RespHtml;
                // The markers are regex syntax, and the greedy Singleline capture spans from the
                // first start marker to the last end marker. A failed match makes Result throw,
                // and the catch below logs it.
                Regex rg = new Regex(strStartMarkString + "(?<content>[\\s\\S]*)?" + strEndMarkString, RegexOptions.Singleline);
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
                // Any anchor followed by a title attribute counts as an article link. The lazy
                // capture takes the href value up to its closing quote.
                Regex rg = new Regex(@"<a href=""(.+?)"" title=""", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match mc = rg.Match(strGetHtmlContent);
                while (mc.Success)
                {
                    //获取匹配的第1个分组的值
                    string strLink = mc.Groups[1].ToString().Trim();
                    // The captured href is used as a path under the fixed site root, so the root
                    // is prefixed before fetching.
                    strLink = "http://www.ieforex.com" + strLink;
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
                    mc = mc.NextMatch();
                }
            }
            catch (Exception err)
            {
                Log.SaveErrorLog("获取网页地址列表 ->" + err.Message);
            }
        }

        /// <summary>
        /// 根据打折信息链接获取打折信息对应的内容，并添加到数据库中
        /// </summary>
        /// <param name="strLink">新闻链接</param>
        public int GetArticlesContentAccordingLink(string strLink, string strMallID, string strCityID, string strChannelName)
        {
            int nFlag = 1;
            try
            {
                TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                wFileRead.Encoding = System.Text.Encoding.GetEncoding("gb2312");
                wFileRead.OpenRead(strLink);
                string strGetArticlesContent = wFileRead.RespHtml;
                string strArticlesContent = "";//内容
                string strPicURL1 = "";
                string strPicURL2 = "";
                string strDate = "";
                try
                {
                    // The labels before and after the date are replaced by {start} and {end}, so
                    // one regex can capture the date between them. These replacements remain in
                    // the page text that the body regex below searches.
                    strGetArticlesContent = strGetArticlesContent.Replace("时间：", "{start}");
                    strGetArticlesContent = strGetArticlesContent.Replace("&nbsp;&nbsp;来源：", "{end}");
                    Regex rgXL = new Regex(@"{start}(?<content>[\s\S]*)?{end}", RegexOptions.Singleline);
                    strDate = rgXL.Match(strGetArticlesContent).Result("${content}");
                    // The article body runs from the text cell to the ckepop div, greedily to the
                    // last such div.
                    Regex rg = new Regex(@"<td id=""text"">(?<content>[\s\S]*)?<div id=""ckepop"">", RegexOptions.Singleline);
                    strArticlesContent = rg.Match(strGetArticlesContent).Result("${content}");
                    // Existing '#' characters are removed first, so that after the next
                    // replacement every '#' marks the end of a span-closing paragraph. For
                    // example, "a</span></p>b</span></p>c" splits into "a", "b" and "c".
                    strArticlesContent = strArticlesContent.Replace("#", "");
                    strArticlesContent = strArticlesContent.Replace("易汇资讯", "");
                    strArticlesContent = strArticlesContent.Replace("</span></p>", "#");
                    // The split must yield at least eight parts, or indexing throws
                    // IndexOutOfRangeException, which the catch below reports as 1. Parts 3 and 5
                    // hold the image markup, and parts 4 and 6 hold the two bodies.
                    string[] arr = strArticlesContent.Split('#');
                    string title1 = arr[0];
                    string title2 = arr[1];
                    string title3 = arr[2];
                    string picurl1s = arr[3];
                    string strArticlesBody1 = arr[4];
                    string picurl2s = arr[5];
                    string strArticlesBody2 = arr[6];
                    string title4 = arr[7];

                    // Each body loses line breaks and tabs before CleanHtml strips its tags.
                    strArticlesBody1 = strArticlesBody1.Replace("\r", "");
                    strArticlesBody1 = strArticlesBody1.Replace("\n", "");
                    strArticlesBody1 = strArticlesBody1.Replace("\t", "");
                    strArticlesBody1 = StringHelper.CleanHtml(strArticlesBody1);

                    strArticlesBody2 = strArticlesBody2.Replace("\r", "");
                    strArticlesBody2 = strArticlesBody2.Replace("\n", "");
                    strArticlesBody2 = strArticlesBody2.Replace("\t", "");
                    strArticlesBody2 = StringHelper.CleanHtml(strArticlesBody2);
                    NewsDAL vd = new NewsDAL();
                    //判断新闻是否已经抓取过
                    if (vd.CheckNewsPicUrlIsExist(strLink))
                    {
                        nFlag = 6;
                    }
                    else
                    {
                        // The greedy capture runs from src=" to the last quote-space-slash-bracket
                        // in the part. The captured path is prefixed with the site root.
                        Regex rg3 = new Regex("src=\"(?<content>[\\s\\S]*)?\" />", RegexOptions.Singleline);
                        string url1 = rg3.Match(picurl1s).Result("${content}");
                        url1 = "http://www.ieforex.com" + url1;                        
                        //下载图片
                        TalneNex.Utility.WebClient wFileRead1 = new TalneNex.Utility.WebClient();
                        // The local name is "\images\down\", then a minute timestamp in
                        // yyyyMMddHHmm form, then the value from GenerateRandomNum(6), then
                        // ".jpg". The download goes under Application.StartupPath, and the
                        // relative form is what gets stored. Two pictures in the same minute
                        // differ only in the random part.
                        strPicURL1 = "\\images\\down\\" + System.DateTime.Now.ToString("yyyyMMddHHmm") + CommonHelper.GenerateRandomNum(6) + ".jpg";
                        wFileRead1.DownloadFile(url1, Application.StartupPath + strPicURL1);
                        // The first record is inserted before the second picture is processed. An
                        // error in the second section therefore leaves the first record stored
                        // while the method returns 1.
                        nFlag = AddData(strArticlesBody1, strPicURL1, strDate, strLink);

                        //第二个图片
                        Regex rg33 = new Regex("src=\"(?<content>[\\s\\S]*)?\" />", RegexOptions.Singleline);
                        string url2 = rg33.Match(picurl2s).Result("${content}");
                        url2 = "http://www.ieforex.com" + url2;
                        //下载
                        TalneNex.Utility.WebClient wFileRead2 = new TalneNex.Utility.WebClient();
                        strPicURL2 = "\\images\\down\\" + System.DateTime.Now.ToString("yyyyMMddHHmm") + CommonHelper.GenerateRandomNum(6) + ".jpg";
                        wFileRead2.DownloadFile(url2, Application.StartupPath + strPicURL2);
                        nFlag = AddData(strArticlesBody2, strPicURL2, strDate, strLink);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in date or body matching, splitting, downloading or inserting
                    // ends up here as 1.
                    nFlag = 1;
                    string strErrDescription = "内容匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + ex.Message;
                    Log.SaveErrorLog(strErrDescription);
                }
            }
            catch (Exception ex)
            {
                // Fetch failures that escape the inner block are reported as 5.
                string strErrDescription = ex.Message;
                Log.SaveErrorLog("根据打折信息链接获取打折信息对应的内容，并添加到数据库中 -> " + strErrDescription);
                nFlag = 5;
            }
            return nFlag;

        }

        /// <summary>
        /// 添加到数据库
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="strPicURL"></param>
        public int AddData(string strContent, string strPicURL, string strDate,string strLink)
        {
            // The last three characters are dropped, so "abcdef" becomes "abc". Content shorter
            // than three characters throws ArgumentOutOfRangeException, which reaches the caller's
            // inner catch as code 1.
            strContent = strContent.Substring(0, strContent.Length - 3);
            News Model = new News();
            Model.NewsContent = strContent;
            Model.PicURL = strPicURL;
            // LinkURL receives the publication date, while UrlCheck receives the article link, the
            // same value passed to CheckNewsPicUrlIsExist.
            Model.LinkURL = strDate;
            Model.SiteType = "IEForex";
            Model.UrlCheck = strLink;
            // The record gets CatchID 70 and a fixed site label and is inserted through NewsBLL.
            // The method returns 3 whenever no exception is thrown.
            Model.CatchID = 70;
            NewsBLL nb = new NewsBLL();
            nb.InsertNewsBLL(Model);
            return 3;
        }
    }
}
