// Stand-in plumbing for the engine's web transport: the one HttpClient WWW, UnityWebRequest and URLClient share.
using System.Net.Http;
using System.Threading;

namespace Stubs
{
	internal static class Http
	{
		// No proxy, no cookies; callers time out on their own.
		internal static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, UseCookies = false }) {
			Timeout = Timeout.InfiniteTimeSpan
		};
	}
}
