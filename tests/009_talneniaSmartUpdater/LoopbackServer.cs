/*
 * The web servers the updater uses (update, TUDs, backend) are outside the project: this listener on
 * 127.0.0.1 serves their files to the tests and records every request it gets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace talnenia.Tests.SmartUpdater
{
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Served files by URL path, e.g. "/tuds.ini".</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        /// <summary>Each request as "path", the posts as "path content-type body".</summary>
        public readonly List<string> Requests = new List<string>();

        public string Url { get; }

        public LoopbackServer()
        {
            Url = "http://127.0.0.1:" + TestSupport.FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        private void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Serve, null);
            }
            catch (Exception)
            {
                return;
            }
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            lock (Requests)
                Requests.Add(body.Length == 0 ? path : path + " " + context.Request.ContentType + " " + body);
            byte[] file;
            if (Files.TryGetValue(path, out file))
                context.Response.OutputStream.Write(file, 0, file.Length);
            else
                context.Response.StatusCode = 404;
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
