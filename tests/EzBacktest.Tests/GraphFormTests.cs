/*
 * Opens GraphForm on hand-built series and reads back its labels and chart series to check the
 * figures it derives. show gives the form a one-line allocation, the points and a title, then
 * shows it and calls TestSupport.Pump before anything is read. Controls are reached by their names
 * through TestSupport.Find. Each test closes or disposes the forms it makes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using EzBacktest;
using Xunit;

namespace EzBacktest.Tests
{
    /// <summary>
    /// The graph window on known series, drawn through the chart stand-in.
    /// </summary>
    public class GraphFormTests : MainWindowTest
    {
        static GraphForm show(PortfolioDayPoint[] points, decimal avgYield = 0)
        {
            var graph = new GraphForm();
            graph.SetAllocation(PortfolioFile.FromAllocationLines(new[] { new PortfolioFileLine { Ticker = "VTI", PercentAllocationTxt = "80" } }));
            graph.SetPortfolioPts(new PortfolioDataPoints() { Points = points, AvgDivYield = avgYield, ReallocationFreqOption = "Never" });
            graph.PortfolioTitle = "Known";
            graph.Show();
            TestSupport.Pump(600);
            return graph;
        }

        /// <summary>
        /// Daily points from the given start, with the index column held flat at 100.
        /// </summary>
        static PortfolioDayPoint[] daily(DateTime start, params decimal[] values)
        {
            return values.Select((v, i) => new PortfolioDayPoint { TheDate = start.AddDays(i), Value = v, SpyRelative = 100 }).ToArray();
        }

        static string label(GraphForm graph, string name)
        {
            return TestSupport.Find<Label>(graph, name).Text;
        }

        [Fact]
        public void TheFiguresOfAKnownSeries()
        {
            // From 100 to 121 over 730 days, beside an index from 100 to 110.
            var start = new DateTime(2019, 1, 1);
            // 731 daily points, from January 1st 2019 to December 31st 2020, both lines rising
            // straight.
            var points = Enumerable.Range(0, 731).Select(i => new PortfolioDayPoint { TheDate = start.AddDays(i), Value = 100 + 21m * i / 730, SpyRelative = 100 + 10m * i / 730 }).ToArray();
            var graph = show(points, 1.5m);

            // January 1st 2019 to December 31st 2020 is 23 whole months, since the 1st of a 24th
            // month is never reached.
            Assert.Equal("Months shown: 23", label(graph, "lblMonths"));
            Assert.Equal("Returns: 21.00%", label(graph, "lblReturns"));
            // 21 percent over two years annualizes to 10 percent, because 1.10 squared is 1.21.
            Assert.Equal("Annualized Returns: 10.00%", label(graph, "lblAnReturns"));
            // The index gains 10 percent, and 21 minus 10 gives 11.
            Assert.Equal("Outperform ^GSPC:11.00%", label(graph, "lblOutperform"));
            Assert.Equal("Avg Dividend Yield: 1.50%", label(graph, "lblAvgYield"));
            Assert.StartsWith("Standard Deviation: 0.", label(graph, "lblStdDev"));
            // The Sharpe figure can come later than the other labels. The test polls up to 40
            // times, pumping 50 each time, while the label still has no number.
            for (int i = 0; i < 40 && label(graph, "lblSharpe") == "Sharpe Ratio:"; i++)
                TestSupport.Pump(50);
            Assert.Matches(@"^Sharpe Ratio:\d+\.\d\d$", label(graph, "lblSharpe"));
            graph.Close();
        }

        [Fact]
        public void DeclinesMarkEachPeakToTroughAndTheLastOne()
        {
            var graph = show(daily(new DateTime(2021, 3, 1), 100, 110, 120, 100, 90, 95, 130, 125));
            TestSupport.Find<CheckBox>(graph, "chkShowDeclines").Checked = true;

            var declines = TestSupport.Find<Chart>(graph, "portfolioChart").Series["Declines"];
            Assert.True(declines.Enabled);
            // Two declines: 120 to 90 is 25 percent, and 130 to 125, still open at the end, is
            // 3.846 percent, shown to one decimal.
            Assert.Equal(new[] { "%25.0", "%3.8" }, declines.Points.Where(p => p.Label != null).Select(p => p.Label));
            // Each decline is its peak point and trough point, followed by a NaN point that breaks
            // the line before the next decline.
            Assert.Equal(new double[] { 120, 90, double.NaN, 130, 125, double.NaN }, declines.Points.Select(p => p.YValues[0]));
            graph.Close();

            // A series that never declined shows none.
            graph = show(daily(new DateTime(2021, 3, 1), 100, 110, 120));
            TestSupport.Find<CheckBox>(graph, "chkShowDeclines").Checked = true;
            Assert.Empty(TestSupport.Find<Chart>(graph, "portfolioChart").Series["Declines"].Points);
            graph.Close();
        }

        [Fact]
        public void TheOtherSeriesTakesNewPointsUnderItsNewName()
        {
            var graph = new GraphForm() { AllowOther = true, OtherSeriesName = "Total Investment" };
            var points = daily(new DateTime(2021, 3, 1), 100, 110, 120);
            graph.SetPortfolioPts(new PortfolioDataPoints() { Points = points, ReallocationFreqOption = "Never" });
            // A second, shorter series replaces the first: the named series holds 2 points, not 3
            // plus 2.
            graph.SetPortfolioPts(new PortfolioDataPoints() { Points = points.Take(2).ToArray(), ReallocationFreqOption = "Never" });

            Assert.Equal(2, TestSupport.Find<Chart>(graph, "portfolioChart").Series["Total Investment"].Points.Count);
            // The form was never shown, so it is disposed rather than closed.
            graph.Dispose();
        }

        [Fact]
        public void TheMouseSelectionMeasuresTheChangeAndTheCursorNamesTheDay()
        {
            var points = daily(new DateTime(2021, 3, 1), 100, 110, 120, 100, 90, 95, 130, 125);
            var graph = show(points);
            var chart = TestSupport.Find<Chart>(graph, "portfolioChart");

            // A left-button drag from the chart's left edge to its right edge selects the whole
            // series. The drag goes through the chart's OnMouseDown, OnMouseMove and OnMouseUp,
            // named to TestSupport.Raise.
            TestSupport.Raise(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 100, 0));
            TestSupport.Raise(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, chart.Width - 1, 100, 0));
            TestSupport.Raise(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, chart.Width - 1, 100, 0));
            TestSupport.Pump(400);

            var measure = chart.Series["SelectMeasure"];
            Assert.True(measure.Enabled);
            // From the first value, 100, to the last, 125, the change is 25 percent.
            Assert.Equal(new[] { "%25.0", "%0.0" }, measure.Points.Where(p => p.Label != null).Select(p => p.Label));
            // With the cursor left at the right edge, the day label names the last day and its
            // value of 125, with the date in the current culture's short form.
            Assert.StartsWith(points.Last().TheDate.ToShortDateString() + " $125.00", label(graph, "lblDayValue"));
            graph.Close();
        }
    }
}
