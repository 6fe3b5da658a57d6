using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace finance.QuoteServer
{
    /// <summary>
    /// Stand-in for the outside quote service that Downloader calls (the real one cannot be
    /// reached). Serves GET /d/quotes.txt?s=SYMBOLS&amp;f=FIELDS on 127.0.0.1 from a prices file.
    /// Usage: QuoteServer.exe [PRICES_FILE] [PORT]   (defaults: prices.txt beside the program, 8111)
    /// </summary>
    public static class Program
    {
        /// <summary>One line of the prices file. Date is null for a currency pair.</summary>
        public sealed class Quote
        {
            public string Symbol;
            public string Date;
            public decimal Price;
        }

        public static int Main(string[] args)
        {
            string pricesFile = args.Length > 0
                ? Path.GetFullPath(args[0])
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prices.txt");
            int port = 8111;
            if (args.Length > 1 && (!int.TryParse(args[1], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("Usage: QuoteServer.exe [PRICES_FILE] [PORT]");
                return 2;
            }

            Dictionary<string, Quote> quotes;
            try
            {
                quotes = Load(pricesFile);
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException || ex is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("QuoteServer: " + ex.Message);
                return 1;
            }

            string prefix = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            try
            {
                listener.Start();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is System.Net.Sockets.SocketException)
            {
                Console.Error.WriteLine("QuoteServer: cannot listen on " + prefix + ": " + ex.Message);
                return 1;
            }
            Console.WriteLine("QuoteServer listening on " + prefix + " with " + quotes.Count
                + " quotes from " + pricesFile);

            DateTime loaded = File.GetLastWriteTimeUtc(pricesFile);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    // Picks up edits to the prices file; a broken edit keeps the last good list.
                    DateTime stamp = File.GetLastWriteTimeUtc(pricesFile);
                    if (stamp != loaded)
                    {
                        try
                        {
                            quotes = Load(pricesFile);
                            loaded = stamp;
                        }
                        catch (Exception ex) when (ex is IOException || ex is FormatException)
                        {
                            Console.Error.WriteLine("QuoteServer: keeping old prices: " + ex.Message);
                        }
                    }
                    Handle(ctx, quotes);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("QuoteServer: " + ex.Message);
                    try { ctx.Response.Abort(); } catch { }
                }
            }
        }

        static void Handle(HttpListenerContext ctx, Dictionary<string, Quote> quotes)
        {
            HttpListenerRequest req = ctx.Request;
            string raw = req.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            string query = q < 0 ? "" : raw.Substring(q + 1);
            Console.WriteLine(req.HttpMethod + " " + raw);

            if (!string.Equals(path, "/d/quotes.txt", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(path, "/d/quotes.csv", StringComparison.OrdinalIgnoreCase))
            {
                Reply(ctx, 404, "Not found\r\n");
                return;
            }
            if (req.HttpMethod != "GET" && req.HttpMethod != "HEAD")
            {
                Reply(ctx, 405, "Method not allowed\r\n");
                return;
            }

            Dictionary<string, string> param = ParseQuery(query);
            string s, f;
            if (!param.TryGetValue("s", out s) || s.Trim().Length == 0)
            {
                Reply(ctx, 400, "Missing s=\r\n");
                return;
            }
            if (!param.TryGetValue("f", out f) || f.Length == 0)
                f = "sl1";
            List<string> fields;
            try
            {
                fields = ParseFields(f);
            }
            catch (FormatException ex)
            {
                Reply(ctx, 400, ex.Message + "\r\n");
                return;
            }

            var body = new StringBuilder();
            foreach (string symbol in s.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                body.Append(Answer(symbol, fields, quotes)).Append("\r\n");
            Reply(ctx, 200, body.ToString());
        }

        /// <summary>
        /// One reply line. A known symbol gets the requested fields (s = "symbol", d1 = "date",
        /// l1 = price; the date of a currency pair is N/A). An unknown one gets only "symbol", so
        /// Downloader finds too few comma fields and leaves that row unchanged.
        /// </summary>
        public static string Answer(string symbol, List<string> fields, Dictionary<string, Quote> quotes)
        {
            Quote quote;
            if (!quotes.TryGetValue(symbol, out quote))
                return Quoted(symbol);
            var parts = new List<string>();
            foreach (string field in fields)
            {
                switch (field)
                {
                    case "s": parts.Add(Quoted(symbol)); break;
                    case "d1": parts.Add(quote.Date == null ? "N/A" : Quoted(quote.Date)); break;
                    case "l1": parts.Add(quote.Price.ToString(CultureInfo.InvariantCulture)); break;
                }
            }
            return string.Join(",", parts);
        }

        /// <summary>Splits f=sd1l1 into s, d1, l1. Only these three are served.</summary>
        public static List<string> ParseFields(string f)
        {
            var list = new List<string>();
            int i = 0;
            while (i < f.Length)
            {
                if (f[i] == 's') { list.Add("s"); i += 1; }
                else if (string.CompareOrdinal(f, i, "d1", 0, 2) == 0) { list.Add("d1"); i += 2; }
                else if (string.CompareOrdinal(f, i, "l1", 0, 2) == 0) { list.Add("l1"); i += 2; }
                else throw new FormatException("Unsupported f= field at '" + f.Substring(i) + "' (only s, d1, l1)");
            }
            return list;
        }

        /// <summary>
        /// Splits the raw query at '&amp;' and each pair at its first '=', because Downloader sends
        /// s=USDEUR=X unescaped. '+' is a space, which separates several symbols.
        /// </summary>
        public static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                result[Unescape(name)] = Unescape(value);
            }
            return result;
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        /// <summary>
        /// Reads the prices file: '#' comment lines and blank lines are skipped; otherwise
        /// "SYM","date",price or "PAIR=X",rate. Symbols are matched without regard to case.
        /// </summary>
        public static Dictionary<string, Quote> Load(string file)
        {
            var quotes = new Dictionary<string, Quote>(StringComparer.OrdinalIgnoreCase);
            string[] lines = File.ReadAllLines(file);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                List<string> cells = SplitCsv(line);
                string where = file + ":" + (n + 1) + ": ";
                if (cells.Count != 2 && cells.Count != 3)
                    throw new FormatException(where + "expected \"SYM\",\"date\",price or \"PAIR=X\",rate");
                decimal price;
                if (!decimal.TryParse(cells[cells.Count - 1], NumberStyles.Number, CultureInfo.InvariantCulture, out price))
                    throw new FormatException(where + "bad price '" + cells[cells.Count - 1] + "'");
                if (cells[0].Length == 0)
                    throw new FormatException(where + "empty symbol");
                quotes[cells[0]] = new Quote
                {
                    Symbol = cells[0],
                    Date = cells.Count == 3 ? cells[1] : null,
                    Price = price,
                };
            }
            return quotes;
        }

        /// <summary>Comma-separated cells; a cell may be in double quotes ("" inside is one ").</summary>
        public static List<string> SplitCsv(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (inQuotes)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (c == '"') inQuotes = false;
                    else cell.Append(c);
                }
                else if (c == '"') inQuotes = true;
                else if (c == ',') { cells.Add(cell.ToString().Trim()); cell.Clear(); }
                else cell.Append(c);
            }
            cells.Add(cell.ToString().Trim());
            return cells;
        }

        static string Quoted(string s)
        {
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        static void Reply(HttpListenerContext ctx, int status, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            HttpListenerResponse res = ctx.Response;
            res.StatusCode = status;
            res.ContentType = "text/plain; charset=us-ascii";
            res.ContentLength64 = bytes.Length;
            if (ctx.Request.HttpMethod != "HEAD")
                res.OutputStream.Write(bytes, 0, bytes.Length);
            res.OutputStream.Close();
        }
    }
}
