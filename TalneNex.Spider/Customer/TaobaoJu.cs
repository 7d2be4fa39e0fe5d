/*
 * Scrapes deal tiles from one list page without visiting any detail page. The page is read as GBK,
 * cut to the region between the caller's markers, and split into one HTML block per tile. Each
 * block, not a URL, is passed to GetArticlesContentAccordingLink. That method reads the deal
 * title, the deal URL and the lazy-loaded picture URL from the block, downloads the picture into
 * images\down, and inserts a News record keyed by the deal URL unless it is already stored.
 * Progress and status codes go through PublicValue to the RichTextBox, and errors go to Log.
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
using System.Xml.XPath;
namespace TalneNex.Spider.Customer
{
    /// <summary>
    ///     淘宝聚划算
    ///</summary>
    public class TaobaoJu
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
                // This list page is decoded as GBK, unlike the other sites, which use GB2312.
                wFileRead.Encoding = System.Text.Encoding.GetEncoding("gbk");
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
                // The lazy capture takes each inner-box div up to its buy-mask div, so each match
                // is one tile's markup. strLink therefore holds HTML, and the progress line prints
                // that markup whole.
                Regex rg = new Regex(@"<div class=""inner-box"">([\s\S]*?)<div class=""buy-mask""></div>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match mc = rg.Match(strGetHtmlContent);
                while (mc.Success)
                {
                    //获取匹配的第1个分组的值
                    string strLink = mc.Groups[1].ToString().Trim();
                   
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
        /// <param name="strLink">打折信息链接</param>
        public int GetArticlesContentAccordingLink(string strLink, string strMallID, string strCityID, string strChannelName)
        {
            int nFlag = 1;
            try
            {
                // The argument is already the tile markup, so nothing is fetched for the text;
                // only the picture is downloaded below.
                string strGetArticlesContent = strLink;
                string strArticlesTitle = "";//标题
                string strShowUrl = "";//网址
                string strPic = "";//图片
                //标题
                try
                {
                    // The title comes from the h3 in two steps: first the h3 contents, then the
                    // text between title= and the last href= inside them, with quotes removed. For
                    // example, title="X" href= yields "X " with a trailing space, since nothing
                    // trims it.
                    Regex rg = new Regex(@"<h3>(?<content>[\s\S]*)?</h3>", RegexOptions.Singleline);
                    strArticlesTitle = rg.Match(strGetArticlesContent).Result("${content}");
                  
                    Regex rgXL = new Regex(@"title=(?<content>[\s\S]*)?href=", RegexOptions.Singleline);
                    strArticlesTitle = rgXL.Match(strArticlesTitle).Result("${content}");
                    strArticlesTitle =strArticlesTitle.Replace("\"","");
                    // The code stays 1, so an unmatched or empty title returns 1 with no database
                    // work.
                    nFlag = 1;
                }
                catch (Exception ex)
                {
                    string strErrDescription = "打折信息标题匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + ex.Message;
                    Log.SaveErrorLog(strErrDescription);
                }
                //路径
                if (strArticlesTitle != "")
                {
                    try
                    {
                        // The capture is greedy up to the last closing div in the tile, so the
                        // picture block can include markup after the picture.
                        Regex rg2 = new Regex(@"<div class=""pic"">(?<content>[\s\S]*)?</div>", RegexOptions.Singleline);
                        string strPicBlock = rg2.Match(strGetArticlesContent).Result("${content}");

                        // The deal URL is the href before the img tag, with quotes removed. It
                        // becomes LinkURL and the duplicate key.
                        Regex rg1 = new Regex(@"href=(?<content>[\s\S]*)?><img", RegexOptions.Singleline);
                        strShowUrl = rg1.Match(strPicBlock).Result("${content}");
                        strShowUrl = strShowUrl.Replace("\"", "");

                        //图片
                        Regex rg3 = new Regex(@"data-ks-lazyload=(?<content>[\s\S]*)?/></a>", RegexOptions.Singleline);
                        string strPicSrc = rg3.Match(strPicBlock).Result("${content}");
                        strPicSrc = strPicSrc.Replace("\"", "");
                        //下载图片
                        TalneNex.Utility.WebClient wFileRead = new TalneNex.Utility.WebClient();
                        // The file name is the images\down folder, a minute timestamp, the
                        // GenerateRandomNum(6) value and ".jpg". The download goes under
                        // Application.StartupPath, and the relative path is stored.
                        strPic = "\\images\\down\\" + System.DateTime.Now.ToString("yyyyMMddHHmm") + CommonHelper.GenerateRandomNum(6) + ".jpg";
                        wFileRead.DownloadFile(strPicSrc, Application.StartupPath + strPic);

                    }
                    catch (Exception ex)
                    {
                        // A tile whose deal URL or picture cannot be had is not stored; it returns 2.
                        nFlag = 2;
                        string strErrDescription = "打折信息内容匹配失败：对应频道名称：" + strChannelName + " 主分类ID：" + strMallID + "，子分类ID：" + strCityID + "\r\n" + ex.Message;
                        Log.SaveErrorLog(strErrDescription);
                        return nFlag;
                    }
                    //更新到数据库
                    try
                    {
                        NewsDAL vd = new NewsDAL();
                        //判断新闻是否已经抓取过
                        if (vd.CheckNewsIsExist(strShowUrl))
                        {
                            nFlag = 6;
                        }
                        else
                        {
                            News Model = new News();
                            // Only the title is stored as content, together with the relative
                            // local picture path and the deal URL.
                            Model.NewsContent = strArticlesTitle;
                            Model.PicURL = strPic;
                            Model.LinkURL = strShowUrl;
                            Model.SiteType = "淘宝网聚划算";

                            NewsBLL nb = new NewsBLL();
                            nb.InsertNewsBLL(Model);

                            nFlag = 3;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the duplicate check or the insert are logged, and the tile
                        // is reported as 4.
                        string strErrDescription = ex.Message;
                        Log.SaveErrorLog("添加到本地Sqlite数据库 -> " + strErrDescription);
                        nFlag = 4;
                    }
                }
            }
            catch (Exception ex)
            {
                // Anything not caught by the inner blocks ends here as 5.
                string strErrDescription = ex.Message;
                Log.SaveErrorLog("根据打折信息链接获取打折信息对应的内容，并添加到数据库中 -> " + strErrDescription);
                nFlag = 5;
            }
            return nFlag;
        }

    }
}
