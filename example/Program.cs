/*
 * Chooses one crawler by its first argument and runs it against an off-screen RichTextBox. It then
 * prints the box's log and the exported news text. Every crawler gets "1" for both category ids
 * and the crawler name as its source name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TalneNex.DAL;
using TalneNex.Spider.Brokers;
using TalneNex.Spider.Customer;
using TalneNex.Spider.Gogosale;
using TalneNex.Spider.Web;

namespace TalneNex.Example
{
    /// <summary>
    /// 示例：运行一个采集器，然后输出采集日志和已入库的新闻统计
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Any argument count other than four, or an unknown crawler name, leads to the usage
            // message and exit code 1.
            Action<RichTextBox> crawl = args.Length == 4 ? Crawler(args[0], args[1], args[2], args[3]) : null;
            if (crawl == null)
            {
                Console.WriteLine("usage: TalneNex.Example.exe Sina|Youku|TaobaoJu|Xxhh|Shhbm|IEForex listUrl startMark endMark");
                return 1;
            }
            // The crawlers that download pictures save them here.
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "images", "down"));
            RichTextBox rb = new RichTextBox();
            crawl(rb);
            // For Sina, rb.Text ends up as the whole shared message history, because that crawler
            // reassigns it after each link.
            Console.WriteLine(rb.Text);
            Console.WriteLine(new NewsDAL().ExportArticleForTxt());
            return 0;
        }

        /// <summary>
        /// Returns a deferred action instead of crawling at once, so Main can reject an unknown
        /// name before it creates any folder.
        /// </summary>
        static Action<RichTextBox> Crawler(string name, string url, string start, string end)
        {
            switch (name)
            {
                // The Sina namespace is not imported, so its crawler class is named in full.
                case "Sina": return rb => new TalneNex.Spider.Sina.News().AccordingURLGetNewsList(url, start, end, rb, "1", "1", name);
                case "Youku": return rb => new Youku().AccordingURLGetNewsList(url, start, end, rb, "1", "1", name);
                case "TaobaoJu": return rb => new TaobaoJu().AccordingURLGetNewsList(url, start, end, rb, "1", "1", name);
                case "Xxhh": return rb => new Xxhh().AccordingURLGetNewsList(url, start, end, rb, "1", "1", name);
                case "Shhbm": return rb => new Shhbm().AccordingURLGetNewsList(url, start, end, rb, "1", "1", name);
                case "IEForex": return rb => new IEForex().AccordingURLGetNewsList(url, start, end, rb, "1", "1", name);
                default: return null;
            }
        }
    }
}
