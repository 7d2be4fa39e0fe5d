/*
 * Gives the crawler tests a local web host. Pages are registered as bytes by path, a background
 * thread answers each request from that table, and while the server lives every WebRequest using
 * the default proxy is routed to it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace TalneNex.Tests
{
    /// <summary>
    /// Serves pages from this machine on a free loopback port, and is the proxy through which the
    /// crawlers' fixed site roots reach it: a page is looked up by its path alone.
    /// </summary>
    sealed class PageServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> pages = new Dictionary<string, byte[]>();
        public readonly string Root;

        public PageServer()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and then
            // released for the HttpListener.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Root.Replace("127.0.0.1", "+") + "/");
            listener.Start();
            // Proxied requests carry the crawler's absolute URL, so only its path is matched.
            WebRequest.DefaultWebProxy = new WebProxy(Root);
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Add(string path, string html, string encoding)
        {
            pages[path] = Encoding.GetEncoding(encoding).GetBytes(html);
        }

        public void Add(string path, byte[] data)
        {
            pages[path] = data;
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and that ends this thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                byte[] data;
                // An unknown path gets a 404 with an empty body.
                context.Response.StatusCode = pages.TryGetValue(context.Request.Url.AbsolutePath, out data) ? 200 : 404;
                data = data ?? new byte[0];
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = null;
            listener.Close();
        }
    }
}
