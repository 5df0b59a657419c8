// Stand-in for the cross-promotion ad server that csSelriLix talks to. It serves the ads of a text
// file, one a line in adItem's record form: Name&AppKey&IconName&Introduce&Reward.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class AdServer {
	static readonly byte[] blankIcon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

	HttpListener listener = new HttpListener();
	string adsFile;

	public AdServer (string adsFile, int port) {
		this.adsFile = adsFile;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop () {
		listener.Close();
	}

	/// <summary>
	/// Prints each request's page and form fields on one line, and answers it.
	/// </summary>
	void Serve () {
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
			string page = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
			Console.WriteLine("AdServer " + page + string.Concat(form.AllKeys.Select(k => " " + k + "=" + form[k])));

			byte[] body = Answer(page, form, File.ReadAllLines(adsFile).Where(l => l.Trim() != "").ToArray());
			if (body == null) {
				context.Response.StatusCode = 404;
			} else {
				context.Response.OutputStream.Write(body);
			}
			context.Response.Close();
		}
	}

	static string Field (string ad, int index) {
		return ad.Split('&').ElementAtOrDefault(index);
	}

	/// <summary>
	/// The answer to a page, or null for 404.
	/// </summary>
	static byte[] Answer (string page, NameValueCollection form, string[] ads) {
		if (page.StartsWith("Icon/")) {
			return ads.Any(a => Field(a, 2) == page.Substring(5)) ? blankIcon : null;
		}
		string text;
		switch (page) {
		case "Client/GetList.aspx":
		case "Client/GameStart.aspx":
			text = ads.Length == 0 ? "0" : "1|" + string.Join("|", ads);
			break;
		case "Client/Click.aspx":
			text = ads.Any(a => Field(a, 1) == form["DestAppKey"]) ? "1|https://play.google.com/store/apps/details?id=" + form["DestAppKey"] : "0";
			break;
		case "Client/RewardCheck.aspx":
		case "Client/GameFeed.aspx":
		case "Client/RankingFeed.aspx":
			text = "1";
			break;
		default:
			return null;
		}
		return Encoding.UTF8.GetBytes(text);
	}
}
