/*
 * Exercises HistoricQuotes, QuotesGate and HistoryCache against TestSupport's quote server,
 * checking date ranges, ordering, dividend and split marks, quote fields and caching. xUnit builds
 * the class anew for every test, so the constructor calls TestSupport.Start before each one.
 */
using System;
using System.Linq;
using EzBacktest;
using Xunit;
using YahooFinanceGate;

namespace EzBacktest.Tests
{
    /// <summary>
    /// The library's jobs through the quote server stand-in.
    /// </summary>
    public class LibraryTests
    {
        public LibraryTests()
        {
            TestSupport.Start();
        }

        [Fact]
        public void HistoryIsWithinTheRangeNewestFirstWithDividendAndSplitFound()
        {
            var from = new DateTime(2019, 1, 2);
            var to = new DateTime(2019, 12, 31);
            var history = HistoricQuotes.Download("QQQ", from, to, true);

            Assert.All(history, d => Assert.InRange(d.TheDate, from, to));
            // Pairs each day with the one after it in the array. Every newer date must be strictly
            // later, so the history is newest first with no repeated day.
            Assert.True(history.Zip(history.Skip(1), (newer, older) => newer.TheDate > older.TheDate).All(b => b));
            var split = history.Single(d => d.splitRatio > 0);
            Assert.Equal(new DateTime(2019, 6, 17), split.TheDate);
            // Ratios are rounded to one decimal before comparing, so a value close to 2 passes.
            Assert.Equal(2m, Math.Round(split.splitRatio, 1));
            var dividends = history.Where(d => d.dividend > 0).Select(d => d.TheDate.Month).ToArray();
            // Quarterly dividends fall in December, September, June and March, listed in that
            // order because the history is newest first.
            Assert.Equal(new[] { 12, 9, 6, 3 }, dividends);

            var unmarked = HistoricQuotes.Download("QQQ", from, to);
            // Without the last argument, days carry no dividend or split marks.
            Assert.All(unmarked, d => Assert.True(d.dividend == 0 && d.splitRatio == 0));

            // A reverse split raises the close, and is found as well.
            var reverse = HistoricQuotes.Download("VNQ", new DateTime(2016, 1, 4), new DateTime(2016, 6, 30), true).Single(d => d.splitRatio > 0);
            Assert.Equal(new DateTime(2016, 3, 14), reverse.TheDate);
            // A reverse split shows as a ratio below 1, here one half.
            Assert.Equal(0.5m, Math.Round(reverse.splitRatio, 1));
        }

        [Fact]
        public void DownloadReturnsNullForAnUnknownTicker()
        {
            // An unknown ticker gives null rather than an empty history.
            Assert.Null(HistoricQuotes.Download("NOSUCH", new DateTime(2019, 1, 2), new DateTime(2019, 12, 31)));
        }

        [Fact]
        public void TryStockKnowsHeldTickersOnly()
        {
            // A lower-case ticker is accepted.
            Assert.True(QuotesGate.TryStock("vti"));
            Assert.False(QuotesGate.TryStock("NOSUCH"));
        }

        [Fact]
        public void GetQuotesReadsEachTickersFieldsInOrder()
        {
            var quotes = QuotesGate.GetQuotes(new[] { "VTI", "QQQ" }, new[] { QuoteItem.Ticker, QuoteItem.CompanyName, QuoteItem.PercentChange, QuoteItem.RealTimePrice, QuoteItem.DelayedPrice, QuoteItem.IntraDayTinyGraph });

            Assert.Equal("Vanguard Total Stock Market", quotes["VTI"][QuoteItem.CompanyName]);
            // A name holding a comma is joined back whole.
            Assert.Equal("Invesco QQQ Trust, Series 1", quotes["QQQ"][QuoteItem.CompanyName]);
            // RealTimePrice reads the same value as DelayedPrice.
            Assert.Equal(quotes["QQQ"].DelayedPrice, quotes["QQQ"][QuoteItem.RealTimePrice]);
            Assert.IsType<decimal>(quotes["VTI"][QuoteItem.PercentChange]);
            // The tiny intraday graph comes back as an Image 192 pixels wide.
            Assert.Equal(192, ((System.Drawing.Image)quotes["VTI"][QuoteItem.IntraDayTinyGraph]).Width);
            // A ticker whose price is not available gets 0, as GetDelayedPrice gives.
            Assert.Equal(new[] { quotes["VTI"].DelayedPrice, quotes["QQQ"].DelayedPrice, 0m }, QuotesGate.GetDelayedPrices(new[] { "vti", "qqq", "NOSUCH" }));
        }

        [Fact]
        public void GoogleQuoteReadsTheFinanceElement()
        {
            // On a machine whose culture writes a decimal comma, as the CSV quotes are read.
            TestSupport.InCulture("de-DE", () =>
            {
                var quote = QuotesGate.GetQuoteGoogle("ief", new[] { QuoteItem.CompanyName, QuoteItem.Exchange, QuoteItem.DelayedPrice, QuoteItem.PrevClose });

                // The ticker is asked in lower case and comes back in upper case.
                Assert.Equal("IEF", quote.Ticker);
                Assert.Equal("iShares 7-10 Year Treasury Bond", quote[QuoteItem.CompanyName]);
                Assert.Equal("NYSEARCA", quote[QuoteItem.Exchange]);
                // The price matches the one GetDelayedPrice reads for the same ticker, under the
                // comma culture too.
                Assert.Equal(QuotesGate.GetDelayedPrice("IEF"), quote.DelayedPrice);
            });
        }

        [Fact]
        public void HistoryCacheAnswersARepeatedQueryWithoutDownloading()
        {
            var from = new DateTime(2015, 3, 2);
            var first = HistoryCache.Query("BND", from, from.AddMonths(2));
            int requests = TestSupport.Server.RequestCount;

            // The repeat query uses lower case and the same range. The same object comes back, and
            // the server's request count has not moved.
            Assert.Same(first, HistoryCache.Query("bnd", from, from.AddMonths(2)));
            Assert.Equal(requests, TestSupport.Server.RequestCount);
        }
    }
}
