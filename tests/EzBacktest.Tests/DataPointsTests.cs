/*
 * Checks PortfolioDataPoints' series measures and TickerHistory's date cursor on small series
 * whose results can be worked out by hand. Series come from monthly, which puts one point on the
 * 15th of each month from January 2021, or from TestSupport.History. TestSupport.History takes its
 * values oldest first, one per trading day, while its lines are indexed from the newest day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EzBacktest;
using Xunit;

namespace EzBacktest.Tests
{
    /// <summary>
    /// The series measures behind the graph window's figures, and the ticker history's cursor.
    /// </summary>
    public class DataPointsTests
    {
        /// <summary>
        /// Value and SpyRelative get the same number, so the index column plays no separate part
        /// here.
        /// </summary>
        static PortfolioDataPoints monthly(params decimal[] values)
        {
            return new PortfolioDataPoints { Points = values.Select((v, i) => new PortfolioDayPoint { TheDate = new DateTime(2021, 1, 15).AddMonths(i), Value = v, SpyRelative = v }).ToArray() };
        }

        [Fact]
        public void FindDeclinesRestartsFromTheReboundAfterThreeMonths()
        {
            // The first decline runs from January's 100 to February's 80. The smaller dip from 95
            // to 90 that follows is not reported on its own. March's 95 becomes the peak of the
            // second decline, down to 60 in August.
            var declines = monthly(100, 80, 95, 90, 92, 91, 93, 60, 120).FindDeclines();
            Assert.Equal(new[] { "100>80", "95>60" }, declines.Select(d => d.Peak.Value + ">" + d.Trough.Value));
            Assert.Equal(new DateTime(2021, 3, 15), declines[1].Peak.TheDate);
        }

        [Fact]
        public void ASavedSeriesReadsBackOnADecimalCommaMachine()
        {
            // de-DE writes decimals with a comma, so the 1.5 must survive writing and reading XML
            // under that culture.
            TestSupport.InCulture("de-DE", () =>
            {
                var data = monthly(100, 110);
                data.AvgDivYield = 1.5m;
                data.ReallocationFreqOption = "Never";
                Assert.Equal(1.5m, PortfolioDataPoints.FromXElement(data.ToXElement()).AvgDivYield);
            });
        }

        [Fact]
        public void MonthlyStandardDeviationLeavesOutTheLastMonth()
        {
            // Monthly returns of 2, -1, 3, 0, 1 and -2 percent, then a July that is left out.
            var returns = new[] { 0.02m, -0.01m, 0.03m, 0m, 0.01m, -0.02m, 0.5m };
            var points = new List<PortfolioDayPoint>();
            decimal value = 100;
            // Walks every day from January 1st through July 31st 2021. The value changes only on a
            // month's last day, by that month's return, and the next month starts from the new
            // value, so each month's first and last points differ by exactly its return.
            for (var d = new DateTime(2021, 1, 1); d.Year == 2021 && d.Month <= 7; d = d.AddDays(1))
            {
                bool monthEnd = d.AddDays(1).Month != d.Month;
                points.Add(new PortfolioDayPoint { TheDate = d, Value = monthEnd ? value * (1 + returns[d.Month - 1]) : value });
                if (monthEnd)
                    value = points.Last().Value;
            }
            var data = new PortfolioDataPoints { Points = points.ToArray() };

            // The six returns have a mean of 0.5 percent. Their squared deviations sum to 17.5,
            // and 17.5 over 5 gives a sample variance of 3.5. The expected figure is therefore in
            // percent points, scaled by the square root of 12. July's 50 percent would swamp it if
            // counted.
            Assert.Equal(Math.Sqrt(3.5) * Math.Sqrt(12), data.GetStdDev_By_Months_Annualized(), 6);
        }

        [Fact]
        public void FindDayTakesTheNextPointAndNothingPastTheLast()
        {
            var data = monthly(100, 110, 120);
            // January 20th lies between the first two points and takes the later one, 110. An
            // exact date takes its own point, and a day past the last point gives null.
            Assert.Equal(110, data.FindDay(new DateTime(2021, 1, 20)).Value);
            Assert.Equal(120, data.FindDay(new DateTime(2021, 3, 15)).Value);
            Assert.Null(data.FindDay(new DateTime(2021, 3, 16)));
        }

        [Fact]
        public void SeekDateLandsOnTheLastTradingDayOnOrBeforeTheDateBothWays()
        {
            // Monday 4th to Monday 11th, newest first.
            var history = TestSupport.History("A", 0, new DateTime(2021, 1, 4), 10, 11, 12, 13, 14, 15);
            var saturday = new DateTime(2021, 1, 9);
            // Saturday the 9th falls back to Friday the 8th, whose close is 14. A date past the
            // end lands on the last day, after which there is no next trading day. A date before
            // the start lands on the first day, whose next trading day is Tuesday the 5th.
            Assert.Equal(14, history.SeekDate(ref saturday).closeValue);
            var later = new DateTime(2021, 2, 1);
            Assert.Equal(15, history.SeekDate(ref later).closeValue);
            Assert.Null(history.NextTradingDay());
            var earlier = new DateTime(2020, 12, 1);
            Assert.Equal(10, history.SeekDate(ref earlier).closeValue);
            Assert.Equal(new DateTime(2021, 1, 5), history.NextTradingDay());
        }

        [Fact]
        public void SmaAveragesWhatIsThereUntilThePeriodIsFull()
        {
            var history = TestSupport.History("A", 0, new DateTime(2021, 1, 4), 10, 20, 30, 40);
            history.CalcSMA(3);
            // Oldest first: 10, then the mean of 10 and 20, then full three-day windows.
            Assert.Equal(new[] { 10m, 15m, 20m, 30m }, Enumerable.Range(0, 4).Select(i => history.GetSmaAtLine(3, 3 - i)));
            // Period 5 was never passed to CalcSMA, so reading it throws.
            Assert.Throws<InvalidOperationException>(() => history.GetSmaAtLine(5, 0));
        }

        [Fact]
        public void WeeklyReturnsStepAWeekFromTheAskedDate()
        {
            // Eleven trading days: five at 100 in the week of January 4th, five at 110 the next
            // week, then 99 on Monday the 18th.
            var history = TestSupport.History("A", 0, new DateTime(2021, 1, 4), 100, 100, 100, 100, 100, 110, 110, 110, 110, 110, 99);
            var weekly = history.GetWeeklyReturns(new DateTime(2021, 1, 4), new DateTime(2021, 1, 19));
            // Each return compares a close with the close a week later: 100 to 110 is +10 percent
            // and 110 to 99 is -10 percent. The asked end, the 19th, is past the data, so the last
            // week is dated the 18th.
            Assert.Equal(new[] { 10.0, -10.0 }, weekly.Select(w => Math.Round(w.Percent, 6)));
            Assert.Equal(new DateTime(2021, 1, 18), weekly.Last().TheDate);
        }
    }
}
