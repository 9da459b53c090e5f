/*
 * Sends HTTP requests and returns the response body as a string, with failures coming back as an
 * empty string. PostRequest and PostSOLLATIARequest each run the matching Send method on a new
 * thread and block until it ends. Both Send methods build an HttpWebRequest, write a body through
 * WriteToURL only when data is non-empty, and read the reply through RetrieveFromURL. Both set
 * process-wide ServicePointManager options, so each call overrides the protocol set chosen by the
 * other.
 */
using ProtectionRuntime;
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using talnenia.Common;



namespace talnenia.Controller
{
	public class CommLayer
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string PostRequest(string url, string data, string contentType)
		{
			string result = "";
			try
			{
				// result is captured by the lambda and written on the worker thread, and Join
				// makes that write visible before it is returned. The catch here only sees
				// failures to create or start the thread, since SendRequest catches its own
				// exceptions.
				Thread thread = new Thread(new ThreadStart(() => result = CommLayer.SendRequest(url, data, contentType)));
				thread.Start();
				thread.Join();
			}
			catch (Exception ex)
			{
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9680) + url, ex, LogCategory.Exception, LogPriority.Low, true);
			}
			return result;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string PostSOLLATIARequest(string url, string data, string authorization)
		{
			string result = "";
			try
			{
				// This follows the same pattern as PostRequest: the caller blocks on Join and gets
				// an empty string if the send failed.
				Thread thread = new Thread(new ThreadStart(() => result = CommLayer.SendSOLLATIARequest(url, data, authorization)));
				thread.Start();
				thread.Join();
			}
			catch (Exception ex)
			{
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9680) + url, ex, LogCategory.Exception, LogPriority.Low, true);
			}
			return result;
		}

		/// <summary>
		/// Sends the request with fixed headers plus the given authorization value, placed under a
		/// header whose name comes from EncodedStrings. Any exception is dropped and an empty
		/// string is returned.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string SendSOLLATIARequest(string url, string data, string authorization)
		{
			string result = "";
			HttpWebRequest httpWebRequest = null;
			try
			{
				// Allows only TLS 1.1 and 1.2, while SendRequest also allows TLS 1.0.
				ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12);
				ServicePointManager.Expect100Continue = false;
				// A bare path (the renewal's) is on the licence service.
				httpWebRequest = (HttpWebRequest)WebRequest.Create(Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : EntitlementLib.EntitlementClient.Instance.ServerUrl(url));
				httpWebRequest.Accept = EncodedStrings.Get(9732);
				httpWebRequest.ContentType = EncodedStrings.Get(6616);
				httpWebRequest.UserAgent = EncodedStrings.Get(9812);
				httpWebRequest.PreAuthenticate = true;
				httpWebRequest.Headers.Add(EncodedStrings.Get(9834), authorization);
				// The timeout is 180000 ms, which is three minutes, and at most one redirect is
				// followed.
				httpWebRequest.Timeout = 180000;
				httpWebRequest.KeepAlive = false;
				httpWebRequest.ProtocolVersion = HttpVersion.Version11;
				httpWebRequest.AllowAutoRedirect = true;
				httpWebRequest.MaximumAutomaticRedirections = 1;
				bool flag = false;
				if (!string.IsNullOrEmpty(data))
				{
					httpWebRequest.Method = EncodedStrings.Get(9864);
					flag = CommLayer.WriteToURL(httpWebRequest, data);
				}
				else
				{
					// With no body, Method keeps the HttpWebRequest default and no request stream
					// is opened, so control goes straight to reading the response.
					flag = true;
					httpWebRequest.ContentLength = 0L;
				}
				if (flag)
				{
					result = CommLayer.RetrieveFromURL(httpWebRequest);
				}
			}
			catch
			{
			}
			return result;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string SendRequest(string url, string data, string contentType)
		{
			string result = "";
			HttpWebRequest httpWebRequest = null;
			try
			{
				ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12);
				ServicePointManager.Expect100Continue = false;
				httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
				httpWebRequest.ContentType = contentType;
				httpWebRequest.Timeout = 180000;
				httpWebRequest.KeepAlive = false; httpWebRequest.ProtocolVersion = HttpVersion.Version11;
				httpWebRequest.AllowAutoRedirect = true;
				httpWebRequest.MaximumAutomaticRedirections = 1;
				bool flag = false;
				if (!string.IsNullOrEmpty(data))
				{
					httpWebRequest.Method = EncodedStrings.Get(9864);
					flag = CommLayer.WriteToURL(httpWebRequest, data);
				}
				else
				{
					flag = true;
					httpWebRequest.ContentLength = 0L;
				}
				if (flag)
				{
					result = CommLayer.RetrieveFromURL(httpWebRequest);
				}
			}
			catch (Exception ex)
			{
				// Handles failures while the request is being set up. A failed write returns false
				// instead of throwing, and response errors are caught in RetrieveFromURL. The
				// second log falls back to the raw url when the request was never created.
				CommLayer.ExecuteNetSocketFix();
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9876) + ex.ToString(), LogCategory.Exception, LogPriority.Low);
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9876) + (httpWebRequest != null ? httpWebRequest.RequestUri.AbsoluteUri : url), LogCategory.Exception, LogPriority.Low);
			}
			finally
            {
				if (httpWebRequest != null)
				{
					// Abort runs after both success and failure. On success the body has already
					// been read into result by this point.
					httpWebRequest.Abort();
                }
			}
			return result;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static bool WriteToURL(WebRequest request, string data)
		{
			Stream stream = null;
			try
			{
				byte[] array = null;
				// Encoding.ASCII turns each non-ASCII character into '?', so data is expected to
				// be ASCII. ContentLength is set before GetRequestStream because HttpWebRequest
				// does not accept a change once the stream is open.
				array = Encoding.ASCII.GetBytes(data);
				request.ContentLength = (long)array.Length;
				stream = request.GetRequestStream();
				stream.Write(array, 0, array.Length);
				return true;
			}
			catch (Exception ex)
			{
				// A failure here returns false instead of throwing, so the caller skips reading a
				// response and never reaches its own catch.
				CommLayer.ExecuteNetSocketFix();
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9876) + ex.ToString(), LogCategory.Exception, LogPriority.Low);
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9876) + request.RequestUri.AbsoluteUri, LogCategory.Exception, LogPriority.Low);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			return false;
		}



		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string RetrieveFromURL(WebRequest request)
		{
			WebResponse webResponse = null;
			StreamReader streamReader = null;
			string result = "";
			try
			{
				// GetResponse throws WebException for error status codes, so the bodies of those
				// replies are not read and the result stays empty.
				webResponse = request.GetResponse();
				streamReader = new StreamReader(webResponse.GetResponseStream());
				result = streamReader.ReadToEnd();
			}
			catch (Exception ex)
			{
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9876) + ex.ToString(), LogCategory.Exception, LogPriority.Low);
				Controller.Log(CommonUtil.GetCurrentMethodName() + EncodedStrings.Get(9876) + request.RequestUri.AbsoluteUri, LogCategory.Exception, LogPriority.Low);
			}
			finally
			{
				if (streamReader != null)
				{
					streamReader.Close();
				}
				if (webResponse != null)
				{
					webResponse.Close();
				}
			}
			return result;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ExecuteNetSocketFix()
		{
			// Runs ControllerConstants.NetshExe twice through CommonUtil.ExecuteProcess, first
			// with Socket_Reset and then with Socket_IPReset.
			CommonUtil.ExecuteProcess(ControllerConstants.NetshExe, ControllerConstants.Socket_Reset, true, 5);
			CommonUtil.ExecuteProcess(ControllerConstants.NetshExe, ControllerConstants.Socket_IPReset, true, 5);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CommLayer()
		{
			RuntimeGuard.Initialize();
		}
	 }
}
