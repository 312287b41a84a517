/*
 * Runs each public gate call for the tickers on the command line, or for three defaults when none
 * are given, and prints what comes back. For each ticker it calls TryStock and GetDelayedPrice,
 * downloads about eight years of history, and prints the first day, a few dividends and every
 * split. It then asks GetQuote and GetQuoteGoogle for chosen fields. Last, it repeats the batch
 * calls for the accepted tickers only. Status output goes to StatusUpdaters.ConsoleOut, which is
 * set before any call.
 */
using System;
using System.Linq;
using YahooFinanceGate;

namespace YahooFinanceGate.Example
{
    /// <summary>
    /// Calls the library's public jobs for the tickers on the command line and prints what comes
    /// back. Requests go through the http_proxy environment variable.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            StatusUpdaters.Current = StatusUpdaters.ConsoleOut;
            var tickers = args.Length > 0 ? args : new[] { "VTI", "QQQ", "NOSUCH" };

            foreach (var ticker in tickers)
            {
                Console.WriteLine("== " + ticker);
                Console.WriteLine("TryStock: " + QuotesGate.TryStock(ticker));
                Console.WriteLine("GetDelayedPrice: " + QuotesGate.GetDelayedPrice(ticker));

                // A null result means no history came back. Otherwise the first entry is printed
                // as the newest day.
                var history = HistoricQuotes.Download(ticker, DateTime.Today.AddYears(-8), DateTime.Today, true);
                if (history == null)
                    Console.WriteLine("HistoricQuotes.Download: no history");
                else
                {
                    Console.WriteLine("HistoricQuotes.Download: " + history.Length + " days, newest " + history.First().TheDate.ToShortDateString() + " close " + history.First().closeValue);
                    // Only days with a positive dividend are listed, at most four of them. Every
                    // day with a positive split ratio is printed, with two decimals.
                    foreach (var day in history.Where(d => d.dividend > 0).Take(4))
                        Console.WriteLine("  " + day.TheDate.ToShortDateString() + " dividend " + day.dividend);
                    foreach (var day in history.Where(d => d.splitRatio > 0))
                        Console.WriteLine("  " + day.TheDate.ToShortDateString() + " split ratio " + day.splitRatio.ToString("0.00"));
                }

                var quote = QuotesGate.GetQuote(ticker, new[] { QuoteItem.CompanyName, QuoteItem.DivYield, QuoteItem.PercentChange, QuoteItem.RealTimePrice, QuoteItem.IntraDayTinyGraph });
                // A null quote is skipped. An Image value is printed as its width and height
                // rather than through ToString.
                if (quote != null)
                    foreach (var item in quote)
                        Console.WriteLine("  GetQuote " + item.Key + ": " + (item.Value is System.Drawing.Image ? "image " + ((System.Drawing.Image)item.Value).Width + "x" + ((System.Drawing.Image)item.Value).Height : item.Value));

                var google = QuotesGate.GetQuoteGoogle(ticker, new[] { QuoteItem.CompanyName, QuoteItem.Exchange, QuoteItem.DelayedPrice, QuoteItem.PrevClose });
                if (google != null)
                    Console.WriteLine("  GetQuoteGoogle: " + string.Join(", ", google.Select(p => p.Key + "=" + p.Value)));
            }

            // Only tickers for which TryStock returns true go to GetQuotes and GetDelayedPrices.
            var known = tickers.Where(QuotesGate.TryStock).ToArray();
            Console.WriteLine("== GetQuotes " + string.Join(" ", known));
            var quotes = QuotesGate.GetQuotes(known, new[] { QuoteItem.Ticker, QuoteItem.CompanyName, QuoteItem.DelayedPrice, QuoteItem.Change });
            if (quotes != null)
                foreach (var q in quotes.Values)
                    Console.WriteLine("  " + q.Ticker + " " + q.Get(QuoteItem.CompanyName) + " " + q.DelayedPrice + " " + q.Get(QuoteItem.Change));
            // A null result from GetDelayedPrices prints as an empty list.
            Console.WriteLine("GetDelayedPrices: " + string.Join(", ", QuotesGate.GetDelayedPrices(known) ?? new decimal[0]));
            Console.WriteLine("IsFieldSupported(PE): " + QuotesGate.IsFieldSupported(QuoteItem.PE) + ", IsFieldSupported(Sector): " + QuotesGate.IsFieldSupported(QuoteItem.Sector));
        }
    }
}
