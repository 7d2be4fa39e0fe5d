namespace TalneNex.Utility
{
    /// <summary>
    /// 网页抓取：OpenRead 以 Encoding 解码页面到 RespHtml，DownloadFile 保存文件。
    /// Goes through System.Net, so the machine's proxy setting applies; failures throw to the caller.
    /// </summary>
    public class WebClient : System.Net.WebClient
    {
        private string m_RespHtml = "";

        /// <summary>
        /// 页面内容
        /// </summary>
        public string RespHtml
        {
            get { return m_RespHtml; }
        }

        /// <summary>
        /// 下载网页并以 Encoding 解码
        /// </summary>
        public new void OpenRead(string strUrl)
        {
            m_RespHtml = this.Encoding.GetString(this.DownloadData(strUrl));
        }
    }
}
