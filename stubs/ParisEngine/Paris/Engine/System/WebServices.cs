// Engine stand-in: WebServices, plain HTTP requests to a game's web server.
using System;
using System.Net.Http;

namespace Paris.Engine.System
{
	public static class WebServices
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>
		/// The body of the file at baseUrl + file. Blocks until the answer comes, so callers run it
		/// off the game's thread; a failed request throws.
		/// </summary>
		public static string GetRequest(string baseUrl, string file)
		{
			return client.GetStringAsync(baseUrl + file).GetAwaiter().GetResult();
		}
	}
}
