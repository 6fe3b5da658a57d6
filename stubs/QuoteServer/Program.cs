using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace finance.QuoteServer
{
	/// <summary>
	/// Stand-in for the outside quote service that Downloader calls, which cannot be reached here.
	/// Answers GET /d/quotes.txt?s=SYMBOL&amp;f=... on 127.0.0.1 with the symbol's line of a prices file,
	/// or with the symbol alone when the file does not list it.
	/// Usage: QuoteServer.exe [PRICES_FILE] [PORT]   (defaults: prices.txt beside the program, 8111)
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prices.txt");
			string port = args.Length > 1 ? args[1] : "8111";
			Dictionary<string, string> quotes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim() == "" || line.StartsWith("#"))
					continue;
				quotes[line.Split(',')[0].Trim('"')] = line.Trim();
			}
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("QuoteServer listening on 127.0.0.1:" + port + " with " + quotes.Count + " quotes from " + file);
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				// Downloader sends the symbol unescaped (s=USDEUR=X), so the query is split by hand.
				string reply = "";
				string query = ctx.Request.Url.Query.TrimStart('?');
				foreach (string pair in query.Split('&'))
				{
					if (!pair.StartsWith("s="))
						continue;
					string symbol = pair.Substring(2);
					string line;
					reply = quotes.TryGetValue(symbol, out line) ? line : "\"" + symbol + "\"";
				}
				byte[] body = Encoding.ASCII.GetBytes(reply + "\r\n");
				ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/d/quotes.txt" ? 200 : 404;
				ctx.Response.ContentType = "text/plain";
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		}
	}
}
