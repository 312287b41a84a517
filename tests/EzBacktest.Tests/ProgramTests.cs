/*
 * Checks that settings survive a reload, that the PSO optimizer lands near a known minimum, and
 * that a portfolio file saves and loads. The settings test starts from TestSupport.FreshSettings
 * and calls it again at its end, so later tests see defaults.
 */
using System;
using System.IO;
using System.Linq;
using EzBacktest;
using Xunit;

namespace EzBacktest.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ASettingPutSurvivesAReloadAndAGetKeepsItsDefault()
        {
            TestSupport.Start();
            var path = TestSupport.FreshSettings();
            Options.Settings["Simulation"].PutFlag("Reinvest dividends", false);
            // Starting from a fresh file, adding 3 gives 3.
            Program.usageCount = Program.usageCount + 3;
            // Reading the index ticker returns its default and also writes it into the results
            // section, as the Has check after the reload shows.
            Assert.Equal("^GSPC", Backtest.CompareIndexTicker);

            // A new SettingsFile on the same path rereads what was written.
            Options.Settings = new SettingsFile(path);
            Assert.False(Options.ReinvestDividends);
            Assert.Equal(3, Program.usageCount);
            Assert.True(Options.Settings["results"].Has("IndexTicker"));
            // With no date stored, the simulation end date is today. A stored date in
            // year-month-day form is then read back.
            Assert.Equal(DateTime.Today, Options.SimulateToDate);
            Options.Settings["Simulation"].Put("Simulate to date", "2020-06-30");
            Assert.Equal(new DateTime(2020, 6, 30), Options.SimulateToDate);
            TestSupport.FreshSettings();
        }

        [Fact]
        public void PsoRunWithItsDefaultsComesCloseToTheMinimum()
        {
            var pso = new PSO();
            Assert.InRange(pso.Run(), 3.0, 3.001);
            // Every coordinate of the best position lies within 0.05 of zero.
            Assert.All(pso.bestGlobalPosition, x => Assert.InRange(x, -0.05, 0.05));

            // Bounds wholly below zero, with the best at the lower edge.
            pso = new PSO() { MinX = new double[] { -100, -100 }, MaxX = new double[] { -50, -50 }, OptimzeFunction = x => 3 + (x[0] + 100) * (x[0] + 100) + (x[1] + 100) * (x[1] + 100) };
            // The minimum, 3, sits at the corner (-100, -100) on the lower bounds.
            Assert.InRange(pso.Run(), 3.0, 3.001);
        }

        [Fact]
        public void PortfolioFileSaveAndLoadKeepTheValidLinesOnly()
        {
            var file = new PortfolioFile() { Title = "Mixed" };
            file.Lines.Add(new PortfolioFileLine { Ticker = "VTI", PercentAllocationTxt = "60", CompanyName = "Total", DividendYield = 1.8m, Note = "core" });
            // The blank ticker and the non-numeric allocation "zero" are dropped on save.
            file.Lines.Add(new PortfolioFileLine { Ticker = "", PercentAllocationTxt = "10", Note = "" });
            file.Lines.Add(new PortfolioFileLine { Ticker = "BND", PercentAllocationTxt = "zero", Note = "" });
            file.Lines.Add(new PortfolioFileLine { Ticker = "IEF", PercentAllocationTxt = "25", DividendYield = 2.5m, Note = "" });
            var path = Path.Combine(TestSupport.Folder, "mixed.xpfl");
            file.Save(path);

            var loaded = PortfolioFile.FromFile(path);
            Assert.Equal("Mixed", loaded.Title);
            Assert.Equal(new[] { "VTI", "IEF" }, loaded.Lines.Select(l => l.Ticker));
            Assert.Equal("core", loaded.Lines[0].Note);
            // Cash is 100 less the kept 60 and 25; the dropped lines add nothing.
            Assert.Equal(15m, loaded.Cash);
            // Yields weighted by allocation over the whole 100 percent.
            Assert.Equal((60 * 1.8m + 25 * 2.5m) / 100, loaded.GetAvgYld());
        }
    }
}
