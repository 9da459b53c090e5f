/*
 * Stand-in for the licence (entitlement) service that EntitlementClient posts to: a small HTTP
 * server on 127.0.0.1 (port 19000 unless given) that refuses every request. An entitlement
 * transaction (/api/process/transaction: a Payload of messages in the LockBox encoding) gets one
 * refusal (ErrorResponseMessage, EC_SERVER_REJECTED) for each message; the renewal path
 * (/prodVerifyRenewal, JSON) answers that the renewal is unpaid. It speaks the protocol through
 * ACController's own message types. Run: LicenceServer.exe [port]; the client's user setting
 * AppHost (ControllerConstants.HostUrl) names 127.0.0.1 or 127.0.0.1:port.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Entitlements;

namespace LicenceServer
{
    public sealed class LicenceServer : IDisposable
    {
        public const int DefaultPort = 19000;
        private readonly HttpListener listener = new HttpListener();

        public LicenceServer(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            using (new LicenceServer(port))
            {
                Console.WriteLine("Licence server stand-in on http://127.0.0.1:" + port + "/ (refuses every request). Enter ends it.");
                // With no console input (run in the background) it serves until it is stopped.
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                    string answer = path.EndsWith("/api/process/transaction") ? Refuse(body)
                        : path.EndsWith("/prodVerifyRenewal") ? Unpaid(body)
                        : null;
                    if (answer == null)
                        context.Response.StatusCode = 404;
                    else
                        Write(context.Response, answer);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 400;
                    Console.Error.WriteLine(ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        /// <summary>One refusal for each message of the request's payload.</summary>
        private static string Refuse(string body)
        {
            Payload request = JsonConvert.DeserializeObject<Payload>(LockBoxFactoryV3.DecodeString(body)) ?? new Payload();
            var response = new Payload();
            foreach (Message message in request.Messages)
                response.Messages.Add(new ErrorResponseMessage("Refused: " + message.Key, EntitlementErrorCode.EC_SERVER_REJECTED));
            return LockBoxFactoryV3.EncodeString(JsonConvert.SerializeObject(response));
        }

        /// <summary>The renewal request echoed with no storefront processing: not paid.</summary>
        private static string Unpaid(string body)
        {
            JObject answer = JObject.Parse(string.IsNullOrEmpty(body) ? "{}" : body);
            answer["ecomProcessing"] = null;
            answer["status"] = "unpaid";
            return answer.ToString(Formatting.None);
        }

        private static void Write(HttpListenerResponse response, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
