// Stand-in data for the quote servers that the YahooFinanceGate library calls: a small table of
// tickers whose daily prices are computed deterministically from their row, with quarterly
// dividends and, for two tickers, a split and a reverse split.
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuoteServer
{
    public class TickerRow
    {
        public string Ticker, Name, Exchange;
        public double StartPrice, YearlyDrift, YearlyVolatility;
        /// <summary>Yearly dividend in percent of the price, paid quarterly.</summary>
        public double DividendYield;
        public DateTime SplitDate;
        /// <summary>New shares for each old one: 2 for a split, 0.5 for a reverse split.</summary>
        public decimal SplitRatio;
    }

    public class PriceDay
    {
        public DateTime Date;
        public decimal Open, High, Low, Close, AdjClose, Dividend;
        public long Volume;
        public decimal Split;
    }

    public static class QuoteData
    {
        public static readonly DateTime FirstDay = new DateTime(2000, 1, 3);

        public static readonly TickerRow[] Tickers =
        {
            new TickerRow { Ticker = "^GSPC", Name = "S&P 500", Exchange = "INDEXSP", StartPrice = 1450, YearlyDrift = 0.06, YearlyVolatility = 0.18 },
            new TickerRow { Ticker = "SHV", Name = "iShares Short Treasury Bond", Exchange = "NYSEARCA", StartPrice = 110, YearlyDrift = 0.0, YearlyVolatility = 0.005, DividendYield = 1.5 },
            new TickerRow { Ticker = "IEF", Name = "iShares 7-10 Year Treasury Bond", Exchange = "NYSEARCA", StartPrice = 80, YearlyDrift = 0.01, YearlyVolatility = 0.07, DividendYield = 2.5 },
            new TickerRow { Ticker = "VTI", Name = "Vanguard Total Stock Market", Exchange = "NYSEARCA", StartPrice = 140, YearlyDrift = 0.07, YearlyVolatility = 0.19, DividendYield = 1.8 },
            new TickerRow { Ticker = "VXUS", Name = "Vanguard Total International Stock", Exchange = "NASDAQ", StartPrice = 50, YearlyDrift = 0.04, YearlyVolatility = 0.2, DividendYield = 3.0 },
            new TickerRow { Ticker = "BND", Name = "Vanguard Total Bond Market", Exchange = "NASDAQ", StartPrice = 75, YearlyDrift = 0.005, YearlyVolatility = 0.05, DividendYield = 3.2 },
            new TickerRow { Ticker = "VNQ", Name = "Vanguard Real Estate", Exchange = "NYSEARCA", StartPrice = 45, YearlyDrift = 0.05, YearlyVolatility = 0.25, DividendYield = 4.0, SplitDate = new DateTime(2016, 3, 14), SplitRatio = 0.5m },
            new TickerRow { Ticker = "GLD", Name = "SPDR Gold Shares", Exchange = "NYSEARCA", StartPrice = 45, YearlyDrift = 0.06, YearlyVolatility = 0.16 },
            new TickerRow { Ticker = "QQQ", Name = "Invesco QQQ Trust, Series 1", Exchange = "NASDAQ", StartPrice = 90, YearlyDrift = 0.09, YearlyVolatility = 0.26, DividendYield = 0.6, SplitDate = new DateTime(2019, 6, 17), SplitRatio = 2 },
        };

        static readonly Dictionary<string, PriceDay[]> series = new Dictionary<string, PriceDay[]>(StringComparer.InvariantCultureIgnoreCase);

        public static TickerRow Find(string ticker)
        {
            return Tickers.FirstOrDefault(t => string.Equals(t.Ticker, ticker, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The ticker's trading days from FirstDay up to today, oldest first; null for a ticker not
        /// in the table.
        /// </summary>
        public static PriceDay[] Series(string ticker)
        {
            var row = Find(ticker);
            if (row == null)
                return null;
            lock (series)
            {
                if (!series.ContainsKey(row.Ticker))
                    series[row.Ticker] = compute(row);
                return series[row.Ticker];
            }
        }

        static PriceDay[] compute(TickerRow row)
        {
            // A fixed seed from the ticker's letters, so every run gives the same prices.
            ulong state = 1469598103934665603UL;
            foreach (char c in row.Ticker)
                state = (state ^ c) * 1099511628211UL;
            Func<double> uniform = () =>
            {
                state ^= state << 13; state ^= state >> 7; state ^= state << 17;
                return (state >> 11) / (double)(1UL << 53);
            };

            var days = new List<PriceDay>();
            double price = row.StartPrice;
            for (var date = FirstDay; date <= DateTime.Today; date = date.AddDays(1))
            {
                if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                    continue;
                // Roughly normal noise: the sum of twelve uniforms less six.
                double noise = Enumerable.Range(0, 12).Sum(i => uniform()) - 6;
                double open = price;
                price *= 1 + row.YearlyDrift / 252 + row.YearlyVolatility / Math.Sqrt(252) * noise;
                var day = new PriceDay { Date = date, Volume = 1000000 + (long)(uniform() * 500000) };
                var previous = days.LastOrDefault();
                // Dividends on the first trading day of March, June, September and December.
                if (row.DividendYield > 0 && previous != null && date.Month % 3 == 0 && previous.Date.Month != date.Month)
                {
                    day.Dividend = Math.Round((decimal)(price * row.DividendYield / 400), 2);
                    price -= (double)day.Dividend;
                }
                if (row.SplitRatio > 0 && previous != null && previous.Date < row.SplitDate && date >= row.SplitDate)
                {
                    day.Split = row.SplitRatio;
                    price /= (double)row.SplitRatio;
                    open /= (double)row.SplitRatio;
                }
                day.Close = Math.Max(0.01m, Math.Round((decimal)price, 2));
                price = (double)day.Close;
                day.Open = Math.Round((decimal)open, 2);
                day.High = Math.Round(Math.Max(day.Open, day.Close) * 1.004m, 2);
                day.Low = Math.Round(Math.Min(day.Open, day.Close) * 0.996m, 2);
                days.Add(day);
            }

            // Adj Close is adjusted backward from the newest day for every later dividend and split.
            decimal factor = 1;
            for (int i = days.Count - 1; i >= 0; i--)
            {
                days[i].AdjClose = days[i].Close * factor;
                if (i > 0 && days[i].Dividend > 0)
                    factor *= 1 - days[i].Dividend / days[i - 1].Close;
                if (days[i].Split > 0)
                    factor /= days[i].Split;
            }
            return days.ToArray();
        }

        /// <summary>Dividends paid over the year up to the last day.</summary>
        public static decimal TrailingDividend(PriceDay[] days)
        {
            var last = days.Last().Date;
            return days.Where(d => d.Date > last.AddYears(-1)).Sum(d => d.Dividend);
        }

        /// <summary>The average volume of the last three months' trading days.</summary>
        public static long AverageVolume(PriceDay[] days)
        {
            return (long)days.Skip(Math.Max(0, days.Length - 63)).Average(d => d.Volume);
        }

        public static decimal MovingAverage(PriceDay[] days, int period)
        {
            return Math.Round(days.Skip(Math.Max(0, days.Length - period)).Average(d => d.Close), 2);
        }
    }
}
