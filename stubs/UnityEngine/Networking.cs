// Stand-in for the game engine's web module: a real HTTP GET with the framework's HTTP client.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text;
	}

	public class UnityWebRequest
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly string url;
		public bool isError;
		public string error;
		public DownloadHandler downloadHandler = new DownloadHandler();

		UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

		// The request is done once Send returns; yielding it waits one frame.
		public AsyncOperation Send()
		{
			try
			{
				downloadHandler.text = client.GetStringAsync(url).GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				isError = true;
				error = e.Message;
			}
			return new AsyncOperation();
		}
	}
}
