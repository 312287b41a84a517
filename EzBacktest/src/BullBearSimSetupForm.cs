/*
 * Collects the settings for a bull/bear switching backtest, runs it and opens the result in a
 * chart window. Each file link stores the chosen portfolio's full path in its text box's Tag. The
 * Simulate button then loads those files and gathers the numeric and signal settings into
 * SimulateBullBearParams. It downloads price history for every ticker involved plus the sentiment
 * ticker, then passes the history to Backtest.SimulateBullBear. The main form is marked busy and
 * the button is disabled for the run; the verification-failure, success and fall-through routes
 * each restore both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.IO;

namespace EzBacktest
{
    public partial class BullBearSimSetupForm : Form
    {
        static SetupNoteMarkerHandler _setupGraphNoteMarker;
        
        public BullBearSimSetupForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer's fixed items with one label per enum value, in Enum.GetValues
        /// order. Item i must therefore match enum value i for the index casts here and in
        /// DoSimulate to pick the right signal. Setting SelectedIndex to 0 after Clear raises
        /// SelectedIndexChanged, which sets the visibility of the seasonal group.
        /// </summary>
        private void BullBearSimSetupForm_Load(object sender, EventArgs e)
        {
            cboSignal.Items.Clear();
            foreach (var signal in Enum.GetValues(typeof(BullBearSignal)))
                cboSignal.Items.Add(BullBearSignalNames.SignalName((BullBearSignal)signal));
            cboSignal.SelectedIndex = 0;
            txtSentimentTicker.Text = Backtest.CompareIndexTicker;
        }

        /// <summary>
        /// Any exception, including one thrown by the callback, becomes a high-priority notice and
        /// the simulation goes on. When FromFile fails, nothing is added to loadedFiles and the
        /// callback doesn't run. That setup field then keeps the value SimulateBullBearParams
        /// started with.
        /// </summary>
        private void loadPortfolioFile(
            string path,
            string portfolioDesc,
            ref List<PortfolioFile> loadedFiles,
            Action<PortfolioFile> onLoadedSuccessfully,
            NotifyHandler notify)
        {
            try
            {
                PortfolioFile pf = PortfolioFile.FromFile(path);
                loadedFiles.Add(pf);
                onLoadedSuccessfully(pf);
            }
            catch
            {
                notify(String.Format("Missing {0} file, will assume cash", portfolioDesc), 250, NotifyPriority.High);
            }
        }


        public void DoSimulate()
        {
            Program.MainForm.Busy = true;
            btnSimulate.Enabled = false;
            var simulationSetup = new SimulateBullBearParams();
            simulationSetup.Signal = (BullBearSignal)cboSignal.SelectedIndex;
            var notify = Backtest.createNotifyFunc(Program.MainForm);
            var loadedFiles = new List<PortfolioFile>();
            // Captured by the bull callback so showResults can hand the bull allocation to the
            // graph. It stays null when the bull file fails to load.
            PortfolioFile bullFile = null;

            loadPortfolioFile(
                (string)txtBullPortfolio.Tag,
                "bull",
                ref loadedFiles,
                (pf) =>
                {
                    simulationSetup.Bull = pf.Lines;
                    bullFile = pf;
                },
                notify);

            loadPortfolioFile(
                (string)txtBearPortfolio.Tag,
                "bear",
                ref loadedFiles,
                (pf) =>
                {
                    simulationSetup.Bear = pf.Lines;
                },
                notify);

            simulationSetup.UseUncertainty = chkUseUncertainty.Checked;
            // The uncertainty file is read only when the box is checked, but UncertaintyDays is
            // copied below in either case.
            if (simulationSetup.UseUncertainty)
            {
                loadPortfolioFile(
                    (string)txtUncertaintyPortfolio.Tag,
                    "uncertainty",
                    ref loadedFiles,
                    (pf) =>
                    {
                        simulationSetup.Uncertainty = pf.Lines;
                    },
                    notify);
            }

            simulationSetup.UncertaintyDays = (int)nmUncertaintyDays.Value;
            simulationSetup.MovingAvg1      = (int)nmAvg1.Value;
            simulationSetup.MovingAvg2      = (int)nmAvg2.Value;
            simulationSetup.SignalTicker    = txtSentimentTicker.Text;
            simulationSetup.SeasonalBearMonthStart = Convert.ToInt32(nmSeasonalBearStart.Value);
            simulationSetup.SeasonalBearMonthEnd   = Convert.ToInt32(nmSeasonalBearEnd.Value);

            notify("Setting up history downloading", 50, NotifyPriority.Low);
            // Keeps each ticker once, ignoring case, in load order: bull, bear, then uncertainty.
            // When two files list the same ticker, the first file's line is the one sent to the
            // download. For example, 'spy' in the bull file and 'SPY' in the bear file give one
            // entry, the bull line.
            var tickersHistToDownload = new Dictionary<string, PortfolioFileLine>(StringComparer.InvariantCultureIgnoreCase);
            foreach (PortfolioFile file in loadedFiles)
            {
                foreach (PortfolioFileLine line in file.Lines)
                    if (!tickersHistToDownload.ContainsKey(line.Ticker))
                        tickersHistToDownload.Add(line.Ticker, line);
            }
            // The sentiment ticker drives the signal, so it is downloaded even when no portfolio
            // holds it. The added line gives it an allocation text of 1.
            if (!tickersHistToDownload.ContainsKey(simulationSetup.SignalTicker))
                tickersHistToDownload.Add(simulationSetup.SignalTicker, new PortfolioFileLine()
                {
                    Ticker = simulationSetup.SignalTicker,
                    PercentAllocationTxt = "1"
                });

            // Asks for 120 months ending yesterday. Both bounds are passed by ref, so the download
            // and verification calls can change the range that the simulation then receives.
            var maxTime = DateTime.Today.AddDays(-1);
            var minTime = maxTime.AddMonths(-120);
            var tickersHist = Backtest.DownloadHistory(tickersHistToDownload.Values, notify, ref maxTime, ref minTime, false);
            // This early return skips the cleanup at the end of the method, so the busy state is
            // undone here.
            if (!Backtest.VerifyDownloadedHistory(notify, ref minTime, ref maxTime, tickersHist))
            {
                Program.MainForm.Busy = false;
                btnSimulate.Enabled = true;
                return;
            }

            IEnumerable<PortfolioDayPoint> graphPts;
            try
            {
                graphPts = Backtest.SimulateBullBear(
                    tickersHist,
                    ref minTime,
                    ref maxTime,
                    simulationSetup,
                    notify);
                // A null result shows no graph and falls through to the shared cleanup below.
                if (graphPts != null)
                {
                    Program.MainForm.Busy = false;
                    btnSimulate.Enabled = true;
                    notify("Simulated Bull/Bear strategy:" + txtBullPortfolio.Text + "/" + txtBearPortfolio.Text, 1, NotifyPriority.Low);
                    showResults(graphPts, bullFile);
                    return;
                }
            }
            catch
            {
                notify("failed to simulate!", 10, NotifyPriority.High);
            }

            // Reached after a null result or a caught exception. It restores the state set at the
            // top of the method.
            Program.MainForm.Busy = false;
            btnSimulate.Enabled = true;
        }

        private void showResults(IEnumerable<PortfolioDayPoint> graphPts, PortfolioFile bullFile)
        {
            var frm = new GraphForm();
            // Marks each point by its Note, compared case-sensitively. Exactly 'Bull' gets a green
            // triangle, exactly 'Bear' a pink cross, and any other note, including null, a yellow
            // star. The note also becomes the tooltip.
            frm.SetupNoteMarker = new SetupNoteMarkerHandler((pt, graphPt) =>
            {
                if (pt.Note == "Bull")
                {
                    graphPt.MarkerStyle = MarkerStyle.Triangle;
                    graphPt.MarkerColor = System.Drawing.Color.LightGreen;
                }
                else if (pt.Note == "Bear")
                {
                    graphPt.MarkerStyle = MarkerStyle.Cross;
                    graphPt.MarkerColor = System.Drawing.Color.Pink;
                }
                else
                {
                    graphPt.MarkerStyle = MarkerStyle.Star5;
                    graphPt.MarkerColor = System.Drawing.Color.Yellow;
                }
                graphPt.MarkerSize = 11;
                graphPt.ToolTip = pt.Note;
            });
            frm.SetAllocation(bullFile);
            frm.AllowSma1 = true;
            frm.AllowSma2 = true;
            frm.SetPortfolioPts(new PortfolioDataPoints()
            {
                Points = graphPts.ToArray(),
                AvgDivYield = 0,
                ReallocationFreqOption = "Bull/Bear simulation, bull-file:" + txtBullPortfolio.Text + ", bear-file:" + txtBearPortfolio.Text
            });
            frm.PortfolioTitle = "Bull/Bear strategy simulation";
            frm.Show();
            frm.Focus();
        }

        private void selectFile(TextBox txtBox, string portfolioDesc)
        {
            var dlg = new OpenFileDialog();
            Program.MainForm.VerifyLastFilesDir();
            dlg.InitialDirectory = Program.MainForm.LastFilesDir;
            dlg.Filter = PortfolioFile.FileFilter;
            dlg.Title = "Select " + portfolioDesc + " portfolio";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The box shows only the file name without its extension, while Tag keeps the full
                // path that DoSimulate reads. Cancelling the dialog leaves both unchanged.
                txtBox.Text = Path.GetFileNameWithoutExtension(dlg.FileName);
                txtBox.Tag = dlg.FileName;
            }
        }

        private void lnkSelectBullFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            selectFile(txtBullPortfolio, "bull");
        }

        private void lnkSelectBearFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            selectFile(txtBearPortfolio, "bear");
        }

        private void lnkSelectUncetaintyFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            selectFile(txtUncertaintyPortfolio, "uncertainty");

        }

        private void btnSimulate_Click(object sender, EventArgs e)
        {
            DoSimulate();
        }

        private void cboSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            var sel = (BullBearSignal)cboSignal.SelectedIndex;
            // The month settings are shown only for the Seasonal signal, though DoSimulate copies
            // them into the setup for every signal.
            grpSeasonal.Visible = sel == BullBearSignal.Seasonal;
        }
    }
}
