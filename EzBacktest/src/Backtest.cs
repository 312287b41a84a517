/*
 * Runs portfolio backtests inside a WinForms app. DownloadHistory fetches price histories for an
 * allocation plus a comparison index. VerifyDownloadedHistory checks them and may move the start
 * date later. One of the simulations then steps a PortfolioDay forward one trading day at a time,
 * rebalancing, moving to cash, buying, selling or contributing according to its rules. The days
 * are projected into PortfolioDayPoint values for GraphForm, or the weekly returns are shown as an
 * HTML correlation table. All progress goes through a notify closure that also pauses the caller
 * while the UI keeps processing messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EzBacktest;
using YahooFinanceGate;
using System.Text;

namespace EzBacktest
{
    static class Backtest
    {
        /// <summary>
        /// Read from the "results" settings section on every access, so a change in the options
        /// window applies to the next download. DownloadHistory compares allocation tickers to this
        /// value without regard to case.
        /// </summary>
        static public string CompareIndexTicker            // see options window
        {
            get
            {
                return Options.Settings.Get("results", "IndexTicker", "^GSPC");
            }
        }
        /// <summary>
        /// Display name for the comparison index. When nothing is configured it falls back to the
        /// same string as the ticker default.
        /// </summary>
        static public string CompareIndexName            // see options window
        {
            get
            {
                return Options.Settings.Get("results", "IndexName", "^GSPC");
            }
        }

        /// <summary>
        /// Shared by every closure from createNotifyFunc. Each Medium or High message is appended
        /// here, and no method in this class clears it.
        /// </summary>
        static public List<string> PriorityNotifications = new List<string>();

        /// <summary>
        /// The returned handler sends the text to the status target and keeps non-Low messages in
        /// PriorityNotifications. It then passes milis to spendTime, so every notification holds
        /// the calling thread for that many milliseconds while the UI keeps responding.
        /// </summary>
        public static NotifyHandler createNotifyFunc(IStatusTarget s)
        {
            return delegate(string info, int milis, NotifyPriority priority)
            {
                s.StatusText = info;

                if (priority != NotifyPriority.Low)
                    PriorityNotifications.Add(info);

                spendTime(milis);
            };
        }

        /// <summary>
        /// Returns false on a null list, which DownloadHistory returns when a download fails, or
        /// when any entry has no History. With the "Trim to available timeline" flag (default on),
        /// fromDate is pushed later so the run starts only when every ticker has data. With the
        /// flag off, each late ticker only produces a warning. toDate is passed by ref but not
        /// changed here.
        /// </summary>
        public static bool VerifyDownloadedHistory(NotifyHandler notify, ref DateTime fromDate, ref DateTime toDate, List<TickerHistory> tickersDataList)
        {
            if (tickersDataList == null)
                return false;

            foreach (TickerHistory h in tickersDataList.ToArray()) if (h.History == null)
            {
                notify("Failed to download for " + h.Ticker, 2000, NotifyPriority.High);
                return false;
            }

            // find latest beginning
            bool trimAllToAvailableTimeline = Options.Settings["Simulation"].GetFlag("Trim to available timeline", true);
            // Last() is read as the ticker's earliest row, as the messages show. Example: fromDate
            // is the 1st, ticker A starts on the 10th and B on the 20th. Trimming moves fromDate
            // to the 10th, then to the 20th, ending at the latest start.
            foreach (TickerHistory h in tickersDataList.ToArray()) if (h.History.Last().TheDate > fromDate)
                if (trimAllToAvailableTimeline)
                {
                    fromDate = h.History.Last().TheDate;
                    notify("Adjusting start date to " + fromDate + " due to ticker " + h.Ticker, 1300, NotifyPriority.Medium);
                }
                else
                    notify(h.Ticker + " data only starts at " + h.History.Last().TheDate + ", missing data will be simulated as cash", 3500, NotifyPriority.High);

            return true;
        }

        #region correlation matrix
        /// <summary>
        /// Per-ticker working data for the matrix: the weekly returns with their mean and standard
        /// deviation, computed once and reused for every pair.
        /// </summary>
        class CorrelationMatrixHelperLine
        {
            public string Ticker;
            public List<WeeklyReturnLine> WeeklyReturns;
            public double avg, std;
        }
        /// <summary>
        /// Covers a window of months ending at Options.SimulateToDate and returns false if download
        /// or verification fails. DownloadHistory adds the comparison index when the allocation
        /// lacks it, so the index also gets a row and column in the matrix and the weekly table.
        /// </summary>
        public static bool SimulateCorrelationMatrix(int months, IEnumerable<PortfolioFileLine> allocation, IStatusTarget s, string title)
        {
            StatusUpdaters.Current = StatusUpdaters.DebugOut;
            DateTime toDate = Options.SimulateToDate;
            DateTime fromDate = toDate.AddMonths(-months);

            var notify = createNotifyFunc(s);
            List<TickerHistory> history = DownloadHistory(allocation, notify, ref toDate, ref fromDate, false);
            if (!VerifyDownloadedHistory(notify, ref fromDate, ref toDate, history))
                return false;

            List<CorrelationMatrixHelperLine> tick = new List<CorrelationMatrixHelperLine>();
            foreach(var h in history)
            {
                notify("Extracting weekly returns for " + h.Ticker, 10, NotifyPriority.Low);
                // Weekly returns are taken over fromDate as VerifyDownloadedHistory may have moved
                // it, so every ticker covers the same window.
                var ret = h.GetWeeklyReturns(fromDate, toDate);
                double avg, std;
                // StandardDev returns the deviation and hands back the mean through avg, so each
                // ticker's returns are scanned once here rather than once per pair.
                std = CalcHelper.StandardDev(ret.Select((WeeklyReturnLine l) => l.Percent), out avg);

                tick.Add(new CorrelationMatrixHelperLine() { Ticker = h.Ticker, WeeklyReturns = ret, avg = avg, std = std });
            }

            // The diagonal is filled with NaN and rendered as "*" below, so a ticker's correlation
            // with itself is never computed.
            double[,] mat = new double[tick.Count, tick.Count];
            for (int i = 0; i < tick.Count; i++)
                for (int j = 0; j < tick.Count; j++)
                {
                    notify("Calculation correlation between " + tick[i].Ticker + " and " + tick[j].Ticker, 10, NotifyPriority.Low);

                    if (i == j)
                        mat[i, j] = double.NaN;
                    else
                    {
                        double Xavg = tick[i].avg;
                        double Yavg = tick[j].avg;
                        double covarianceSum = 0;
                        // tick[j]'s returns are read at the same positions as tick[i]'s, and the
                        // count comes from tick[i] alone. Every ticker's list must therefore hold
                        // the same weeks in the same order and be at least as long.
                        int retCount = tick[i].WeeklyReturns.Count;
                        for (int k = 0; k < retCount; k++)
                        {
                            double x = tick[i].WeeklyReturns[k].Percent;
                            double y = tick[j].WeeklyReturns[k].Percent;
                            covarianceSum += (x - Xavg) * (y - Yavg);
                        }

                        // The summed co-deviations are divided by both standard deviations and the
                        // week count, giving a correlation-style coefficient. Example: a sum of 6
                        // with both deviations 1 over 10 weeks gives 0.6, printed as "0.6".
                        mat[i, j] = covarianceSum / (tick[i].std * tick[j].std * retCount);                            
                    }
                }

            // The title is placed into the HTML as given, and it also forms the window caption.
            StringBuilder sb = new StringBuilder("<h2>" + title + "</h2>");
            sb.Append("<table border='1' cellpadding='3'><tr><td></td>");
            for (int i = 0; i < tick.Count; i++)
                sb.Append("<th>" + tick[i].Ticker + "</th>");
            sb.Append("</tr>");

            for (int i = 0; i < tick.Count; i++)
            {
                sb.Append("<tr><th>" + tick[i].Ticker + "</th>");
                for (int j = 0; j < tick.Count; j++)
                    if (i == j)
                        sb.Append("<td>*</td>");
                    else
                        sb.Append("<td>" + mat[i, j].ToString("0.0") + "</td>");
                sb.Append("</tr>");
            }
            sb.Append("</table><br><br><br>");

            sb.Append("<h2>Weekly returns</h2>");
            sb.Append("<table border='1' cellpadding='3'><tr><td>Date</td>");
            for (int i = 0; i < tick.Count; i++)
                sb.Append("<td>" + tick[i].Ticker + "</td>");
            sb.Append("</tr>");
            // Row dates come from the first ticker's weeks, and every other column is read at the
            // same index. This relies on the same week-for-week alignment as the matrix.
            for (int i = 0; i < tick[0].WeeklyReturns.Count; i++)
            {
                sb.Append("<tr><td>" + tick[0].WeeklyReturns[i].TheDate.ToShortDateString() + "</td>");
                for (int j = 0; j < tick.Count; j++)
                    sb.Append("<td>%" + tick[j].WeeklyReturns[i].Percent.ToString("0.0") + "</td>");
                sb.Append("</tr>");
            }
            sb.Append("</table>");

            HtmlForm htmlForm = new HtmlForm()
            {
                Html = sb.ToString(),
                Text = "Correlation Matrix: " + title
            };

            htmlForm.Show();
            return true;
        }
        #endregion

        /// <summary>
        /// Supplies the text the graph shows as the reallocation frequency. For an enum value,
        /// ToString gives the member name.
        /// </summary>
        static string ruleToString(RebalanceRule rule)
        {
            return rule.ToString();
        }

        /// <summary>
        /// Turns a month count into a window ending at Options.SimulateToDate and delegates
        /// everything else.
        /// </summary>
        public static bool SimulateAndPresent(RebalanceRule rule, int months, IEnumerable<PortfolioFileLine> allocation, IStatusTarget s, decimal avgYields, string title)
        {
            DateTime toDate = Options.SimulateToDate;
            DateTime fromDate = toDate.AddMonths(-months);
            return SimulateAndPresentDates(rule, fromDate, toDate, allocation, s, avgYields, title);
        }

        /// <summary>
        /// Chains download, verification (which can move fromDate later), simulation and display.
        /// Any failing stage returns false before a form is created.
        /// </summary>
        public static bool SimulateAndPresentDates(RebalanceRule rule, DateTime fromDate, DateTime toDate, IEnumerable<PortfolioFileLine> allocation, IStatusTarget s, decimal avgYields, string title)
        {
            StatusUpdaters.Current = StatusUpdaters.DebugOut;
            var notify = createNotifyFunc(s);

            List<TickerHistory> history = DownloadHistory(allocation, notify, ref toDate, ref fromDate, false);
            if (!VerifyDownloadedHistory(notify, ref fromDate, ref toDate, history))
                return false;

            var pdp = Simulate(rule, fromDate, toDate, history, s, notify);
            if (pdp == null)
                return false;

            GraphForm showGraphs = new GraphForm();
            // Every rule except BiWeekly gets the default note marker on the graph.
            if (rule != RebalanceRule.BiWeekly)
                showGraphs.SetupNoteMarker = GraphForm.DefaultSetupNoteMarker;

            // Simulate returns a deferred Select, so the points are created once here. The notes
            // set below land on these instances, which go to the graph; enumerating pdp again
            // would build fresh points without them.
            PortfolioDayPoint[] points = pdp.ToArray();
            foreach (PortfolioDayPoint pt in points)
                if (pt.ActionTaken)
                    pt.Note = pt.MovedToCash ? "Cash" : "Rebalanced";

            showGraphs.SetAllocation(PortfolioFile.FromAllocationLines(allocation));
            showGraphs.SetPortfolioPts(new PortfolioDataPoints() { ReallocationFreqOption = ruleToString(rule), AvgDivYield = avgYields, Points = points });
            showGraphs.PortfolioTitle = title;
            showGraphs.Show();

            return true;
        }
        /// <summary>
        /// Simulates portfolio rebalancing on historic data
        /// </summary>
        /// <param name="rule">rule on when to rebalance</param>
        /// <param name="fromDate">initial date of simulation</param>
        /// <param name="toDate">end date of simulation</param>
        /// <param name="tickersDataList">history of historic data</param>
        public static IEnumerable<PortfolioDayPoint> Simulate(RebalanceRule rule, DateTime fromDate, DateTime toDate, List<TickerHistory> tickersDataList, IStatusTarget s, NotifyHandler notify)
        {
            // reusable dictionary for calculations
            Dictionary<string, TickerHistory> dataBase = tickersDataList.ToDictionary(l => l.Ticker, StringComparer.InvariantCultureIgnoreCase);
            // The case-insensitive ticker dictionary is built here and passed on. Callers that
            // already hold one can call SimulateReuseDatabase directly.
            return SimulateReuseDatabase(rule, fromDate, toDate, tickersDataList, s, notify, dataBase);
        }
        /// <summary>
        /// Starts a portfolio at the configured start value, invested at target weights on the
        /// aligned first day, and walks each following trading day up to toDate. Each day is tested
        /// against the chosen rule using calendar distance from the last action or the value's
        /// swing since then. The result is a lazy projection with one point per simulated day, and
        /// the final gain and annualized return are reported through notify.
        /// </summary>
        public static IEnumerable<PortfolioDayPoint> SimulateReuseDatabase(RebalanceRule rule, DateTime fromDate, DateTime toDate, List<TickerHistory> tickersDataList, IStatusTarget s, NotifyHandler notify, Dictionary<string, TickerHistory> dataBase)
        {
            // make sure we're all starting from the same day
            foreach (TickerHistory h in tickersDataList)
                h.SeekDate(ref fromDate);

            List<PortfolioDay> history = new List<PortfolioDay>();
            decimal startOfSimulation = new decimal(100000);            // this is the first investment
            // A setting that doesn't parse keeps the default, as a zero start would divide by
            // zero at the end.
            decimal parsedStartValue;
            if (decimal.TryParse(Options.Settings.Get("Backtest", "startValue", startOfSimulation.ToString()), out parsedStartValue)) startOfSimulation = parsedStartValue;
            history.Add(new PortfolioDay(fromDate, startOfSimulation));
            // Day one invests at target weights, so every later rule starts from a balanced
            // portfolio.
            history.Last().Rebalance(dataBase);
            DateTime lastRebalanceDate = history.Last().TheDate;
            // minValue and maxValue hold the lowest and highest V since the last action and are
            // reset whenever one is taken.
            decimal minValue = history.Last().Value;
            decimal maxValue = history.Last().Value;
            // Both thresholds are entered as whole percentages and converted to fractions. The
            // default "5" gives 0.05, so a 5% fall from the high moves to cash and a 5% rise from
            // the low reinvests.
            decimal downX = Convert.ToDecimal(Options.Settings["rebalance rules"].Get("X% down to cash, Y% up invest::X", "5")) * 0.01m;
            decimal upY = Convert.ToDecimal(Options.Settings["rebalance rules"].Get("X% down to cash, Y% up invest::Y", "5")) * 0.01m;

            // nextDay is appended only after the body runs, so the body's actions are recorded on
            // that day before the next day is derived from it. The loop stops when NextDay returns
            // null or passes toDate, and that day is not kept.
            for (var nextDay = history.Last().NextDay(dataBase); nextDay != null && nextDay.TheDate <= toDate; history.Add(nextDay), nextDay = history.Last().NextDay(dataBase))
            {
                decimal V = nextDay.Value;
                // While in cash, V is the value the portfolio would have had if still invested.
                // The swings therefore follow the market rather than a flat cash balance, which is
                // how the cash rules can see a recovery.
                if (nextDay.InCash) V = nextDay.GetValueIfHadntMovedToCash();

                // update a portfolio's maximum and minimum values upon new tick
                if (V < minValue) minValue = V;
                if (V > maxValue) maxValue = V;

                bool doRebalance = false;
                bool doToCash = false;

                // ease-of-programming step: deduce the day-in-month from the TheDate key:
                int dayOfMonth = nextDay.TheDate.Day;

                // update a portfolio's day regression from its min&max:
                decimal minToV = minValue == 0 ? 0 : (V / minValue) - 1;
                // Both are fractions: the rise above the low and the fall below the high. Example:
                // low 90000, high 100000 and V 92000 give minToV ≈ 0.022 and maxToV = −0.08. A
                // zero extreme yields 0 instead of dividing.
                decimal maxToV = maxValue == 0 ? 0 : (V / maxValue) - 1;

                // make sure the rebalance day doesn't exceed the end of the calendar month
                // note: the 1st is used if passed, yet all values above 25 are turned into 25, which is the conservative estimate
                int lastReblanceDayOfMonth = lastRebalanceDate.Day;
                if (lastReblanceDayOfMonth > 25) lastReblanceDayOfMonth = 25;

                // our rebalance rules section:
                Func<bool> oncePerCalMonth = delegate() { return (dayOfMonth == lastReblanceDayOfMonth) || ((dayOfMonth > lastReblanceDayOfMonth) && (nextDay.TheDate.Month != lastRebalanceDate.Month)); };
                
                switch (rule)
                {
                    case RebalanceRule.Monthly:
                        doRebalance = oncePerCalMonth();
                        break;
                    case RebalanceRule.BiWeekly:
                        // Fires each time the date crosses the 15th relative to the last
                        // rebalance. Example: a rebalance on the 3rd fires again on the first day
                        // from the 15th; one on the 16th fires on the first day before the 15th,
                        // early next month.
                        doRebalance = ((lastReblanceDayOfMonth >= 15) && (dayOfMonth < 15)) || ((lastReblanceDayOfMonth < 15) && (!(dayOfMonth < 15)));
                        break;
                    case RebalanceRule.BiMonthly:
                        // Needs exactly two months by CountMonths and a day not before the clamped
                        // day. Example: after a rebalance on the 10th, the 9th two months later
                        // counts as 1 month and is skipped; the 10th, or the first trading day
                        // after it, counts 2 and fires.
                        doRebalance = ((CountMonths(lastRebalanceDate, nextDay.TheDate) == 2) && !(dayOfMonth < lastReblanceDayOfMonth));
                        break;
                    case RebalanceRule.Quarterly:
                        // The same scheme as the two-month rule, with a gap of exactly three
                        // months.
                        doRebalance = ((CountMonths(lastRebalanceDate, nextDay.TheDate) == 3) && !(dayOfMonth < lastReblanceDayOfMonth));
                        break;
                    case RebalanceRule.Yearly:
                        // The same scheme again, with a gap of exactly twelve months.
                        doRebalance = ((CountMonths(lastRebalanceDate, nextDay.TheDate) == 12) && !(dayOfMonth < lastReblanceDayOfMonth));
                        break;
                    case RebalanceRule.Every15pRise:
                        // Example: low since the last action 100000 and V 115000 give minToV 0.15,
                        // so the portfolio rebalances.
                        doRebalance = (minToV >= 0.15m);
                        break;
                    case RebalanceRule.Every8pDrop:
                        // Example: high since the last action 100000 and V 92000 give maxToV
                        // −0.08, so the portfolio rebalances.
                        doRebalance = (maxToV <= -0.08m);
                        break;
                    case RebalanceRule.Every10pDropFreeze3Month:
                        // its very difficult to fairly simulate this rule, 
                        // since a desperate man wont try 3 months in cash to see a regression, 
                        // i'd assume that the rule was applied earlier in the process, 
                        // but since we don't have a way to intervine yet, just tell us 
                        // its a cash move
                        doToCash = (!nextDay.InCash) && (maxToV <= -0.1m);
                        // Reinvesting needs all three conditions: the portfolio is in cash, the
                        // monthly day matches, and exactly three months have passed since the cash
                        // move, which set lastRebalanceDate.
                        doRebalance = (nextDay.InCash) && oncePerCalMonth() && (CountMonths(lastRebalanceDate, nextDay.TheDate) == 3);
                        break;
                    case RebalanceRule.DownXtoCashUpYInvest:
                        // A cash move needs an invested portfolio and reinvesting needs cash, so
                        // both flags are never set on one day. Example with defaults: high 100000
                        // and V 95000 give −0.05, moving to cash; a later hypothetical low of
                        // 90000 with V 94500 gives 0.05 and reinvests.
                        doToCash = (!nextDay.InCash) && (maxToV <= -downX);
                        doRebalance = (nextDay.InCash) && (minToV >= upY);
                        break;
                    case RebalanceRule.Band5:
                        // Fires only when the value reported by MaxAssetOffAllocationPercent is
                        // strictly above 5; exactly 5 does nothing.
                        doRebalance = nextDay.MaxAssetOffAllocationPercent(dataBase) > 5;
                        break;

                }
                // When both flags are set, the cash move wins over the rebalance because of the
                // else.
                if (doToCash)
                {
                    notify("To cash " + nextDay.TheDate.ToShortDateString(), 10, NotifyPriority.Low);
                    nextDay.MoveToCash();
                }
                else if (doRebalance)
                {
                    notify("Rebalancing " + nextDay.TheDate.ToShortDateString(), 10, NotifyPriority.Low);
                    nextDay.Rebalance(dataBase);
                }

                // auto update the lastRebalanceDate as well as min&max if we did a change
                if (doToCash || doRebalance)
                {
                    // Either action restarts both references: calendar rules count from this date,
                    // and the swing rules measure from this day's value.
                    lastRebalanceDate = nextDay.TheDate;
                    minValue = nextDay.Value;
                    maxValue = nextDay.Value;
                }
            }

            decimal endOfSimulation = history.Last().Value;
            // Example: 100000 growing to 121000 gives 21.
            decimal gainAsPercent = ((endOfSimulation / startOfSimulation) - 1) * 100;

            TimeSpan dif = toDate.Subtract(fromDate);
            double difInDays = dif.TotalDays;
            double compundedYearlyBase = Convert.ToDouble(endOfSimulation / startOfSimulation);
            // Compounds over the calendar span from fromDate to toDate. Example: 121000 from
            // 100000 over 730 days gives 1.21 raised to 0.5, which is 1.1, or 10% a year.
            double annualized = (Math.Pow(compundedYearlyBase, 365.0 / difInDays) - 1.0) * 100;

            notify("Done! Portfolio=" + endOfSimulation.ToString("0.00") + " gain:" + gainAsPercent.ToString("0.00") + "% annualized=" + annualized.ToString("0.00") + "%", 50, NotifyPriority.Low);

            // The projection is deferred, so these points are built only when the caller
            // enumerates the result.
            return history.Select((PortfolioDay l) => new PortfolioDayPoint{ TheDate = l.TheDate, Value = l.Value, SpyRelative = l.SP500Rel, Note = l.Note, Rebalanced=l.Rebalanced, ActionTaken=l.ActionTaken, MovedToCash = l.MovedToCash});
        }

        /// <summary>
        /// this function requires all tickers in 'allocation' to be present in the 'database' which is also meant to contain the value (index) to compare performance with
        /// </summary>
        /// <param name="toDate"></param>
        /// <param name="fromDate"></param>
        /// <param name="allocation">{ Ticker, PercentAllocation }</param>
        public static List<TickerHistory> DownloadHistory(IEnumerable<PortfolioFileLine> allocation, NotifyHandler notify, ref DateTime toDate, ref DateTime fromDate, bool downloadZeroAllocToo)
        {
            // Starts a download for each row that has a ticker, skipping zero-allocation rows
            // unless downloadZeroAllocToo is set. It adds the comparison index when no row named
            // it, then polls until every download has finished. The dates are passed by ref but
            // not changed here.
            notify("Downloading history for requested tickers from Yahoo!Finance", 50, NotifyPriority.Low);

            List<TickerHistory> pendingResult = new List<TickerHistory>();

            bool compareIndexExists = false;
            foreach (PortfolioFileLine tkr in allocation)
                if (!string.IsNullOrEmpty(tkr.Ticker)) // if out of range, just ignore this row
                    if (downloadZeroAllocToo || ((tkr.PercentAllocation) != 0))
                    {
                            // Matching ignores case, so an allocation row naming the index in any
                            // casing stops a second download of it.
                            if (string.Equals(tkr.Ticker, CompareIndexTicker, StringComparison.InvariantCultureIgnoreCase)) 
                                compareIndexExists = true;

                            var h = new TickerHistory(tkr, fromDate, toDate);
                            pendingResult.Add(h);
                            notify("Downloading " + tkr.CompanyName, 10, NotifyPriority.Low);
                            // Downloads are only started here and run concurrently; completion is
                            // collected in the polling loop below.
                            h.BeginDownload();
                    }

            // Adding the index here means it is in the returned list, and
            // VerifyDownloadedHistory's trimming also considers its start date.
            if (!compareIndexExists)
            {
                var h = new TickerHistory(CompareIndexTicker, fromDate, toDate);
                pendingResult.Add(h);
                h.BeginDownload();
            }

            notify("Waiting for all downloads", 50, NotifyPriority.Low);
            int joinedAllCount = 0;
            // Each pass pauses 100 ms through spendTime, then recounts finished downloads from
            // zero. Join is called with a short wait on every history, so the count can only be
            // compared as a whole.
            while (joinedAllCount < pendingResult.Count)
            {
                Backtest.spendTime(100);
                joinedAllCount = 0;
                foreach (var th in pendingResult)
                    if (th.Join(2))
                    {
                        joinedAllCount++;
                        // One finished download without History abandons the whole batch and
                        // returns null, even if others are still running.
                        if (th.History == null)
                        {
                            notify("Failed to download for " + th.Ticker, 500, NotifyPriority.High);
                            return null;
                        }
                    }
                notify("Waiting for all downloads (" + joinedAllCount + "/" + pendingResult.Count + ")", 50, NotifyPriority.Low);
            }

            notify("Download history for all companies complete", 100, NotifyPriority.Low);
            return pendingResult;
        }

        /// <summary>
        /// Waits for milis milliseconds on the calling thread, calling Application.DoEvents ten
        /// times roughly every 4 ms so the WinForms UI keeps painting and handling input. Event
        /// handlers can therefore run during the wait. A zero or negative value returns at once.
        /// </summary>
        public static void spendTime(int milis)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            while (watch.ElapsedMilliseconds < milis)
            {
                for (int i = 0; i < 10; i++)
                    Application.DoEvents();
                System.Threading.Thread.Sleep(4);
            }
            watch.Stop();
        }
        /// <summary>
        /// Counts whole months, crediting the last one only once d2's day has reached d1's day.
        /// Example: 20 January to 19 April gives 3 − 1 = 2, while 20 April gives 3; each year of
        /// difference adds 12.
        /// </summary>
        public static int CountMonths(DateTime d1, DateTime d2)
        {
            int months = d2.Month - d1.Month;

            if (d2.Day < d1.Day)
                months--;

            months += 12 * (d2.Year - d1.Year);
            return months;
        }

    #region help structures for 3 other simulation tools
        /// <summary>
        /// Attached as Tag to every day of SimulateBullBear, so each point carries the signal
        /// ticker's two moving averages for plotting.
        /// </summary>
        class SimBullBearTag { public decimal SMA1, SMA2; };

        /// <summary>
        /// Moves the whole portfolio between the Bull and Bear allocations according to the signal
        /// ticker's state. With UseUncertainty, it first holds the Uncertainty allocation for
        /// UncertaintyDays after a switch. Outside switches it rebalances yearly.
        /// simSetup.SignalTicker must be among the downloaded histories, or the dictionary lookup
        /// throws.
        /// </summary>
        internal static IEnumerable<PortfolioDayPoint> SimulateBullBear(List<TickerHistory> history, ref DateTime fromDate, ref DateTime toDate, SimulateBullBearParams simSetup, NotifyHandler notify)
        {
            // reusable dictionary for calculations
            Dictionary<string, TickerHistory> dataBase = history.ToDictionary(l => l.Ticker, StringComparer.InvariantCultureIgnoreCase);

            notify("calculating relevant moving avarages", 1, NotifyPriority.Low);

            // calculate sma
            var signalTicker = dataBase[simSetup.SignalTicker];
            // Both averages are computed before any seeking, so they can be read at whatever line
            // the signal ticker is positioned on.
            signalTicker.CalcSMA(simSetup.MovingAvg1);
            signalTicker.CalcSMA(simSetup.MovingAvg2);

            notify("preparing simulation", 1, NotifyPriority.Low);

            // make sure we're all starting from the same day
            foreach (TickerHistory h in history)
                h.SeekDate(ref fromDate);
            signalTicker.SeekDate(ref fromDate);

            // many tickers have day-0 on the same day 
            bool minusOneBullState = simSetup.isBull(signalTicker);
            // These starting states seed the day-over-day edge detection in the loop.
            bool minusOneBearState = simSetup.isBear(signalTicker, DateTime.MaxValue);  // note that bull and bear can't happen together!

            bool virtualBullState = minusOneBullState;
            // The signal's first-day close is the base that scales its moving averages into
            // portfolio-value units on output.
            decimal day1SignalV = signalTicker.AtLine.AdjClose;
            bool isUncertain = false;
            DateTime virtualChangeDateToBull = fromDate;
            DateTime lastRebalanceDate = fromDate;

            List<PortfolioDay> portfolioHistory = new List<PortfolioDay>();
            decimal startValue = new decimal(100000);            // this is the first investment
            decimal parsedStartValue;
            if (decimal.TryParse(Options.Settings.Get("Backtest", "startValue", startValue.ToString()), out parsedStartValue)) startValue = parsedStartValue;
            PortfolioDay day1 = new PortfolioDay(fromDate, startValue);
            portfolioHistory.Add(day1);

            // Day one invests straight into the Bull or Bear allocation for the starting state,
            // with no uncertainty phase.
            portfolioHistory.Last().Rebalance(dataBase, virtualBullState ? simSetup.Bull : simSetup.Bear, virtualBullState ? "Bull" : "Bear");
            portfolioHistory.Last().Tag = new SimBullBearTag() { SMA1 = signalTicker.GetSmaAtLine(simSetup.MovingAvg1), SMA2 = signalTicker.GetSmaAtLine(simSetup.MovingAvg2) };

            // update all tick prices
            for (PortfolioDay nextDay = portfolioHistory.Last().NextDay(dataBase); nextDay != null && nextDay.TheDate <= toDate; nextDay = portfolioHistory.Last().NextDay(dataBase))
            {
                // The day is stored first, so the rebalances later in this pass are recorded on
                // the kept object.
                portfolioHistory.Add(nextDay);
                var thed = nextDay.TheDate;

                // seek/update sma
                signalTicker.SeekDate(ref thed);
                bool currentBullState = simSetup.isBull(signalTicker);
                bool currentBearState = simSetup.isBear(signalTicker, DateTime.MaxValue);          // meaningful only if we're not bullish

                // The branches below test fresh bull and bear crossings first, then steady states.
                // When both or neither state holds, the virtual state is kept.
                bool newVirtualBullState = virtualBullState;

                #region bull/bear decision (change virtual states)
                // (bull / no bull) having a real and virtual states makes it easier for me to determine uncertainty
                if (!virtualBullState && (currentBullState != false) && (currentBullState != minusOneBullState))
                    newVirtualBullState = true; // turn bull
                else if (virtualBullState && (currentBearState != false) && (currentBearState != minusOneBearState))
                    newVirtualBullState = false; // turn not bull
                else if (currentBullState && !currentBearState) 
                    newVirtualBullState = true; // turn bull: ++p1 regression
                else if (currentBearState && !currentBullState)
                    newVirtualBullState = false; // turn not bull: p1 regression++, p2 !change, p1>p2 is what MBS said
                #endregion bull/bear decision

                bool bullStateChanged = newVirtualBullState != virtualBullState;

                // The previous-day states advance every day, whatever was decided.
                minusOneBearState = currentBearState;
                minusOneBullState = currentBullState;

                nextDay.Tag = new SimBullBearTag() { SMA1 = signalTicker.GetSmaAtLine(simSetup.MovingAvg1), SMA2 = signalTicker.GetSmaAtLine(simSetup.MovingAvg2) };

                if (bullStateChanged)
                {
                    virtualBullState = newVirtualBullState;
                    // The change date moves on every flip, including during uncertainty, so the
                    // uncertainty period restarts from the latest flip.
                    virtualChangeDateToBull = thed;

                    // A flip during uncertainty only updates the state and date; no trade happens
                    // until the period ends.
                    if (!isUncertain)
                    {
                        // driven by time gone since state changed and rebalance:
                        var setup = virtualBullState ? simSetup.Bull : simSetup.Bear;
                        string label = virtualBullState ? "Bull" : "Bear";

                        if (simSetup.UseUncertainty)
                        {
                            // driven by uncertainty:
                            label = "Uncertainty";
                            setup = simSetup.Uncertainty;
                            isUncertain = true;
                        }

                        lastRebalanceDate = thed; // required for when uncertainty ends, needed to calibrate next rebalancing period

                        notify("Rebalancing " + nextDay.TheDate.ToShortDateString(), 50, NotifyPriority.Low);
                        nextDay.Rebalance(dataBase, setup, label);
                    }
                }
                else if (isUncertain && ((int)nextDay.TheDate.Subtract(virtualChangeDateToBull).TotalDays) >= simSetup.UncertaintyDays)
                {
                    // Uncertainty ends once UncertaintyDays whole calendar days have passed since
                    // the latest flip. The portfolio then moves to the current state's allocation,
                    // and the yearly schedule restarts from this day. Example: with 10 days and a
                    // flip on the 1st, this fires on the 11th or the first trading day after.
                    lastRebalanceDate = thed;
                    isUncertain = false;

                    notify("Rebalancing " + nextDay.TheDate.ToShortDateString(), 50, NotifyPriority.Low);
                    nextDay.Rebalance(dataBase, virtualBullState ? simSetup.Bull : simSetup.Bear, virtualBullState ? "Bull" : "Bear");
                }
                else
                {
                    // decision:
                    // first, fix the rebalan day to be at most 25 (since we wont have those in every month)
                    int dayOfMonth = nextDay.TheDate.Day;
                    int lastReblanceDayOfMonth = lastRebalanceDate.Day;
                    if (lastReblanceDayOfMonth > 25) lastReblanceDayOfMonth = 25;

                    // rebalance when due day
                    bool rebalance = (CountMonths(lastRebalanceDate, nextDay.TheDate) == 12) && !(dayOfMonth < lastReblanceDayOfMonth);

                    if (rebalance)
                    {
                        lastRebalanceDate = thed;

                        notify("Yearly rebalancing " + nextDay.TheDate.ToShortDateString(), 10, NotifyPriority.Low);
                        nextDay.Rebalance(dataBase, virtualBullState ? simSetup.Bull : simSetup.Bear, "Yearly rebalance");
                    }
                }
            }
            // Example: a start value of 100000, a first-day signal close of 50 and SMA1 of 55 plot
            // at 110000. This places the averages on the same scale as the portfolio.
            return portfolioHistory.Select((PortfolioDay l) => new PortfolioDayPoint { TheDate = l.TheDate, Value = l.Value, SpyRelative = l.SP500Rel, Note = l.Note, ActionTaken=l.ActionTaken, SMA1 = day1.Value * ((SimBullBearTag)l.Tag).SMA1 / day1SignalV, SMA2 = day1.Value * ((SimBullBearTag)l.Tag).SMA2 / day1SignalV, Rebalanced = l.Rebalanced, MovedToCash = l.MovedToCash });
        }

        /// <summary>
        /// Trades each ticker with a positive Bull allocation on its own. It buys on a fresh bull
        /// signal when enough cash is free, and sells on a bear signal measured from the entry date
        /// or after a forced holding period. The rest stays in cash, and notes record each "b:" and
        /// "s:" trade.
        /// </summary>
        internal static IEnumerable<PortfolioDayPoint> SimulateSmaTrader(List<TickerHistory> history, ref DateTime fromDate, ref DateTime toDate, SimulateBullBearParams simSetup, NotifyHandler notify)
        {
            // reusable dictionary for calculations
            Dictionary<string, TickerHistory> dataBase = history.ToDictionary(l => l.Ticker, StringComparer.InvariantCultureIgnoreCase);

            notify("calculating relevant moving avarages", 1, NotifyPriority.Low);

            // calculate sma
            foreach (string ticker in dataBase.Keys)
            {
                // Every downloaded ticker, not only traded ones, gets both averages.
                dataBase[ticker].CalcSMA(simSetup.MovingAvg1);
                dataBase[ticker].CalcSMA(simSetup.MovingAvg2);
            }

            notify("preparing simulation", 1, NotifyPriority.Low);

            // make sure we're all starting from the same day
            foreach (TickerHistory h in history)
                h.SeekDate(ref fromDate);


            // The three dictionaries are only filled for tickers with positive allocation, which
            // are the only ones the loop looks up.
            Dictionary<string, bool> dayMinus1Bull = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, bool> isInvested = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, DateTime> investedFromDate = new Dictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);

            List<PortfolioDay> portfolioHistory = new List<PortfolioDay>();
            decimal startValue = new decimal(100000);            // this is the first investment
            decimal parsedStartValue;
            if (decimal.TryParse(Options.Settings.Get("Backtest", "startValue", startValue.ToString()), out parsedStartValue)) startValue = parsedStartValue;
            PortfolioDay day1 = new PortfolioDay(fromDate, startValue);
            portfolioHistory.Add(day1);

            // first day
            Func<bool> cashPositionResolver = () =>
            {
                var currentPortfolio = portfolioHistory.Last();
                if (!simSetup.DoForceMinCash)
                    return currentPortfolio.Cash > 0.1m;
                else
                    return currentPortfolio.Cash > simSetup.ForceMinCash * 0.01m * currentPortfolio.Value;
            };
                
            foreach (var asset in simSetup.Bull)
            {
                string ticker = asset.Ticker;
                if (asset.PercentAllocation <= 0)
                    continue;

                bool bull = simSetup.isBull(dataBase[ticker]);
                dayMinus1Bull[ticker] = bull;
                isInvested[ticker] = false;

                if (bull && cashPositionResolver())
                {
                    // With DoForceAlloc every buy uses ForceAllocPercent; otherwise each asset's
                    // own allocation is used.
                    portfolioHistory.Last().Invest(dataBase[ticker], simSetup.DoForceAlloc ? simSetup.ForceAllocPercent : asset.PercentAllocation);
                    isInvested[ticker] = true;
                    investedFromDate[ticker] = portfolioHistory.Last().TheDate;
                }
            }

            // Lists the tickers bought on day one, built from the isInvested entries that are
            // true.
            if (portfolioHistory.Last().ActionTaken)
                portfolioHistory.Last().Note = "Invested:" + string.Join(",", isInvested.Where((pair) => pair.Value == true).Select((pair) => pair.Key).ToArray());

            // update all tick prices
            for (PortfolioDay nextDay = portfolioHistory.Last().NextDay(dataBase); nextDay != null && nextDay.TheDate <= toDate; nextDay = portfolioHistory.Last().NextDay(dataBase))
            {
                // The day is stored before trading, so buys, sells and notes apply to the kept
                // object.
                portfolioHistory.Add(nextDay);

                var thed = nextDay.TheDate;
                
                foreach (var asset in simSetup.Bull)
                {
                    string ticker = asset.Ticker;
                    if (asset.PercentAllocation <= 0)
                        continue;

                    // seek/update sma
                    dataBase[ticker].SeekDate(ref thed);
                    bool bull = simSetup.isBull(dataBase[ticker]);
                    bool minusOneBull = dayMinus1Bull[ticker];

                    dayMinus1Bull[ticker] = bull;
                    // isBear receives the entry date while invested. When not invested, bear stays
                    // false, so only held tickers can be sold.
                    DateTime investmentFromDate = isInvested[ticker] ? investedFromDate[ticker] : thed;
                    bool bear = false;
                    if (isInvested[ticker])
                        bear = simSetup.isBear(dataBase[ticker], investmentFromDate);

                    bool doBuy = false;
                    bool doSell = false;
                    // A buy needs a fresh crossing: bull today but not yesterday. A ticker already
                    // bullish on day one but not bought for lack of cash waits for the next
                    // crossing.
                    if (bull && (!isInvested[ticker] && !minusOneBull))
                        doBuy = true;
                    if (bear && isInvested[ticker])
                        doSell = true;

                    // When enabled, a position is sold once CountMonths from its entry reaches
                    // ForceSellMonths, even without a bear signal.
                    if (!doSell && isInvested[ticker] && simSetup.DoForceSellMonths)
                    {
                        var months = CountMonths(investedFromDate[ticker], thed);
                        if (months >= simSetup.ForceSellMonths)
                            doSell = true;
                    }

                    if (doBuy || doSell)
                    {
                        if (portfolioHistory.Last().Note != null)
                            portfolioHistory.Last().Note += ", ";

                        if (doBuy && !isInvested[ticker])
                        {
                            if (cashPositionResolver())
                            {
                                decimal buyPercent = simSetup.DoForceAlloc ? simSetup.ForceAllocPercent : asset.PercentAllocation;
                                decimal preMinCashPercent = buyPercent;
                                if (simSetup.DoForceMinCash)
                                {
                                    var currentPortfolio = portfolioHistory.Last();
                                    decimal currentCashPercent = currentPortfolio.Cash*100/currentPortfolio.Value;
                                    // Caps the buy so cash stays at ForceMinCash percent of the
                                    // value.
                                    buyPercent = Math.Min(buyPercent, currentCashPercent - simSetup.ForceMinCash);
                                }

                                // Skips buys cut by 15% or more. Example: target 20 with cash at
                                // 25% and a 10% minimum gives min(20, 15) = 15, which is not above
                                // 17, so nothing is bought; at 30% cash the buy is the full 20.
                                if (buyPercent > preMinCashPercent*0.85m)
                                {
                                    portfolioHistory.Last().Invest(dataBase[ticker], buyPercent);
                                    isInvested[ticker] = true;
                                    portfolioHistory.Last().Note += "b:" + ticker;
                                    investedFromDate[ticker] = portfolioHistory.Last().TheDate;
                                }
                            }
                        }
                        else if (isInvested[ticker])
                        {                            
                            // Sell closes the position, and the ticker may be bought again only on
                            // a later fresh crossing.
                            portfolioHistory.Last().Sell(ticker);
                            isInvested[ticker] = false;
                            portfolioHistory.Last().Note += "s:" + ticker;
                        } 
                    }
                }
            }
            return portfolioHistory.Select((PortfolioDay l) => new PortfolioDayPoint { TheDate = l.TheDate, Value = l.Value, SpyRelative = l.SP500Rel, Note = l.Note, ActionTaken = l.ActionTaken, Rebalanced = l.Rebalanced, MovedToCash = l.MovedToCash, Positions=l.GetPositionsDictionary() });
        }


        /// <summary>
        /// Attached to every day of SimulateCostAvarage to carry the running total of money put in.
        /// </summary>
        class CostAvarageTag { public decimal TotalInvestment; }

        /// <summary>
        /// Invests initialInvestment at the portfolio weights, then adds monthly on the first
        /// trading day of each new month. With QuarterlyRebalance it also restores weights once 90
        /// calendar days have passed since the last rebalance. Each point carries the cumulative
        /// investment next to the value.
        /// </summary>
        internal static IEnumerable<PortfolioDayPoint> SimulateCostAvarage(List<TickerHistory> history, ref DateTime fromDate, ref DateTime toDate, IEnumerable<PortfolioFileLine> portfolio, decimal initialInvestment, decimal monthly, NotifyHandler notify, bool QuarterlyRebalance)
        {
            // reusable dictionary for calculations
            Dictionary<string, TickerHistory> dataBase = history.ToDictionary(l => l.Ticker, StringComparer.InvariantCultureIgnoreCase);

            notify("calculating relevant moving avarages", 1, NotifyPriority.Low);
            notify("preparing simulation", 1, NotifyPriority.Low);

            foreach (TickerHistory h in history)
                h.SeekDate(ref fromDate);

            List<PortfolioDay> portfolioHistory = new List<PortfolioDay>();

            // initial
            decimal totalInvestment = initialInvestment;
            // This simulation starts from initialInvestment, not from the "startValue" setting
            // used by the others.
            PortfolioDay lastDay = new PortfolioDay(fromDate, initialInvestment);
            portfolioHistory.Add(lastDay);
            lastDay.Rebalance(dataBase, portfolio, "initial=" + initialInvestment.ToString("0.00"));
            lastDay.Tag = new CostAvarageTag() { TotalInvestment = totalInvestment };

            DateTime lastRebalance = lastDay.TheDate;

            // update all tick prices
            for (PortfolioDay nextDay = lastDay.NextDay(dataBase); nextDay != null && nextDay.TheDate <= toDate; nextDay = lastDay.NextDay(dataBase))
            {
                portfolioHistory.Add(nextDay);

                var thed = nextDay.TheDate;

                // Example: previous day 30 June, this day 1 July, so monthly is added and invested
                // by the portfolio weights.
                if (nextDay.TheDate.Month != lastDay.TheDate.Month)
                {
                    totalInvestment += monthly;
                    nextDay.Contribute(dataBase, portfolio, monthly, "added " + monthly.ToString("0.00"));
                }

                nextDay.Tag = new CostAvarageTag() { TotalInvestment = totalInvestment };

                if (QuarterlyRebalance)
                    if (nextDay.TheDate.Subtract(lastRebalance).TotalDays >= 90)
                    {
                        nextDay.Rebalance(dataBase, portfolio, "Quarterly");
                        lastRebalance = nextDay.TheDate;
                        notify("rebalance", 5, NotifyPriority.Medium);
                    }

                // lastDay feeds both the next NextDay call and the month comparison.
                lastDay = nextDay;
            }

            // OtherVal plots cumulative contributions beside the value, so growth beyond money
            // added is visible.
            return portfolioHistory.Select((PortfolioDay l) => new PortfolioDayPoint { TheDate = l.TheDate, Value = l.Value, SpyRelative = l.SP500Rel, Note = l.Note, ActionTaken = l.ActionTaken, OtherVal = ((CostAvarageTag)l.Tag).TotalInvestment, OtherValName = "Total Investment", Rebalanced = l.Rebalanced, MovedToCash = l.MovedToCash});
        }
    #endregion help structures for 3 other simulation tools
    }    
}
