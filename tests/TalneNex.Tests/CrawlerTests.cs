/*
 * Runs each site crawler against pages held by PageServer, then checks which articles reach the
 * News table and which status lines appear in the text box. Each test registers pages by path and
 * encoding and starts the crawler on the list page, passing the markers that bracket the links. It
 * then reads the stored rows back through NewsDAL. Crawlers with fixed site roots still reach the
 * local pages, because the server is the default proxy and matches by path alone. xUnit builds a
 * fresh instance for each test, so the constructor and Dispose run around every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TalneNex.DAL;
using TalneNex.DBSqlHelp;
using TalneNex.Model;
using TalneNex.Spider.Brokers;
using TalneNex.Spider.Customer;
using TalneNex.Spider.Gogosale;
using TalneNex.Spider.Web;
using Xunit;

namespace TalneNex.Tests
{
    public class CrawlerTests : IDisposable
    {
        /// <summary>
        /// There is one server per test, and Dispose closes it and clears the default proxy again.
        /// </summary>
        readonly PageServer server = new PageServer();
        /// <summary>
        /// Every crawler gets this box as its progress log, and the tests search its Text for
        /// status and link lines.
        /// </summary>
        readonly RichTextBox rb = new RichTextBox();

        public CrawlerTests()
        {
            // Clears News so that each test counts only the rows its own crawl stores.
            DBSQLiteHelper.ExecuteSql("delete from News");
            // The picture folder is laid out beside the program before a crawler runs.
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "images", "down"));
        }

        /// <summary>
        /// A saved picture is expected under \images\down\ in the program folder, holding the three
        /// bytes the server sent. The file is deleted afterwards so that no picture outlives its
        /// test.
        /// </summary>
        static void AssertPictureSaved(string picUrl)
        {
            Assert.StartsWith("\\images\\down\\", picUrl);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Application.StartupPath + picUrl));
            File.Delete(Application.StartupPath + picUrl);
        }

        [Fact]
        public void SinaStoresFirstParagraphAndWholeBodyButNotShortBodies()
        {
            // Both links are absolute, so this crawl goes straight to the local server.
            server.Add("/list.html", "<div id=\"list\"><a href=\"" + server.Root + "/1.html\" target=\"_blank\">一</a><a href=\"" + server.Root + "/2.html\" target=\"_blank\">二</a></div>", "gb2312");
            server.Add("/1.html", "<div class=\"blkContainerSblk\"><h1>新闻标题</h1>\r\n<!-- 正文内容 begin --><p>第一段落的内容，这是新闻。</p>\r\n<p>第二段落的内容在这里。</p><!-- 分享 begin -->", "gb2312");
            server.Add("/2.html", "<div class=\"blkContainerSblk\"><h1>短新闻</h1><!-- 正文内容 begin --><p>太短了</p><!-- 分享 begin -->", "gb2312");

            // The first page is expected to be stored, and the second to be refused with a
            // title-match failure status.
            new TalneNex.Spider.Sina.News().AccordingURLGetNewsList(server.Root + "/list.html", "<div id=\"list\">", "</div>", rb, "1", "2", "新浪");

            var news = new NewsDAL().GetNewsByWhereDAL("select * from News");
            Assert.Single(news);
            Assert.Equal("第一段落的内容，这是新闻。", news[0].NewsContent);
            // NewsContent keeps only the first paragraph, while NewsDetails joins every paragraph
            // with CRLF.
            Assert.Equal("第一段落的内容，这是新闻。\r\n第二段落的内容在这里。", news[0].NewsDetails);
            Assert.Equal(server.Root + "/1.html", news[0].LinkURL);
            Assert.Equal("sina", news[0].SiteType);
            Assert.Contains("状态：采集成功", rb.Text);
            Assert.Contains("状态：标题匹配失败", rb.Text);
        }

        [Fact]
        public void YoukuStoresTitlesAndStopsAtTheFirstStoredLink()
        {
            string list = "<ul>";
            for (int i = 1; i <= 4; i++)
            {
                list += "<li class=\"v_title\"><a href=\"" + server.Root + "/v" + i + ".html\" charset=\"x\" target='_blank'>v</a></li>";
                server.Add("/v" + i + ".html", "<h1 class=\"title\">\r\n\t<span>视频" + i + "</span></h1>", "utf-8");
            }
            server.Add("/list.html", list + "</ul>", "gb2312");
            // A row already holding the third link makes the crawl stop there. That link is still
            // logged as being fetched, but no row is stored for it and the fourth link is never
            // reached.
            new NewsDAL().InsertNewsDAL(new News { LinkURL = server.Root + "/v3.html" });

            new Youku().AccordingURLGetNewsList(server.Root + "/list.html", "<ul>", "</ul>", rb, "1", "2", "优酷");

            var news = new NewsDAL().GetNewsByWhereDAL("select * from News where site_type='优酷' order by news_id");
            // Each title is the span text inside the h1, with the surrounding line break and tab
            // gone.
            Assert.Equal(new[] { "视频1", "视频2" }, news.Select(n => n.NewsContent));
            Assert.Equal(server.Root + "/v1.html", news[0].LinkURL);
            Assert.Contains("状态：抓取成功", rb.Text);
            Assert.Contains("正在抓取链接 -> " + server.Root + "/v3.html", rb.Text);
            Assert.DoesNotContain("/v4.html", rb.Text);
        }

        [Fact]
        public void TaobaoJuStoresTilesWithTheirDownloadedPicturesOnly()
        {
            string list = "<div id=\"deals\">";
            for (int i = 1; i <= 3; i++)
            {
                list += "<div class=\"inner-box\"><h3><a title=\"聚划算商品" + i + "\" href=\"" + server.Root + "/deal/" + i + "\">商品</a></h3>"
                    + "<div class=\"pic\"><a href=\"" + server.Root + "/deal/" + i + "\"><img data-ks-lazyload=\"" + server.Root + "/img/" + i + ".jpg\" /></a></div><div class=\"buy-mask\"></div>";
            }
            // The third tile's picture is not served.
            server.Add("/img/1.jpg", new byte[] { 1, 2, 3 });
            server.Add("/img/2.jpg", new byte[] { 1, 2, 3 });
            server.Add("/list.html", list + "</div><!--end-->", "gbk");

            new TaobaoJu().AccordingURLGetNewsList(server.Root + "/list.html", "<div id=\"deals\">", "<!--end-->", rb, "1", "2", "聚划算");

            var news = new NewsDAL().GetNewsByWhereDAL("select * from News order by news_id");
            // Titles come from each tile's title attribute, keeping a trailing space. The third
            // tile gets a 404 for its picture, so it is left out and reported as a content-match
            // failure.
            Assert.Equal(new[] { "聚划算商品1 ", "聚划算商品2 " }, news.Select(n => n.NewsContent));
            Assert.Equal(server.Root + "/deal/2", news[1].LinkURL);
            // The crawler sets SiteType itself rather than copying the site name argument, as the
            // Sina test also shows.
            Assert.Equal("淘宝网聚划算", news[1].SiteType);
            news.ForEach(n => AssertPictureSaved(n.PicURL));
            Assert.Contains("状态：抓取成功", rb.Text);
            Assert.Contains("状态：内容匹配失败", rb.Text);
        }

        [Fact]
        public void ShhbmStoresTitleAndBodyJoinedWithACommaButNotATitleAlone()
        {
            server.Add("/list.html", "<ul><span>1</span><a href='" + server.Root + "/s1.html'>a</a><span>2</span><a href='" + server.Root + "/s2.html'>b</a>"
                + "<span>3</span><a href='" + server.Root + "/s3.html'>c</a></ul>", "gb2312");
            // s3 has a title but no con block, so it yields the content-match failure instead of a
            // row.
            server.Add("/s3.html", "<div class=\"title\">没有正文</div><div class=\"subtit\">副标题</div>", "gb2312");
            for (int i = 1; i <= 2; i++)
            {
                server.Add("/s" + i + ".html", "<div class=\"title\">打折标题" + i + "</div><div class=\"subtit\">副标题</div><div class=\"con\"><div class=\"jj2 STYLE1\"><b>全场 五折</b></div>"
                    + "<p><a href=\"/next\">下一篇</a></p><p><a target=\"_blank\" href=\"/more\">更多</a></p></div>", "gb2312");
            }

            new Shhbm().AccordingURLGetNewsList(server.Root + "/list.html", "<ul>", "</ul>", rb, "1", "2", "上海打折网");

            var news = new NewsDAL().GetNewsByWhereDAL("select * from News order by news_id");
            // The title and the bold text are joined by a comma, and the space inside the bold
            // text is removed, so 打折标题1 with 全场 五折 gives 打折标题1,全场五折.
            Assert.Equal(new[] { "打折标题1,全场五折", "打折标题2,全场五折" }, news.Select(n => n.NewsContent));
            Assert.Equal(server.Root + "/s2.html", news[1].LinkURL);
            Assert.Equal("上海打折网", news[1].SiteType);
            Assert.Contains("状态：抓取成功", rb.Text);
            Assert.Contains("状态：内容匹配失败", rb.Text);
        }

        [Fact]
        public void IEForexStoresTwoRecordsAnArticleAndReportsStoredLinks()
        {
            // These relative links are resolved against the crawler's own site root, which the
            // proxy still maps to these pages.
            server.Add("/list.html", "<div><a href=\"/n/1.html\" title=\"一\">一</a><a href=\"/n/2.html\" title=\"二\">二</a></div>", "gb2312");
            string page = "时间：2013-05-04&nbsp;&nbsp;来源：易汇资讯<td id=\"text\">导语</span></p>易汇资讯</span></p>说明</span></p><img src=\"/pic/1.jpg\" /></span></p>"
                + "<span>第一段正文内容。</span></span></p><img src=\"/pic/2.jpg\" /></span></p>第二段正文内容。</span></p>结尾</span></p><div id=\"ckepop\">";
            server.Add("/n/1.html", page, "gb2312");
            server.Add("/n/2.html", page, "gb2312");
            server.Add("/pic/1.jpg", new byte[] { 1, 2, 3 });
            server.Add("/pic/2.jpg", new byte[] { 1, 2, 3 });
            // This seeded UrlCheck matches the second article, which is then reported as already
            // crawled instead of being stored.
            new NewsDAL().InsertNewsDAL(new News { UrlCheck = "http://www.ieforex.com/n/2.html" });

            new IEForex().AccordingURLGetNewsList(server.Root + "/list.html", "<div>", "</div>", rb, "1", "2", "IEForex");

            // Only rows with catch_id 70 are read, so the seeded row plays no part.
            var news = new NewsDAL().GetNewsByWhereDAL("select * from News where catch_id=70 order by news_id");
            // One article yields one row per picture and text pair. Each row holds a shortened
            // text, the date from the article's time line in LinkURL, and the article's URL under
            // the fixed root in UrlCheck.
            Assert.Equal(new[] { "第一段正文", "第二段正文" }, news.Select(n => n.NewsContent));
            Assert.All(news, n => Assert.Equal("2013-05-04", n.LinkURL));
            Assert.All(news, n => Assert.Equal("http://www.ieforex.com/n/1.html", n.UrlCheck));
            Assert.Equal("IEForex", news[0].SiteType);
            news.ForEach(n => AssertPictureSaved(n.PicURL));
            Assert.Contains("状态：抓取成功", rb.Text);
            Assert.Contains("状态：重复，此数据已抓取过", rb.Text);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void XxhhStoresShortTextsAndRefusesOnesOver140()
        {
            // The links are relative again, and the expected LinkURL shows they are stored under
            // the crawler's fixed root.
            server.Add("/list.html", "<ul><li><a href=\"/1.html\">a</a></li><li><a href=\"/2.html\">b</a></li></ul>", "utf-8");
            server.Add("/1.html", "<h1>笑话一</h1><div class=\"detail\"><p>内容 很短</p></div><div id=\"copybox\">", "utf-8");
            // The second body is 70 repeated characters. After its link is logged, the test
            // expects it to be refused with the over-140 status.
            server.Add("/2.html", "<h1>笑话二</h1><div class=\"detail\">" + new string('长', 70) + "</div><div id=\"copybox\">", "utf-8");

            new Xxhh().AccordingURLGetNewsList(server.Root + "/list.html", "<ul>", "</ul>", rb, "1", "2", "嘻嘻哈哈");

            var news = new NewsDAL().GetNewsByWhereDAL("select * from News");
            Assert.Single(news);
            // The title is wrapped in 【】 and placed before the body, whose space is removed.
            Assert.Equal("【笑话一】内容很短", news[0].NewsContent);
            Assert.Equal("http://www.xxhh.net/1.html", news[0].LinkURL);
            Assert.Equal("嘻嘻哈哈", news[0].SiteType);
            Assert.Contains("正在抓取链接 -> http://www.xxhh.net/2.html", rb.Text);
            Assert.Contains("状态：抓取成功", rb.Text);
            Assert.Contains("状态：内容超过140字符", rb.Text);
        }
    }
}
