/*
 * Drives the main window through the shared app from MainWindowTest, the way a user would. The
 * tests type a portfolio into the editor grid, save it and reopen it from the file and from the
 * recent link. They also run a backtest, a correlation matrix, the bull/bear and SMA trader
 * simulations, and reopen a saved graph file. The last test checks that an options change
 * persists. Tests that set "Simulate to date" put it back to empty at their end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Linq;
using EzBacktest;
using Xunit;

namespace EzBacktest.Tests
{
    /// <summary>
    /// The main window's jobs through AppForm and the portfolio editor, as the program joins them.
    /// </summary>
    public class AppFormTests : MainWindowTest
    {
        /// <summary>
        /// Types into a cell as a user does: the cell made current, edited, and left.
        /// </summary>
        static void type(DataGridView grid, int row, int column, string text)
        {
            // EditingControl exists only while the cell is in edit mode, so the cell must be made
            // current and BeginEdit called before the text is set. EndEdit then commits the value,
            // as a user's edit would, instead of writing the cell's Value directly.
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(false);
            grid.EditingControl.Text = text;
            grid.EndEdit();
            TestSupport.Pump(50);
        }

        [Fact]
        public void ANewPortfolioIsTypedSavedAndReopened()
        {
            var editor = app.NewPortfolio();
            var grid = TestSupport.Find<DataGridView>(editor, "grid");
            // Each entry is "ticker:weight", typed into the grid's new row so that each entry adds
            // a row; "vti:50" gives "vti" in column 0 and "50" in column 1. NOSUCH is there to
            // bring up the unknown-ticker status.
            foreach (var line in new[] { "vti:50", "BND:30", "NOSUCH:5" })
            {
                int row = grid.NewRowIndex;
                type(grid, row, 0, line.Split(':')[0]);
                type(grid, row, 1, line.Split(':')[1]);
            }
            Assert.Equal("Unknown ticker: NOSUCH", app.StatusText);
            // Index 2 is the third row typed, the NOSUCH one, so vti and BND remain and GLD goes
            // into the next new row.
            grid.Rows.RemoveAt(2);
            int gld = grid.NewRowIndex;
            type(grid, gld, 0, "GLD");
            // The company name shows in the status as soon as the ticker cell is left, before any
            // weight is typed.
            Assert.Equal("GLD: SPDR Gold Shares", app.StatusText);
            type(grid, gld, 1, "10");

            var lines = editor.Portfolio.Lines;
            // The lowercase "vti" still resolves to its company name, while the ticker itself
            // stays as typed, as the reopened file shows below.
            Assert.Equal(new[] { "Vanguard Total Stock Market", "Vanguard Total Bond Market", "SPDR Gold Shares" }, lines.Select(l => l.CompanyName));
            Assert.True(lines[1].DividendYield > 2);
            // The weights add to 50 + 30 + 10 = 90, so the label shows the remaining 10% as cash.
            Assert.Equal("Cash: 10%", TestSupport.Find<Label>(editor, "lblCash").Text);

            var path = Path.Combine(TestSupport.Folder, "three funds.xpfl");
            editor.Portfolio.Path = path;
            editor.Title = "three funds";
            // SaveActive acts on the active child, so the editor is activated first; the path and
            // title were set just above.
            editor.Activate();
            app.SaveActive(false);
            editor.Close();

            app.OpenFile(path);
            var reopened = (PortfolioForm)app.ActiveMdiChild;
            // The reopened window takes its title from the file name "three funds.xpfl" without
            // the extension.
            Assert.Equal("three funds", reopened.Text);
            Assert.Equal(new[] { "vti", "BND", "GLD" }, reopened.Portfolio.Lines.Select(l => l.Ticker));
            Assert.Equal("SPDR Gold Shares", reopened.Portfolio.Lines[2].CompanyName);
            reopened.Close();

            // After the save and reopen, the file is first in the welcome screen's recent list.
            // The click is raised through OnLinkClicked with the link's first Link, and it opens
            // the three-line portfolio again.
            Assert.True(app.welcome.lnkRecent1.Visible);
            Assert.Equal("three funds", app.welcome.lnkRecent1.Text);
            TestSupport.Raise(app.welcome.lnkRecent1, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(app.welcome.lnkRecent1.Links[0]));
            Assert.Equal(3, ((PortfolioForm)app.ActiveMdiChild).Portfolio.Lines.Count);
            app.ActiveMdiChild.Close();
        }

        [Fact]
        public void ABacktestAndACorrelationMatrixRunFromTheActivePortfolio()
        {
            // WritePortfolio takes a name followed by ticker and weight pairs.
            app.OpenFile(TestSupport.WritePortfolio("stocks and bonds", "VTI", "60", "IEF", "40"));
            app.cboRule.SelectedItem = RebalanceRule.Yearly;
            app.cboMonths.Text = "24";
            // An end whose start two years back is a trading day, so no notice box opens.
            Options.Settings["Simulation"].Put("Simulate to date", "2026-06-10");
            // Each of the two runs below must add exactly one to the usage count, hence usage + 2
            // at the end.
            int usage = Program.usageCount;
            Backtest.PriorityNotifications.Clear();

            app.Backtest_Click(null, null);
            var graph = TestSupport.LastOpen<GraphForm>();
            Assert.Equal("stocks and bonds Graph Result - EzBackTest", graph.Text);
            var chart = TestSupport.Find<Chart>(graph, "portfolioChart");
            // 24 months back from 2026-06-10 is 2024-06-10, which must be the chart's first point.
            Assert.Equal(new DateTime(2024, 6, 10), DateTime.FromOADate(chart.Series["Portfolio"].Points.First().XValue));
            Assert.Equal("Months shown: 24", TestSupport.Find<Label>(graph, "lblMonths").Text);
            graph.Close();


            app.Correlation_Click(null, null);
            var matrix = TestSupport.LastOpen<HtmlForm>();
            Assert.Equal("Correlation Matrix: stocks and bonds", matrix.Text);
            // The VTI row's own cell holds "*" rather than a number.
            Assert.Contains("<th>VTI</th><td>*</td><td>", matrix.Html);
            matrix.Close();
            Assert.Equal(usage + 2, Program.usageCount);
            app.ActiveMdiChild.Close();

            // A portfolio that holds the index, named in other letters.
            app.OpenFile(TestSupport.WritePortfolio("index too", "^gspc", "50", "VTI", "50"));
            app.Backtest_Click(null, null);
            graph = TestSupport.LastOpen<GraphForm>();
            Assert.Equal("index too Graph Result - EzBackTest", graph.Text);
            graph.Close();
            app.ActiveMdiChild.Close();
            // This restores the empty setting so that later tests are not bound to the fixed end
            // date.
            Options.Settings["Simulation"].Put("Simulate to date", "");
        }

        [Fact]
        public void TheBullBearAndSmaTraderFormsSimulateAPortfolio()
        {
            var stocks = TestSupport.WritePortfolio("bull", "VTI", "90");
            var bonds = TestSupport.WritePortfolio("bear", "BND", "90");

            var bullBear = new BullBearSimSetupForm();
            bullBear.Show(app);
            // The simulation reads the portfolio files from the text boxes' Tag; the bull/bear
            // form needs no Text.
            bullBear.txtBullPortfolio.Tag = stocks;
            TestSupport.Find<TextBox>(bullBear, "txtBearPortfolio").Tag = bonds;
            bullBear.DoSimulate();
            var graph = TestSupport.LastOpen<GraphForm>();
            Assert.Equal("Bull/Bear strategy simulation", graph.PortfolioTitle);
            Assert.True(TestSupport.Find<Chart>(graph, "portfolioChart").Series["Sma2"].Points.Count > 200);
            graph.Close();
            bullBear.Close();

            var trader = new SetupSmaTraderForm();
            trader.Show(app);
            trader.txtBullPortfolio.Tag = stocks;
            // The SMA trader's graph title joins "SMA Trader" with this Text, giving "SMA Trader
            // bull".
            trader.txtBullPortfolio.Text = "bull";
            trader.DoSimulate();
            graph = TestSupport.LastOpen<GraphForm>();
            Assert.Equal("SMA Trader bull", graph.PortfolioTitle);
            // At least one portfolio point must carry a triangle marker.
            Assert.Contains(TestSupport.Find<Chart>(graph, "portfolioChart").Series["Portfolio"].Points, p => p.MarkerStyle == MarkerStyle.Triangle);
            graph.Close();
            trader.Close();
            // The form-driven runs must leave the main window no longer busy.
            Assert.False(app.Busy);
        }

        [Fact]
        public void ASavedGraphReopensFromTheMainWindow()
        {
            var allocation = PortfolioFile.FromFile(TestSupport.WritePortfolio("graph source", "GLD", "70"));
            // Two points going from 1000 to 1100 give (1100 - 1000) / 1000 = 10%, the value the
            // returns label must show.
            var points = new PortfolioDataPoints() { AvgDivYield = 0, ReallocationFreqOption = "Never", Points = new[] {
                new PortfolioDayPoint { TheDate = new DateTime(2021, 1, 4), Value = 1000, SpyRelative = 1000 },
                new PortfolioDayPoint { TheDate = new DateTime(2021, 7, 6), Value = 1100, SpyRelative = 1050 } } };
            // A graph file is XML with a PortfolioGraph root holding a Title attribute, the
            // allocation element and the points element. OpenFile opens it in a GraphForm.
            var doc = new XDocument(new XElement("PortfolioGraph", new XAttribute("Title", "Gold"), allocation.ToXmlAllocationDataElement(), points.ToXElement()));
            var path = Path.Combine(TestSupport.Folder, "gold.xPortfolioGraph");
            doc.Save(path);

            app.OpenFile(path);
            var graph = TestSupport.LastOpen<GraphForm>();
            Assert.Equal("Gold", graph.PortfolioTitle);
            Assert.Equal("Returns: 10.00%", TestSupport.Find<Label>(graph, "lblReturns").Text);
            // Pie labels put the weight before the ticker; the GLD slice is point 1.
            Assert.Equal("70 GLD", TestSupport.Find<Chart>(graph, "pieChart").Series[0].Points[1].AxisLabel);
            graph.Close();
        }

        [Fact]
        public void AnOptionsChangeSurvivesARestart()
        {
            // FreshSettings gives the settings path, and calling it again at the end resets the
            // settings for other tests.
            var path = TestSupport.FreshSettings();
            var options = new OptionsForm();
            var grid = TestSupport.Find<DataGridView>(options, "grid");
            // Column 1 holds the setting's key and column 2 its value, which defaults to "100000".
            var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "startValue");
            Assert.Equal("100000", row.Cells[2].Value);
            row.Cells[2].Value = "5000";
            options.SaveSettings();
            options.Close();

            // Loading a new SettingsFile from the same path stands for a restart, so the 5000 must
            // have been written to disk by SaveSettings.
            Options.Settings = new SettingsFile(path);
            Assert.Equal("5000", Options.Settings.Get("Backtest", "startValue", "100000"));
            TestSupport.FreshSettings();
        }
    }
}
