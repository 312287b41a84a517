// Stand-in for the Yahoo and Google quote servers, which can't be reached here. A small HTTP server
// on 127.0.0.1 that the YahooFinanceGate library reaches unchanged as its HTTP proxy: the request
// line carries the full URL, and the answer is computed from the tickers in QuoteData.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QuoteServer
{
    /// <summary>
    /// Serves HTTP on the loopback address as a proxy would. Start opens the listener and a
    /// background thread that hands each accepted connection to the thread pool, so requests can
    /// run at once and RequestCount is raised with Interlocked. Each connection reads one request
    /// line, skips the headers up to the blank line, and takes the request line's second word as
    /// the full URL. Answer chooses the reply by host and path, all computed from QuoteData series:
    /// newest-first CSV history, one CSV line per ticker with a field per tag, a PNG of the last 60
    /// closes, or Google-style XML. A null body becomes a 404, and a thrown exception is sent as
    /// text with status 200. Server(0) lets the system choose the port, which Port reports only
    /// after Start; Stop makes the pending accept throw, which ends the accept loop.
    /// </summary>
    public class Server
    {
        readonly TcpListener listener;
        public int RequestCount;

        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch { return; }
                    ThreadPool.QueueUserWorkItem(o => serve(client));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            var server = new Server(int.Parse(args[0]));
            server.Start();
            Console.WriteLine("Quote server stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        void serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                Interlocked.Increment(ref RequestCount);

                int status = 200;
                string contentType = "text/plain";
                byte[] body;
                try
                {
                    var uri = new Uri(requestLine.Split(' ')[1]);
                    body = Answer(uri, ref contentType);
                }
                catch (Exception ex)
                {
                    body = Encoding.ASCII.GetBytes(ex.Message);
                }
                if (body == null)
                {
                    status = 404;
                    body = Encoding.ASCII.GetBytes("Not found");
                }
                var head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                var headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        static string query(Uri uri, string name)
        {
            foreach (var part in uri.Query.TrimStart('?').Split('&'))
                if (part.StartsWith(name + "="))
                    return part.Substring(name.Length + 1);
            return null;
        }

        /// <summary>
        /// The body that the asked address gives, or null for a 404.
        /// </summary>
        public static byte[] Answer(Uri uri, ref string contentType)
        {
            var host = uri.Host.ToLowerInvariant();
            var path = uri.AbsolutePath;
            if (host == "ichart.finance.yahoo.com" && path == "/table.csv")
                return history(Uri.UnescapeDataString(query(uri, "s")), uri);
            if (host == "download.finance.yahoo.com" && path == "/d/quotes.csv")
                return quotes(query(uri, "s").Split('+').Select(Uri.UnescapeDataString).ToArray(), query(uri, "f"));
            if (host == "de.ichart.yahoo.com" && path == "/t")
            {
                contentType = "image/png";
                return intraDayGraph(Uri.UnescapeDataString(query(uri, "s")));
            }
            if (host == "www.google.com" && path == "/ig/api")
            {
                contentType = "text/xml";
                return google(Uri.UnescapeDataString(query(uri, "stock")));
            }
            return null;
        }

        static string num(decimal value)
        {
            return value.ToString("0.00####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// CSV rows of the trading days between the asked dates, newest first; a and d are months
        /// from 0.
        /// </summary>
        static byte[] history(string ticker, Uri uri)
        {
            var days = QuoteData.Series(ticker);
            if (days == null)
                return null;
            Func<string, int> q = name => int.Parse(query(uri, name));
            var from = new DateTime(q("c"), q("a") + 1, q("b"));
            var to = new DateTime(q("f"), q("d") + 1, q("e"));
            var rows = days.Where(d => d.Date >= from && d.Date <= to).Reverse().ToList();
            if (rows.Count == 0)
                return null;
            var sb = new StringBuilder("Date,Open,High,Low,Close,Volume,Adj Close\n");
            foreach (var d in rows)
                sb.Append(d.Date.ToString("yyyy-MM-dd") + "," + num(d.Open) + "," + num(d.High) + "," + num(d.Low) + "," + num(d.Close) + "," + d.Volume + "," + num(Math.Round(d.AdjClose, 6)) + "\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// One line for each ticker, a field for each tag in the order asked.
        /// </summary>
        static byte[] quotes(string[] tickers, string tags)
        {
            var sb = new StringBuilder();
            foreach (var ticker in tickers)
            {
                var row = QuoteData.Find(ticker);
                var days = QuoteData.Series(ticker);
                var fields = Regex.Matches(tags, "[a-z][0-9]?").Cast<Match>().Select(m => field(m.Value, ticker.ToUpperInvariant(), row, days));
                sb.Append(string.Join(",", fields) + "\r\n");
            }
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        static string field(string tag, string ticker, TickerRow row, PriceDay[] days)
        {
            if (tag == "s")
                return "\"" + ticker + "\"";
            if (tag == "n")
                return "\"" + (row == null ? ticker : row.Name) + "\"";
            if (days == null)
                return "N/A";
            var last = days[days.Length - 1];
            var prev = days[days.Length - 2];
            var year = days.Where(d => d.Date > last.Date.AddYears(-1)).ToList();
            var change = last.Close - prev.Close;
            var percent = change * 100 / prev.Close;
            switch (tag)
            {
                case "l1": return num(last.Close);
                case "k1": return "\"N/A - <b>" + num(last.Close) + "</b>\"";
                case "p": return num(prev.Close);
                case "c1": return (change >= 0 ? "+" : "") + num(change);
                case "c": return "\"" + (change >= 0 ? "+" : "") + num(change) + " - " + (percent >= 0 ? "+" : "") + percent.ToString("0.00", CultureInfo.InvariantCulture) + "%\"";
                case "h": return num(last.High);
                case "g": return num(last.Low);
                case "k": return num(year.Max(d => d.High));
                case "j": return num(year.Min(d => d.Low));
                case "v": return last.Volume.ToString();
                case "a2": return QuoteData.AverageVolume(days).ToString();
                case "d": return num(QuoteData.TrailingDividend(days));
                case "y": return (QuoteData.TrailingDividend(days) * 100 / last.Close).ToString("0.00", CultureInfo.InvariantCulture);
                case "m3": return num(QuoteData.MovingAverage(days, 50));
                case "m4": return num(QuoteData.MovingAverage(days, 200));
                default: return "N/A";
            }
        }

        /// <summary>
        /// A small PNG of the ticker's recent closes.
        /// </summary>
        static byte[] intraDayGraph(string ticker)
        {
            var days = QuoteData.Series(ticker);
            if (days == null)
                return null;
            var closes = days.Skip(days.Length - 60).Select(d => (float)d.Close).ToArray();
            float min = closes.Min(), max = Math.Max(closes.Max(), min + 0.01f);
            using (var bmp = new Bitmap(192, 96))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    var points = closes.Select((c, i) => new PointF(i * 191f / (closes.Length - 1), 95 - (c - min) * 95 / (max - min))).ToArray();
                    g.DrawLines(Pens.Blue, points);
                }
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        static byte[] google(string ticker)
        {
            var row = QuoteData.Find(ticker);
            var days = QuoteData.Series(ticker);
            Func<Func<PriceDay, PriceDay, string>, string> value = f => days == null ? "" : f(days[days.Length - 1], days[days.Length - 2]);
            var elements = new[]
            {
                "symbol", ticker.ToUpperInvariant(),
                "company", row == null ? "" : row.Name,
                "exchange", row == null ? "" : row.Exchange,
                "exchange_timezone", row == null ? "" : "ET",
                "last", value((l, p) => num(l.Close)),
                "high", value((l, p) => num(l.High)),
                "low", value((l, p) => num(l.Low)),
                "volume", value((l, p) => l.Volume.ToString()),
                "avg_volume", value((l, p) => QuoteData.AverageVolume(days).ToString()),
                "market_cap", "",
                "open", value((l, p) => num(l.Open)),
                "y_close", value((l, p) => num(p.Close)),
                "change", value((l, p) => num(l.Close - p.Close)),
                "perc_change", value((l, p) => ((l.Close - p.Close) * 100 / p.Close).ToString("0.00", CultureInfo.InvariantCulture)),
                "isld_last", value((l, p) => num(l.Close)),
            };
            var sb = new StringBuilder("<?xml version=\"1.0\"?><xml_api_reply version=\"1\"><finance module_id=\"0\" tab_id=\"0\">");
            for (int i = 0; i < elements.Length; i += 2)
                sb.Append("<" + elements[i] + " data=\"" + System.Security.SecurityElement.Escape(elements[i + 1]) + "\"/>");
            sb.Append("</finance></xml_api_reply>");
            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }
}
