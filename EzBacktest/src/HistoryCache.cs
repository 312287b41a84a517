using System;
using System.Collections.Generic;
using YahooFinanceGate;

namespace EzBacktest
{
    /// <summary>
    /// Keeps each downloaded history in memory, so that running again does not download again.
    /// Queried from several download threads at once.
    /// </summary>
    static class HistoryCache
    {
        static readonly Dictionary<string, DayQuote[]> cache = new Dictionary<string, DayQuote[]>(StringComparer.InvariantCultureIgnoreCase);

        public static DayQuote[] Query(string ticker, DateTime fromDate, DateTime toDate)
        {
            // Splits and dividends are marked only when dividends are not reinvested.
            bool markSplitsAndDividends = !Options.ReinvestDividends;
            string key = ticker + "|" + fromDate.ToString("yyyyMMdd") + "|" + toDate.ToString("yyyyMMdd") + "|" + markSplitsAndDividends;
            lock (cache)
                if (cache.ContainsKey(key))
                    return cache[key];

            var history = HistoricQuotes.Download(ticker, fromDate, toDate, markSplitsAndDividends);
            if (history != null)
                lock (cache)
                    cache[key] = history;
            return history;
        }
    }
}
