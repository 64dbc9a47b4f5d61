// Stand-in for the Unity engine's WWW: real HTTP through HttpClient, run in the background; the host
// loop and coroutines poll isDone. responseHeaders carries "STATUS" (the HTTP status line) and the
// reply's headers in upper case; error is null on 2xx, else the status code and reason. Only
// loopback hosts are reached: any other fails at once, as on a device with the network closed.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static int s_Pending;
		volatile bool m_Done;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string>();
			Interlocked.Increment(ref s_Pending);
			Task.Run(() => Send(postData, headers));
		}

		internal static bool AnyPending { get { return s_Pending > 0; } }

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (!new Uri(url).IsLoopback)
				{
					throw new HttpRequestException("no network on this device beyond loopback");
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				HttpResponseMessage response = await s_Client.SendAsync(request);
				bytes = await response.Content.ReadAsByteArrayAsync();
				foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
				{
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
				int code = (int)response.StatusCode;
				responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
				error = code >= 200 && code < 300 ? null : code + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				m_Done = true;
				Interlocked.Decrement(ref s_Pending);
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			if (error == null)
			{
				texture.name = url;
			}
		}
	}
}
