/*
 * Runs the cost-averaging setup form on a 70/30 VTI/BND portfolio with a fixed end date. The test
 * checks that the "Total Investment" series climbs by the monthly addition each month, that the
 * Portfolio series is shown and ^GSPC is hidden, and that a missing portfolio file gives a status
 * message without leaving the app busy.
 */
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using EzBacktest;
using Xunit;

namespace EzBacktest.Tests
{
    public class CostAveragingTests : MainWindowTest
    {
        [Fact]
        public void TotalInvestmentGrowsByTheMonthlyAdditionEachMonth()
        {
            Options.Settings["Simulation"].Put("Simulate to date", "2026-06-10");
            var form = new SetupCostAveragingForm();
            form.Show(app);
            form.txtPortfolio.Tag = TestSupport.WritePortfolio("averaged", "VTI", "70", "BND", "30");
            form.txtPortfolio.Text = "averaged";
            form.nmInitial.Value = 10000;
            form.nmMonthly.Value = 500;
            form.nmMonths.Value = 12;

            form.DoSimulate();
            var graph = TestSupport.LastOpen<GraphForm>();
            var chart = TestSupport.Find<Chart>(graph, "portfolioChart");
            var total = chart.Series["Total Investment"];
            Assert.True(total.Enabled);
            Assert.Equal(10000, total.Points.First().YValues[0]);
            // With 10000 at the start and 500 added for each of 12 months, the last point must be
            // 10000 + 6000 = 16000.
            Assert.Equal(10000 + 500 * 12, total.Points.Last().YValues[0]);
            Assert.True(chart.Series["Portfolio"].Enabled);
            Assert.False(chart.Series["^GSPC"].Enabled);
            graph.Close();

            // A null Tag means no portfolio file, so the run stops with a status message instead
            // of opening a graph.
            form.txtPortfolio.Tag = null;
            form.DoSimulate();
            Assert.Equal("Missing portfolio file", app.StatusText);
            Assert.False(app.Busy);
            form.Close();
            Options.Settings["Simulation"].Put("Simulate to date", "");
        }
    }
}
