/*
 * The main program's end of the messaging pipe. Other programs on this machine (the smart updater
 * after an install) send one message per connection to the pipe CommonConstants.MessagingNamedPipe
 * through CommonUtil.ResponseToPipeRequest: connect, write the text, close. The server hands each
 * message to its callback until CloseServer.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using talnenia.Common;

namespace SM.SystemMechanic
{
    public class MessagingServer : IDisposable
    {
        private readonly ManualResetEvent closing = new ManualResetEvent(false);

        /// <summary>
        /// Serves on the calling thread until CloseServer: waits for a client, reads its message to
        /// the end and passes it to onMessage. The next instance listens before the connected one is
        /// released, so a client that comes meanwhile is not turned away.
        /// </summary>
        public void StartServer(Action<string> onMessage)
        {
            while (!closing.WaitOne(0))
            {
                NamedPipeServerStream pipe = null;
                try
                {
                    pipe = Listen();
                    while (true)
                    {
                        IAsyncResult connecting = pipe.BeginWaitForConnection(null, null);
                        if (WaitHandle.WaitAny(new[] { connecting.AsyncWaitHandle, closing }) == 1)
                            return;
                        pipe.EndWaitForConnection(connecting);
                        NamedPipeServerStream connected = pipe;
                        pipe = Listen();
                        string message;
                        using (var reader = new StreamReader(connected))
                            message = reader.ReadToEnd();
                        onMessage(message);
                    }
                }
                catch (Exception ex)
                {
                    CommonUtil.Log("MessagingServer", ex);
                    closing.WaitOne(1000);
                }
                finally
                {
                    if (pipe != null)
                        pipe.Dispose();
                }
            }
        }

        private static NamedPipeServerStream Listen()
        {
            return new NamedPipeServerStream(CommonConstants.MessagingNamedPipe, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        public void CloseServer()
        {
            closing.Set();
        }

        /// <summary>The serving thread may still be looking at the event, so it is set, not released.</summary>
        public void Dispose()
        {
            CloseServer();
        }
    }
}
