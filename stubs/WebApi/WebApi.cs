// Stands in for the game's web API behind MGAS: answers GET /GetUserGradeInfo/<playercode> through a CdnServer's Route hook.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Stubs
{
	/// <summary>
	/// The players' VIP grade progress and the grade names and FAQ the API hands out. The answer
	/// is a quoted JSON string, with its inner quotes and backslashes escaped; an unknown player gets 404.
	/// </summary>
	public class WebApi
	{
		/// <summary>Per player code: the progress in the current grade, 0 to 100.</summary>
		public readonly Dictionary<ulong, int> GradeStatus = new Dictionary<ulong, int>();
		public string[] GradeNames = { "White", "Yellow", "Green", "Pink", "Blue", "Red", "Black" };
		public string Faq = "How do I level up my VIP grade?|Buy any item in the shop.";

		readonly Func<HttpListenerContext, bool> next;

		/// <summary>Answers the API routes of cdn, and passes every other request to the Route it had.</summary>
		public WebApi(CdnServer cdn)
		{
			next = cdn.Route;
			cdn.Route = Route;
		}

		bool Route(HttpListenerContext ctx)
		{
			string[] path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
			if (path[0] != "GetUserGradeInfo")
				return next != null && next(ctx);

			int status;
			ulong code;
			lock (GradeStatus)
				if (path.Length != 2 || !ulong.TryParse(path[1], out code) || !GradeStatus.TryGetValue(code, out status))
				{
					ctx.Response.StatusCode = 404;
					return true;
				}

			// The grade list travels as a JSON string holding the list.
			var list = new StringBuilder("[");
			for (int i = 0; i < GradeNames.Length; i++)
				list.Append(i > 0 ? "," : "").Append("{\"typeName\":").Append(Quote(GradeNames[i])).Append('}');
			list.Append(']');
			string json = "{\"userGradeStatus\":" + status + ",\"userGradeList\":" + Quote(list.ToString()) + ",\"faq\":" + Quote(Faq) + "}";
			byte[] body = Encoding.UTF8.GetBytes(Quote(json));
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			return true;
		}

		/// <summary>s as a JSON string.</summary>
		static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
	}
}
