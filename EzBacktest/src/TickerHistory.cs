/*
 * Loads and walks one ticker's daily quote history, stored newest first, so index 0 is the latest
 * record and higher indices are older. Download fetches through HistoryCache with retries,
 * optionally on a background thread that Join waits on. The cursor portfolioWorkI persists between
 * calls: SeekDate moves it, and AtLine, the close getters, the trading-day neighbours and the
 * default SMA lookup all read at it. CalcSMA fills a per-period cache that GetSmaAtLine reads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using YahooFinanceGate;
using System.Linq;

namespace EzBacktest
{
    /// <summary>
    /// One weekly sample: the trading record's date and its percent change from the previous
    /// sample.
    /// </summary>
    internal class WeeklyReturnLine
    {
        public DateTime TheDate;
        public double Percent;
    }
    /// <summary>
    /// Contains history of a certain ticker
    /// </summary>
    internal class TickerHistory
    {
        public string Ticker;
        public string CompanyName;
        public DayQuote[] History;
        public DateTime fromDate;
        public DateTime toDate;
        public decimal allocation;

        /// <summary>
        /// Set by BeginDownload; stays null otherwise, which Join treats as finished.
        /// </summary>
        Thread th;

        /// <summary>
        /// -1 means no seek yet; AtLine and GetSmaAtLine(period) index History with it, so they
        /// throw until SeekDate has run.
        /// </summary>
        public int portfolioWorkI = -1;
        /// <summary>
        /// Arrays keyed by period, aligned index for index with History.
        /// </summary>
        private Dictionary<int, decimal[]> sma = new Dictionary<int, decimal[]>();

        private static Random rnd = new Random();

        /// <summary>
        /// Moves the cursor from where it last stopped to the latest record on or before the date,
        /// so moving dates in sequence stay cheap. For records Jan 5, Jan 4 and Jan 3, a query for
        /// Jan 6 stops at Jan 5. A query for Jan 2 runs past the end and is clamped to Jan 3, a
        /// date after the one requested. The ref date is not altered.
        /// </summary>
        public DayQuote SeekDate(ref DateTime theDate)
        {
            {
                // Start at the end of the history
                if (portfolioWorkI < 0)
                    portfolioWorkI = History.Length - 1;

                // Find the first record less than or eq to given date
                while (portfolioWorkI > 0 && theDate > History[portfolioWorkI].TheDate) portfolioWorkI--;
                while (portfolioWorkI < History.Length && theDate < History[portfolioWorkI].TheDate) portfolioWorkI++;

                if (portfolioWorkI < 0) portfolioWorkI = 0;

                // Last trading day may be in the middle of the month
                if (portfolioWorkI >= History.Length) portfolioWorkI = History.Length - 1;
            }

            // A failure in this final lookup returns null instead of throwing.
            try
            {
                return History[portfolioWorkI];
            }
            catch { }

            return null;
        }

        public DayQuote AtLine
        {
            get
            {
                return History[portfolioWorkI];
            }
        }

        public decimal GetAdjClose(ref DateTime theDate)
        {
            SeekDate(ref theDate);
            return History[portfolioWorkI].AdjClose;
        }

        public decimal GetAdjCloseChng(ref DateTime theDate)
        {
            SeekDate(ref theDate);
            // The oldest record has no earlier close, so it reports no change.
            if (portfolioWorkI == History.Length - 1)
                return 1M;

            decimal close = History[portfolioWorkI].AdjClose;
            decimal prevClose = History[portfolioWorkI + 1].AdjClose;
            // Ratio to the next older close, e.g. 102 over 100 gives 1.02.
            return close / prevClose;
        }

        public DateTime? NextTradingDay()
        {
            if (portfolioWorkI == 0) return null;
            // At index 1 with a duplicate newest date, the only newer record is the same day, so
            // null is returned.
            if (portfolioWorkI == 1 && History[0].TheDate == History[1].TheDate) return null;
            return History[portfolioWorkI - 1].TheDate;
        }

        public DateTime? PreviousTradingDay()
        {
            // The oldest record has no earlier trading day.
            if (portfolioWorkI >= History.Length - 1)
                return null;

            return History[portfolioWorkI + 1].TheDate;
        }

        public TickerHistory() { }
        public TickerHistory(PortfolioFileLine l, DateTime fromDate, DateTime toDate)
        {
            this.Ticker = l.Ticker;
            this.fromDate = fromDate;
            this.toDate = toDate;
            allocation = l.PercentAllocation;
            CompanyName = l.CompanyName;
        }

        public TickerHistory(String Ticker, DateTime fromDate, DateTime toDate)
        {
            this.Ticker = Ticker;
            this.fromDate = fromDate;
            this.toDate = toDate;
        }

        public void Download()
        {
            // Up to five attempts; exceptions are swallowed, so History stays null if every
            // attempt fails.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    History = HistoryCache.Query(Ticker, fromDate, toDate);
                    if (History != null)
                        break;
                }
                catch { }
            }
        }

        public void BeginDownload()
        {
            th = new Thread(Download);
            th.Start();
        }

        /// <summary>
        /// True when the download finished within milis or was never started on a thread; History
        /// should not be read until this returns true.
        /// </summary>
        public bool Join(int milis)
        {
            if (th == null) return true;
            return th.Join(milis);
        }

        /// <summary>
        /// Return weekly return of this ticker between given dates 
        /// </summary>
        public List<WeeklyReturnLine> GetWeeklyReturns(DateTime fromDate, DateTime toDate)
        {
            List<WeeklyReturnLine> result = new List<WeeklyReturnLine>();
            DateTime theDate = fromDate;
            DateTime prevDate = fromDate;
            double prevDay = -1;
            // Samples every 7 calendar days from fromDate, each landing on the record on or before
            // it; the first sample only seeds prevDay, e.g. closes 100 then 103 give one 3 percent
            // line. The shared cursor is moved.
            while (theDate < toDate)
            {
                prevDate = theDate;
                SeekDate(ref theDate);
                double adjClose = Convert.ToDouble(AtLine.AdjClose);
                if (prevDay > 0)
                {
                    result.Add(new WeeklyReturnLine { TheDate = AtLine.TheDate, Percent = ((adjClose / prevDay) - 1) * 100 });
                }
                prevDay = adjClose;
                // Steps from the requested date rather than from the trading record's date, so
                // weekends and holidays do not shift later samples.
                theDate = prevDate.AddDays(7);
            }
            return result;
        }

        /// <summary>
        /// Computed once per period and cached; the walk runs from oldest to newest.
        /// </summary>
        public void CalcSMA(int period)
        {
            if (sma.ContainsKey(period))
                return;

            decimal[] ary = new decimal[History.Length];
            decimal sum = new decimal();

            for (int i = 0; i < History.Length; i++)
            {
                int atIndex = History.Length - i - 1;
                sum += History[atIndex].AdjClose;
                // Once the window is full, the close that falls out of it is subtracted; for
                // period 3 and closes 10, 11, 12, 13 the values are 10, 10.5, 11, 12.
                if (i >= period)
                {
                    sum -= History[atIndex + period].AdjClose;
                    ary[atIndex] = (sum / period);
                }
                else
                {
                    // The oldest period - 1 records average over the shorter window available.
                    ary[atIndex] = i == 0 ? sum : (sum / (i + 1));
                }

            }

            sma.Add(period, ary);
        }

        public decimal GetSmaAtLine(int period)
        {
            return GetSmaAtLine(period, portfolioWorkI);
        }

        public decimal GetSmaAtLine(int period, int atIndex)
        {
            // CalcSMA must have run for this period first.
            if (!sma.ContainsKey(period))
                throw new InvalidOperationException();

            return sma[period][atIndex];
        }
    }
}
