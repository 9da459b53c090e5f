/*
 * Runs a single shared client that sends keyed messages to a remote service and routes each reply
 * message to a handler registered for its key. A request wraps the key and data in a Payload,
 * serialises it to JSON, encodes it with LockBoxFactoryV3 and posts it to api/process/transaction
 * on the host set by UseHost. The reply is decoded and deserialised back into a Payload. Request
 * dispatches every reply message to its handler, while SyncRequest returns only the first
 * message's data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using talnenia.Common;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Constants;
using talnenia.EntitlementDefinitions.Entitlements;
using Newtonsoft.Json;

namespace talnenia.Controller.EntitlementLib
{
    public class EntitlementClient
    {
        /// <summary>
        /// Keyed by message key and created in CreateInstance, so it exists only once Instance has
        /// been read.
        /// </summary>
        private static IDictionary<String, ClientHandlerDelegate> _handlers;
        private static readonly Lazy<EntitlementClient> _instance = new Lazy<EntitlementClient>(CreateInstance);

        public static EntitlementClient Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _instance.Value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static EntitlementClient CreateInstance()
        {
            _handlers = new Dictionary<string, ClientHandlerDelegate>();

            return new EntitlementClient();
        }

        private string _host = string.Empty;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UseHost(String host)
        {
            _host = host;
        }

        /// <summary>The address of path on the service: port 19000 unless the host names its own.</summary>
        public string ServerUrl(string path)
        {
            return string.Format(_host.Contains(":") ? "http://{0}/{1}" : "http://{0}:19000/{1}", _host, path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntitlementClient RegisterHandler(String key, Action<object> action)
        {
            ClientHandlerDelegate handler;

            // The first handler registered for a key wins; later calls with the same key are
            // ignored. Returning this allows chained registration.
            if (!_handlers.TryGetValue(key, out handler))
            {
                _handlers.Add(key, action.Invoke);
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IPayload PayloadRequest(String key, object data)
        {
            IPayload responsePayload = new Payload();

            // The work runs on a separate thread, but Join blocks the caller until it finishes, so
            // the call stays synchronous. A null result from ProcessPayloadRequest replaces the
            // empty Payload.
            var requestThread = new Thread(() => { responsePayload = ProcessPayloadRequest(key, data); });
            requestThread.Start();
            requestThread.Join();

            return responsePayload;
        }

        public static void WriteLog(string message)
    {
        // Any I/O failure is swallowed so that logging never interrupts a request.
        try
        {
            System.IO.File.AppendAllText(@"C:\talnenia\" + TalneniaFolderPaths.CompanyNameFolder + @"\EntitlementClient\EntitlementLogSVC.txt",
                    @" => " + message +
                        Environment.NewLine);
        }
        catch
        { }
    }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private IPayload ProcessPayloadRequest(String key, object data)
        {
            var payload = new Payload();
            IPayload responsePayload = null;

            var message = new Message() { Key = key, Data = data };

            ((IPayload)payload).Messages.Add(message);


            var lockBoxApiUrl = ServerUrl("api/process/transaction");
            var rawData = LockBoxFactoryV3.EncodeString(JsonConvert.SerializeObject(payload));

            try
            {
                var response =  Utils.PostToURL(lockBoxApiUrl, rawData, "application/octet-stream");

                // A null or empty reply leaves responsePayload null, and exceptions during post,
                // decode or deserialise also end in null after logging; ProcessResponse treats
                // null as a communication failure.
                if (!string.IsNullOrEmpty(response))
                {
                    //decrypt and read response.
                    var responseMessageText = LockBoxFactoryV3.DecodeString(response);
                    // An empty result from the V3 decode triggers a second attempt with the V2
                    // decryption of the same response text.
                    if (responseMessageText == "")
                        responseMessageText = LockBoxFactoryV2.DecryptStringToString(response);

                    //transform into json Payload
                    responsePayload = JsonConvert.DeserializeObject<Payload>(responseMessageText);
                }
            }
            catch (Exception ex)
            {
                WriteLog("Get talnenia Payload => Error Post: " + ex.ToString());
            }

            return responsePayload;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(String key, object data)
        {
            var responsePayload = PayloadRequest(key, data);
            ProcessResponse(responsePayload);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessResponse(IPayload responsePayload)
        {
            ClientHandlerDelegate handler;

            if (responsePayload != null)
            {
                foreach (Message message in responsePayload.Messages)
                {
                    // Messages whose key has no registered handler are skipped.
                    if (_handlers.TryGetValue(message.Key, out handler))
                    {
                        handler(message.Data);
                    }
                }
            }
            else
            {
                // With no payload, a synthetic error message is dispatched, but only when an
                // ERROR_RESPONSE_KEY handler exists.
                if (_handlers.TryGetValue(MessageKey.ERROR_RESPONSE_KEY, out handler))
                {
                    responsePayload = new Payload();
                    var errorMessage = new ErrorResponseMessage("Unable to communicate with the server.");
                    responsePayload.Messages.Add(errorMessage);

                    foreach (Message message in responsePayload.Messages)
                    {
                        if (_handlers.TryGetValue(message.Key, out handler))
                        {
                            handler(message.Data);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object SyncRequest(String key, object data)
        {
            var responsePayload = PayloadRequest(key, data);
            object response = null;
            if (responsePayload != null)
            {
                // Only the first message's data is returned; a null payload yields null.
                response = responsePayload.Messages[0].Data;
            }
            return response;
        }
    }
}
