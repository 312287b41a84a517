/*
 * Holds a date-ordered series of daily portfolio values and derives performance figures from it:
 * total and annualized returns, month and year returns, volatility, Sharpe ratios, outperformance
 * against the index-relative value, and peak-to-trough declines. Date lookups go through a binary
 * search over Points, so Points must be sorted by ascending date. The month and year helpers build
 * on FindDayIndex, and the statistics build on those helpers. A static risk-free yield is loaded
 * lazily by the first Sharpe call and then shared by every instance. The series also round-trips
 * through XML and exports to CSV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using YahooFinanceGate;
using System.Collections;

namespace EzBacktest
{
    /// <summary>
    /// Contains list of daily point marking a backtest time series
    /// </summary>
    public class PortfolioDataPoints
    {
        /// <summary>
        /// Must be in ascending date order, since the binary search and every first/last helper
        /// rely on it; an empty array makes First() or Points[0] throw.
        /// </summary>
        public PortfolioDayPoint[] Points;
        public decimal AvgDivYield;
        public string ReallocationFreqOption;

        /// <summary>
        /// How many months does this time series represent
        /// </summary>
        public int Months
        {
            get
            {
                return Backtest.CountMonths(Points.First().TheDate, Points.Last().TheDate);
            }
        }

        /// <summary>
        /// Total returns in percentage
        /// </summary>
        public decimal ReturnsPerc
        {
            get
            {
                decimal v1 = Points.First().Value;
                decimal v2 = Points.Last().Value;
                // Plain total return in percent, e.g. 100 to 125 gives 25; a zero first value
                // throws DivideByZeroException in decimal arithmetic.
                return 100M * (v2 - v1) / v1;
            }
        }

        /// <summary>
        /// Compounds the overall ratio to a 365-day year: 100 to 110 over 730 days gives 1.1^0.5 -
        /// 1, about 4.88 percent, while a span shorter than a year scales the gain up.
        /// </summary>
        public static double Annualize(decimal v1, decimal v2, DateTime d1, DateTime d2)
        {
            return (Math.Pow(Convert.ToDouble(v2 / v1), 365 / d2.Subtract(d1).TotalDays) - 1) * 100;
        }

        /// <summary>
        /// Annual rate of returns 
        /// </summary>
        public double AnReturnsPerc
        {
            get
            {
                DateTime d1 = Points.First().TheDate;
                DateTime d2 = Points.Last().TheDate;
                decimal v1 = Points.First().Value;
                decimal v2 = Points.Last().Value;

                return Annualize( v1,  v2, d1, d2);
            }
        }

        /// <summary>
        /// NaN means not loaded yet; because the field is static, whichever Sharpe method runs
        /// first fixes the value for all instances.
        /// </summary>
        public static double riskFreeYield = Double.NaN;

        /// <returns>Null if no data point for that year</returns>
        public PortfolioDayPoint GetYearFirstDay(int year)
        {
            // FindDay returns the first point on or after Jan 1, so a year that starts on a
            // holiday still finds its first trading day; if the year has no data but a later one
            // does, a later-year point comes back.
            return FindDay(new DateTime(year, 1, 1));
        }

        public PortfolioDayPoint GetYearLastDay(int year)
        {
            // Dec 31 may have no point, so the index lands on the first point after it, or is -1
            // past the end and falls back to the last point; the loop then steps back over
            // next-year points, e.g. from Jan 3 to the final December point.
            int ix = FindDayIndex(new DateTime(year, 12, 31));
            if (ix < 0)
                ix = Points.Length - 1;
            while (Points[ix].TheDate.Year > year && ix > 0) ix--;
            return Points[ix];
        }

        public double GetYearReturns(int year)
        {
            var first = GetYearFirstDay(year);
            var last = GetYearLastDay(year);

            // Annualized, so a partial year is scaled to a full-year rate rather than reported as
            // its raw gain.
            return PortfolioDataPoints.Annualize(first.Value, last.Value, first.TheDate, last.TheDate);
        }

        /// <param name="month">1 to 12</param>
        /// <returns>Null if no data point for that month</returns>
        public PortfolioDayPoint GetMonthFirstDay(int year, int month)
        {
            // Same rule as GetYearFirstDay: the first point on or after the 1st, which may lie in
            // a later month.
            return FindDay(new DateTime(year, month, 1));
        }

        public PortfolioDayPoint GetMonthLastDay(int year, int month)
        {
            // Starting near the 28th, the first loop walks forward to the first point past the
            // month or to the array end, and the next loop walks back into the month; points on
            // the 27th, 29th and next month's 2nd start at the 29th, step to the 2nd, then back to
            // the 29th.
            int ix = FindDayIndex(new DateTime(year, month, 28));
            if (ix < 0)
                ix = Points.Length - 1;
            while (Points[ix].TheDate.Month == month && 
                Points[ix].TheDate.Year == year && ix < Points.Length - 1) ix++;
            while ((Points[ix].TheDate.Year != year || Points[ix].TheDate.Month != month) && ix > 0) ix--;
            return Points[ix];
        }

        /// <param name="totalDays">Return total calendar days covered in that time series</param>
        public double GetMonthReturns(int year, int month, out int totalDays)
        {
            var first = GetMonthFirstDay(year, month);
            var last = GetMonthLastDay(year, month);

            double ret  = 100 * Convert.ToDouble((last.Value - first.Value) / first.Value) ;
            totalDays = Convert.ToInt32(last.TheDate.Subtract(first.TheDate).TotalDays);
            // Short spans are stretched to a 30-day rate, e.g. 2 percent over 10 days becomes 6; a
            // zero-day span yields infinity or NaN in double arithmetic, which GetMonthlyReturns
            // screens out.
            if(totalDays < 26)
                ret = ret * 30/totalDays;
            return ret;
        }

        /// <summary>
        /// Sample standard deviation, dividing the squared deviations by count minus one; values is
        /// enumerated several times.
        /// </summary>
        static double calcStdev(IEnumerable<double> values) {
            double avg = values.Average();
            
            return Math.Sqrt(values.Sum(d => (d - avg) * (d - avg)) / (values.Count() - 1)) ;
        }

        /// <summary>
        /// Returns a series of month return
        /// </summary>
        public List<MonthReturn> GetMonthlyReturns()
        {
            List<MonthReturn> result = new List<MonthReturn>();
            for (int year = Points[0].TheDate.Year; year <= Points.Last().TheDate.Year; year++)
            {
                var first = GetYearFirstDay(year);
                var last = GetYearLastDay(year);
                // Runs from the first to the last data month within each year, so partial edge
                // years contribute only the months they cover.
                for (int month = first.TheDate.Month; month <= last.TheDate.Month; month++)
                {
                    int totalDays;
                    double r = GetMonthReturns(year, month, out totalDays);
                    // Skips months whose first and last points are under two calendar days apart,
                    // and NaN results.
                    if(totalDays >= 2 && !Double.IsNaN(r))
                        result.Add(new MonthReturn { Return = r, Year = year, Month = month, DaysOfData=totalDays });
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a series of year returns
        /// </summary>
        public List<YearReturn> GetYearlyReturns()
        {
            List<YearReturn> result = new List<YearReturn>();
            for (int year = Points[0].TheDate.Year; year <= Points.Last().TheDate.Year; year++)
            {
                var first = GetYearFirstDay(year);
                var last = GetYearLastDay(year);

                // MonthsOfData later decides whether GetStdDev_By_Years keeps a partial first or
                // last year.
                result.Add(new YearReturn { 
                    Return = GetYearReturns(year), 
                    Year = year, 
                    MonthsOfData=Backtest.CountMonths(first.TheDate, last.TheDate) });
            }
            return result;
        }

        /// <summary>
        /// Annualizes monthly volatility by the square-root-of-time rule, e.g. a 2 percent monthly
        /// deviation becomes about 6.93.
        /// </summary>
        public double GetStdDev_By_Months_Annualized()
        {
            var monthReturns = GetMonthlyReturns();

            // if first and last month have too little days to get a result, remove them
            if (monthReturns.Count > 1 && monthReturns[0].DaysOfData < 20)
                monthReturns.RemoveAt(0);
            
            // Returns 0 when no usable month is left, both here and after the last month is
            // dropped; the first month is removed only when another follows it.
            if (monthReturns.Count == 0) return 0;

            // Remove last month as we don't know how much days that time series cover
            monthReturns.RemoveAt(monthReturns.Count - 1);
            if (monthReturns.Count == 0) return 0;

            var stDev = CalcHelper.StandardDev(monthReturns.Select(r => r.Return));
            return Math.Sqrt(12) *stDev;

        }

        /// <summary>
        /// Takes the sample deviation of annualized full-year returns, trimming a first or last
        /// year with under 9 months; with one year or none left, the monthly figure is returned
        /// instead.
        /// </summary>
        public double GetStdDev_By_Years()
        {
            var yearlyReturns = GetYearlyReturns();

            // if first and last year have too little months to get a result, remove them
            if (yearlyReturns.Count > 0 && yearlyReturns[0].MonthsOfData < 9)
                yearlyReturns.RemoveAt(0);
            if (yearlyReturns.Count > 0 && yearlyReturns.Last().MonthsOfData < 9)
                yearlyReturns.RemoveAt(yearlyReturns.Count - 1);

            // Fall back - no years 
            double stDevByMonthsAnnualized = GetStdDev_By_Months_Annualized();
            if (yearlyReturns.Count <= 1) return stDevByMonthsAnnualized;

            return calcStdev(yearlyReturns.Select(r => r.Return));
            
        }


        /// <summary>
        /// Twelve times the mean monthly return; an empty month list makes Average throw
        /// InvalidOperationException.
        /// </summary>
        public double GetYearlyReturnAvg_By_Months_Annualized()
        {
            var returns = GetMonthlyReturns().Select(r => r.Return);
            return 12 * returns.Average();
        }

        /// <summary>
        /// Only acts while the yield is still NaN.
        /// </summary>
        private static void verifyRiskFreeYield()
        {
            if (Double.IsNaN(riskFreeYield))
            {
                // A setting that parses as a number is taken as the yield itself; anything else is
                // treated as a ticker whose dividend yield is quoted.
                var ticker =Options.Settings.Get("Settings", "Risk free dividend yield", "SHV");
                if( Double.TryParse(ticker, out riskFreeYield)) return;             
                // A failed TryParse leaves 0; NaN keeps the yield unfetched if the quote throws.
                riskFreeYield = double.NaN;

                QuoteResult qr = QuotesGate.GetQuote(ticker, new[] { QuoteItem.Ticker, QuoteItem.DivYield });
                try
                {
                    riskFreeYield = Convert.ToDouble(qr[QuoteItem.DivYield]);
                }
                catch
                {
                    // Fallback yield when the quoted value cannot be converted to a double.
                    riskFreeYield = 0.20;
                }
            }
        }

        /// <summary>
        /// The annualized mean monthly return minus riskFreeYield, over the annualized sample
        /// deviation; a 1 percent mean and 3 percent deviation give (12 - yield) / 10.39. The yield
        /// is subtracted without conversion from these percent-scale figures.
        /// </summary>
        public double GetSharpe_By_Months()
        {
            verifyRiskFreeYield();

            var monthReturns = GetMonthlyReturns();

            // if first and last month have too little days to get a result, remove them
            if (monthReturns.Count > 1 && monthReturns[0].DaysOfData < 20)
                monthReturns.RemoveAt(0);


            if (monthReturns.Count == 0) return 0;

            // Remove last month as we don't know how much days that time series cover
            monthReturns.RemoveAt(monthReturns.Count - 1);
            if (monthReturns.Count == 0) return 0;

            var stDev = calcStdev(monthReturns.Select(r => r.Return)) * Math.Sqrt(12);
            double ret = monthReturns.Select(r => r.Return).Average() * 12;

            return (ret - riskFreeYield) / stDev;
        }
        public double GetSharpe()
        {

            // Loads the yield straight from the IEF quote, skipping the setting and the fallback
            // that verifyRiskFreeYield uses.
            if (Double.IsNaN(riskFreeYield))
            {
                var qr = QuotesGate.GetQuote("IEF", new[] { QuoteItem.Ticker, QuoteItem.DivYield });
                riskFreeYield = Convert.ToDouble(qr[QuoteItem.DivYield]);
            }

            // Pairs the compounded annual return with the year-based deviation, or with its
            // monthly fallback.
            var stDev = GetStdDev_By_Years();
            double ret = AnReturnsPerc;            

            return (ret - riskFreeYield) / stDev;
        }

        public decimal Outperform
        {
            get
            {
                decimal v1 = Points.First().Value;
                decimal v2 = Points.Last().Value;
                decimal vm1 = Points.First().SpyRelative;
                decimal vm2 = Points.Last().SpyRelative;

                decimal ret1 = 100M * (v2 - v1) / v1;
                decimal ret2 = 100M * (vm2 - vm1) / vm1;
                // Percentage-point gap between the two total returns, e.g. 30 percent against 20
                // percent gives 10.
                return ret1 - ret2;
            }
        }

        /// <summary>
        /// The comparer must return a negative number for elements before the target and a positive
        /// one for elements after it; a miss returns the bitwise complement of the insertion point,
        /// which is always negative, as Array.BinarySearch does.
        /// </summary>
        private static int BinarySearchForMatch<T>(IList<T> list, Func<T, int> comparer)
        {
            int min = 0;
            int max = list.Count - 1;

            while (min <= max)
            {
                int mid = (min + max) / 2;
                int comparison = comparer(list[mid]);
                if (comparison == 0)
                {
                    return mid;
                }
                else if (comparison < 0)
                {
                    min = mid + 1;
                }
                else if (comparison > 0)
                {
                    max = mid - 1;
                }
            }

            return ~min;
        }

        /// <summary>
        /// For points on Jan 2 and Jan 5, Jan 3 gives index 1, Jan 1 gives 0, Jan 5 gives 1, and
        /// Jan 6 gives -1.
        /// </summary>
        public int FindDayIndex(DateTime theDate)
        {
            int i = BinarySearchForMatch(Points, p => theDate == p.TheDate ? 0 : p.TheDate < theDate ? -1 : 1);
            if (i >= 0)
                return i;

            // An insertion point at the end means the date is after every point.
            if (~i >= Points.Length) return -1;
            return ~i;
        }

        /// <summary>
        /// Find point of date as of. If no point was found returns null
        /// </summary>
        public PortfolioDayPoint FindDay(DateTime theDate)
        {
            int i = FindDayIndex(theDate);
            if (i < 0)
                return null;

            return Points[i];
        }

        internal XElement ToXElement()
        {
            XElement result = new XElement("PortfolioDataPoints");

            result.SetAttributeValue("AvgDivYield", AvgDivYield);
            result.SetAttributeValue("ReallocationFreqOption", ReallocationFreqOption);

            foreach (PortfolioDayPoint p in Points)
            {
                result.Add(p.ToXElement());
            }

            return result;
        }

        /// <summary>
        /// Points keep document order, which must already be ascending; a missing attribute makes
        /// .Value throw NullReferenceException.
        /// </summary>
        internal static PortfolioDataPoints FromXElement(XElement xElement)
        {
            var points = from l in xElement.Elements("PortfolioDayPoint")
                         select PortfolioDayPoint.FromXml(l);

            // Parsing with InvariantCulture matches the culture-independent form in which
            // SetAttributeValue writes a decimal.
            return new PortfolioDataPoints { Points = points.ToArray(), 
                AvgDivYield=decimal.Parse(xElement.Attribute("AvgDivYield").Value, System.Globalization.CultureInfo.InvariantCulture),
                ReallocationFreqOption=xElement.Attribute("ReallocationFreqOption").Value };
        }

        /// <summary>
        /// Scans forward, pairing each peak with the lowest point reached before a new high. A
        /// decline also ends early when a rebound holds above the trough for more than 3 months, or
        /// when the trough hits the series minimum.
        /// </summary>
        public List<PeakToTrough> FindDeclines()
        {
            List<PeakToTrough> result = new List<PeakToTrough>();

            PortfolioDayPoint peak = Points[0];
            PortfolioDayPoint trough = null;
            PortfolioDayPoint trough2 = null;

            // Once a trough equals this minimum, nothing later can go deeper, so that decline is
            // recorded at once.
            decimal minValue = Points.Min(p => p.Value);

            for (int i = 1; i < Points.Length; i++)
            {
                if (Points[i].Value > peak.Value)
                {
                    // With no open decline, a new high simply moves the peak; with one open, the
                    // decline is recorded and the new high becomes the peak.
                    if (trough == null)
                        peak = Points[i];
                    else
                    {
                        recordPeakToTrough(result, ref peak, ref trough, i);
                        trough2 = null;
                    }
                }
                else if (trough == null && Points[i].Value < peak.Value)
                {
                    trough = Points[i];
                    trough2 = null;
                }
                else if (trough != null && Points[i].Value < trough.Value)
                {
                    trough = Points[i];
                    trough2 = null;
                }
                else if (trough != null && trough2 == null)
                    trough2 = Points[i];
                else if (trough != null && Points[i].Value > trough2.Value)
                    trough2 = Points[i];
                // trough2 holds the highest rebound point since the trough. When a rebound stays
                // above the trough more than 3 months later, the rebound high becomes the new peak
                // and i is reset to its index, so scanning resumes just after it.
                if (trough != null && Points[i].Value > trough.Value && Backtest.CountMonths( trough.TheDate, Points[i].TheDate) > 3 && trough2 != null)
                {
                    recordPeakToTrough(result, ref peak, ref trough, i);                    
                    peak = trough2;
                    i = Array.IndexOf(Points, peak);
                    trough2 = null;
                }
                else if (trough != null && trough.Value == minValue)
                {
                    recordPeakToTrough(result, ref peak, ref trough, i);                    
                    trough2 = null;
                }
            }

            // A decline still open at the end is closed at its trough, and any rebound high, which
            // may be null, becomes the peak for the final check.
            if (trough != null)
            {
                recordPeakToTrough(result, ref peak, ref trough, Points.Length - 1);
                peak = trough2;
                trough2 = null;
            }
            // Records a last, unfinished decline from that peak to the final point when the series
            // ends below it.
            if (peak != null && Points.Last().Value < peak.Value)
            {
                trough = Points.Last();
                recordPeakToTrough(result, ref peak, ref trough, Points.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// The ref parameters reset the caller's trough to null and move its peak to Points[i].
        /// </summary>
        private void recordPeakToTrough(List<PeakToTrough> result, ref PortfolioDayPoint peak, ref PortfolioDayPoint trough, int i)
        {
            result.Add(new PeakToTrough
            {
                Peak = DateAndValue.FromPt( peak), 
                Trough = DateAndValue.FromPt(trough)
            });
            trough = null;
            peak = Points[i];
        }

        internal void WriteCsv(StreamWriter outFile)
        {
            outFile.WriteLine("\"Date\",\"Portfolio Value\",\"Index Relative Value\",\"Note\"");
            foreach (var p in Points)
            {
                // Dates use the current culture's short format, and values get a dollar sign and
                // two decimals.
                outFile.Write("" + p.TheDate.ToShortDateString() + ",");
                outFile.Write("$" + p.Value.ToString("0.00") + ",");
                outFile.Write("$" + p.SpyRelative.ToString("0.00") + ",");
                outFile.WriteLine("\"" + p.Note + "\"");
            }
        }
    }
}
