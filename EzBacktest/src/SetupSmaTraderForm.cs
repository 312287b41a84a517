/*
 * Collects the settings for an SMA trader backtest: a portfolio file, two moving-average periods,
 * a signal choice, and optional limits on allocation, minimum cash and holding time. DoSimulate
 * gathers these into SimulateBullBearParams, downloads price history for the portfolio tickers
 * plus the compare index, runs Backtest.SimulateSmaTrader, and opens a GraphForm whose markers
 * show buys and sells. The chosen portfolio path goes from the file dialog into the text box Tag,
 * where DoSimulate reads it. SimulateBullBearParams also holds isBull and isBear, which judge the
 * signal ticker's history at its current line under the chosen signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using YahooFinanceGate;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

namespace EzBacktest
{
	public class SetupSmaTraderForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnSimulate;
        private ComboBox cboSignal;
        private NumericUpDown nmAvg2;
        private NumericUpDown nmAvg1;
        private Label label7;
        private Label label6;
        private Label label5;
        private LinkLabel lnkSelectBullFile;
        private Label label1;
        public TextBox txtBullPortfolio;
        private CheckBox chkForceAlloc;
        private NumericUpDown nmForceAlloc;
        private CheckBox chkMinCash;
        private NumericUpDown nmMinCash;
        private NumericUpDown nmForceSellMonths;
        private CheckBox chkForceSellMonths;
        private Label label2;

        public SetupSmaTraderForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the signal list from the enum in declared order, leaving out Seasonal, and
        /// preselects the second entry. These names replace the fixed list set up in
        /// InitializeComponent.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            cboSignal.Items.Clear();
            foreach (BullBearSignal val in Enum.GetValues(typeof(BullBearSignal)))
            {
                if (val != BullBearSignal.Seasonal)
                {
                    cboSignal.Items.Add(BullBearSignalNames.SignalName(val));
                }
            }
            cboSignal.SelectedIndex = 1;
        }

        /// <summary>
        /// Shared file picker. On OK, the box shows the bare file name and its Tag keeps the full
        /// path, which DoSimulate reads. On cancel, both are left as they were. LastFilesDir is
        /// read only after VerifyLastFilesDir has been called.
        /// </summary>
        internal static void selectFile(TextBox txtBox, string portfolioDesc)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            Program.MainForm.VerifyLastFilesDir();
            ofd.InitialDirectory = Program.MainForm.LastFilesDir;
            ofd.Filter = PortfolioFile.FileFilter;
            ofd.Title = "Select " + portfolioDesc + " portfolio";
            if (ofd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            txtBox.Text = Path.GetFileNameWithoutExtension(ofd.FileName);
            txtBox.Tag = ofd.FileName;
        }
        private void lnkSelectBullFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            selectFile(txtBullPortfolio, "select portfolio");
        }

		/// <summary>
		/// Loads one portfolio file, adds it to loadedFiles, then hands it to the callback. Any
		/// exception, including one thrown by the callback, produces the same high-priority
		/// "missing file" notice, and the caller carries on without that file.
		/// </summary>
		void loadPortfolioFile(string path, string portfolioDesc, ref List<PortfolioFile> loadedFiles
			, Action<PortfolioFile> onLoadedSuccessfully, NotifyHandler notify)
		{
			try
			{
				var file = PortfolioFile.FromFile(path);
				loadedFiles.Add(file);
				onLoadedSuccessfully(file);
			}
			catch
			{
				notify("Missing " + portfolioDesc + " file, will assume cash", 250, NotifyPriority.High);
			}
		}

		/// <summary>
		/// Runs the whole simulation on the calling thread: it reads the controls, loads the
		/// portfolio, downloads and checks history, simulates, then shows the graph. Each of its
		/// four exits clears MainForm.Busy and re-enables the Simulate button.
		/// </summary>
		public void DoSimulate()
		{
			Program.MainForm.Busy = true;
			btnSimulate.Enabled = false;

			var simulationSetup = new SimulateBullBearParams();
			// The selected list position is cast straight to the enum, so the list order built in
			// OnLoad must follow the enum's declared order.
			simulationSetup.Signal = (BullBearSignal)cboSignal.SelectedIndex;

			NotifyHandler notify = Backtest.createNotifyFunc(Program.MainForm);
			List<PortfolioFile> loadedFiles = new List<PortfolioFile>();

			PortfolioFile bullFile = null;
			// Tag is null until a file has been picked. Bull and bullFile are assigned only when
			// loading succeeds, so otherwise both stay null, and showResults receives null.
			loadPortfolioFile((string)txtBullPortfolio.Tag, "bull", ref loadedFiles, (file) =>
			{
				simulationSetup.Bull = file.Lines;
				bullFile = file;
			}, notify);

			// Bear and Uncertainty are left unset here.
			simulationSetup.UseUncertainty = false;
			simulationSetup.UncertaintyDays = 30;
			simulationSetup.MovingAvg1 = (int)nmAvg1.Value;
			simulationSetup.MovingAvg2 = (int)nmAvg2.Value;

			//always the compare index as signal
			simulationSetup.SignalTicker = Backtest.CompareIndexTicker;
			simulationSetup.DoForceAlloc = chkForceAlloc.Checked;
			simulationSetup.ForceAllocPercent = nmForceAlloc.Value;
			simulationSetup.DoForceMinCash = chkMinCash.Checked;
			simulationSetup.ForceMinCash = nmMinCash.Value;
			simulationSetup.DoForceSellMonths = chkForceSellMonths.Checked;
			simulationSetup.ForceSellMonths = nmForceSellMonths.Value;

			notify("Setting up history downloading", 50, NotifyPriority.Low);
			// Merges the tickers from every loaded file, ignoring case. A ticker listed more than
			// once is downloaded once, and the first line seen is kept.
			var allFileLines = new Dictionary<string, PortfolioFileLine>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var file in loadedFiles)
			{
				foreach (var line in file.Lines)
				{
					if (!allFileLines.ContainsKey(line.Ticker))
					{
						allFileLines.Add(line.Ticker, line);
					}
				}
			}
			// The signal ticker needs history too. If no portfolio line names it, a placeholder
			// line with allocation text "1" is added so that it gets downloaded.
			if (!allFileLines.ContainsKey(simulationSetup.SignalTicker))
			{
				allFileLines.Add(simulationSetup.SignalTicker, new PortfolioFileLine() { Ticker = simulationSetup.SignalTicker, PercentAllocationTxt = "1" });
			}

			// History ends at yesterday, not today.
			var endDt = DateTime.Today.AddDays(-1);
			//overfill startDt to make sure you have enough starting data
			var startDt = endDt.AddMonths(-120); //<-- enough to please 200 day sma and 30 percent over 1 month

			// The dates are passed by ref, so the download and verify calls may change them, and
			// every later step sees the changed range.
			var hists = Backtest.DownloadHistory(allFileLines.Values, notify
				, ref endDt, ref startDt, false);

			var downloaded = Backtest.VerifyDownloadedHistory(notify, ref startDt, ref endDt, hists);
			if (!downloaded)
			{
				Program.MainForm.Busy = false;
				btnSimulate.Enabled = true;
				return;
			}

			IEnumerable<PortfolioDayPoint> graphPts;

			// A null result is treated as an error and ends without a further notice from this
			// method. An exception gets a high-priority "failed to simulate" notice.
			try
			{
				graphPts = Backtest.SimulateSmaTrader(hists
					, ref startDt, ref endDt
					, simulationSetup, notify);
				if (graphPts == null)
				{
					//there was some sort of error
					Program.MainForm.Busy = false;
					btnSimulate.Enabled = true;
					return;
				}

			}
			catch
			{
				notify("failed to simulate!", 10, NotifyPriority.High);
				Program.MainForm.Busy = false;
				btnSimulate.Enabled = true;
				return;
			}
			Program.MainForm.Busy = false;
			btnSimulate.Enabled = true;
			notify("Simulated SMA Trader:" + txtBullPortfolio.Text, 1, NotifyPriority.Low);
			showResults(graphPts, bullFile);
		}
		
		/// <summary>
		/// Opens a non-modal GraphForm for the result.
		/// </summary>
		void showResults(IEnumerable<PortfolioDayPoint> graphPts, PortfolioFile bullFile)
		{
			var graphFrm = new GraphForm();

            // Marker rule: a note containing only "b:" gets a light-green triangle, a note with
            // only "s:" gets a pink cross, and a note with both or neither gets a yellow star.
            // Every marker is size 11 and shows its note as a tooltip.
            graphFrm.SetupNoteMarker = (pt, graphPt) => {
                bool foundB = pt.Note.IndexOf("b:") >= 0;
                bool foundS = pt.Note.IndexOf("s:") >= 0;

                if (foundB && !foundS)
                {
                    graphPt.MarkerStyle = MarkerStyle.Triangle;
                    graphPt.MarkerColor = Color.LightGreen;
                }
                else if (foundS && !foundB)
                {
                    graphPt.MarkerStyle = MarkerStyle.Cross;
                    graphPt.MarkerColor = Color.Pink;
                }
                else
                {
                    graphPt.MarkerStyle = MarkerStyle.Star5;
                    graphPt.MarkerColor = Color.Yellow;
                }
                graphPt.MarkerSize = 11;
                graphPt.ToolTip = pt.Note;
            };

			graphFrm.SetAllocation(bullFile);
			// The options label combines the signal text with both periods, for example "...
			// sma1:35 sma2:200" with the default values.
			graphFrm.SetPortfolioPts(new PortfolioDataPoints()
			{
				Points = graphPts.ToArray(),
				AvgDivYield = 0,
				ReallocationFreqOption = cboSignal.Text + " sma1:" + nmAvg1.Value.ToString("0") + " sma2:" + nmAvg2.Value.ToString("0"),
			});
			graphFrm.PortfolioTitle = "SMA Trader " + txtBullPortfolio.Text;
			graphFrm.Show();
			// Processes pending messages so the newly shown window can paint before Focus is
			// called.
			Application.DoEvents();
			graphFrm.Focus();
		}

        private void btnSimulate_Click(object sender, EventArgs e)
        {
            DoSimulate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The moving-average periods range from 10 to 400, with defaults 35 and
        /// 200. Force-sell months range from 2 to 36, with a default of 12. The signal items listed
        /// here are replaced in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSimulate = new Button();
            this.cboSignal = new ComboBox();
            this.nmAvg2 = new NumericUpDown();
            this.nmAvg1 = new NumericUpDown();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label5 = new Label();
            this.lnkSelectBullFile = new LinkLabel();
            this.txtBullPortfolio = new TextBox();
            this.label1 = new Label();
            this.chkForceAlloc = new CheckBox();
            this.nmForceAlloc = new NumericUpDown();
            this.chkMinCash = new CheckBox();
            this.nmMinCash = new NumericUpDown();
            this.nmForceSellMonths = new NumericUpDown();
            this.chkForceSellMonths = new CheckBox();
            this.label2 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmForceAlloc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmMinCash)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmForceSellMonths)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSimulate
            // 
            this.btnSimulate.Location = new Point(165, 240);
            this.btnSimulate.Name = "btnSimulate";
            this.btnSimulate.Size = new Size(237, 37);
            this.btnSimulate.TabIndex = 14;
            this.btnSimulate.Text = "Simulate!";
            this.btnSimulate.UseVisualStyleBackColor = true;
            this.btnSimulate.Click += new EventHandler(this.btnSimulate_Click);
            // 
            // cboSignal
            // 
            this.cboSignal.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboSignal.FormattingEnabled = true;
            this.cboSignal.Items.AddRange(new object[] {
                "Price crosses moving average 2",
                "Moving average 1 crosses moving average 2",
                "Bull: cross SMA 1, Bear: SMA 1 crosses SMA 2",
                "Bear: cross SMA 1, Bull: SMA 1 crosses SMA 2",
                "Bull: cross SMA 2, Bear: SMA 1 crosses SMA 2",
                "Bull: cross SMA 2, Bear: cross SMA1 or gain 15 percent",
                "Bull: cross SMA 2, Bear: gain 30 percent"});
            this.cboSignal.Location = new Point(165, 213);
            this.cboSignal.Name = "cboSignal";
            this.cboSignal.Size = new Size(283, 21);
            this.cboSignal.TabIndex = 13;
            // 
            // nmAvg2
            // 
            this.nmAvg2.Location = new Point(198, 187);
            this.nmAvg2.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
            this.nmAvg2.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nmAvg2.Name = "nmAvg2";
            this.nmAvg2.Size = new Size(112, 20);
            this.nmAvg2.TabIndex = 12;
            this.nmAvg2.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // nmAvg1
            // 
            this.nmAvg1.Location = new Point(198, 161);
            this.nmAvg1.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
            this.nmAvg1.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nmAvg1.Name = "nmAvg1";
            this.nmAvg1.Size = new Size(112, 20);
            this.nmAvg1.TabIndex = 11;
            this.nmAvg1.Value = new decimal(new int[] { 35, 0, 0, 0 });
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(14, 216);
            this.label7.Name = "label7";
            this.label7.Size = new Size(87, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Sentiment signal:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(14, 189);
            this.label6.Name = "label6";
            this.label6.Size = new Size(128, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Moving average 2 period:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(14, 163);
            this.label5.Name = "label5";
            this.label5.Size = new Size(128, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Moving average 1 period:";
            // 
            // lnkSelectBullFile
            // 
            this.lnkSelectBullFile.AutoSize = true;
            this.lnkSelectBullFile.Location = new Point(369, 41);
            this.lnkSelectBullFile.Name = "lnkSelectBullFile";
            this.lnkSelectBullFile.Size = new Size(51, 13);
            this.lnkSelectBullFile.TabIndex = 17;
            this.lnkSelectBullFile.TabStop = true;
            this.lnkSelectBullFile.Text = "select file";
            this.lnkSelectBullFile.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkSelectBullFile_LinkClicked);
            // 
            // txtBullPortfolio
            // 
            this.txtBullPortfolio.Location = new Point(183, 38);
            this.txtBullPortfolio.Name = "txtBullPortfolio";
            this.txtBullPortfolio.ReadOnly = true;
            this.txtBullPortfolio.Size = new Size(163, 20);
            this.txtBullPortfolio.TabIndex = 16;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(14, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(275, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Portfolio as maximum purchase positions for active trades";
            // 
            // chkForceAlloc
            // 
            this.chkForceAlloc.AutoSize = true;
            this.chkForceAlloc.Location = new Point(17, 74);
            this.chkForceAlloc.Name = "chkForceAlloc";
            this.chkForceAlloc.Size = new Size(167, 17);
            this.chkForceAlloc.TabIndex = 18;
            this.chkForceAlloc.Text = "Force each position allocation";
            this.chkForceAlloc.UseVisualStyleBackColor = true;
            // 
            // nmForceAlloc
            // 
            this.nmForceAlloc.Location = new Point(198, 73);
            this.nmForceAlloc.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmForceAlloc.Name = "nmForceAlloc";
            this.nmForceAlloc.Size = new Size(112, 20);
            this.nmForceAlloc.TabIndex = 11;
            this.nmForceAlloc.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // chkMinCash
            // 
            this.chkMinCash.AutoSize = true;
            this.chkMinCash.Location = new Point(17, 97);
            this.chkMinCash.Name = "chkMinCash";
            this.chkMinCash.Size = new Size(161, 17);
            this.chkMinCash.TabIndex = 20;
            this.chkMinCash.Text = "Force minimum cash position";
            this.chkMinCash.UseVisualStyleBackColor = true;
            // 
            // nmMinCash
            // 
            this.nmMinCash.Location = new Point(198, 96);
            this.nmMinCash.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.nmMinCash.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmMinCash.Name = "nmMinCash";
            this.nmMinCash.Size = new Size(112, 20);
            this.nmMinCash.TabIndex = 19;
            this.nmMinCash.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // nmForceSellMonths
            // 
            this.nmForceSellMonths.Location = new Point(198, 119);
            this.nmForceSellMonths.Maximum = new decimal(new int[] { 36, 0, 0, 0 });
            this.nmForceSellMonths.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nmForceSellMonths.Name = "nmForceSellMonths";
            this.nmForceSellMonths.Size = new Size(112, 20);
            this.nmForceSellMonths.TabIndex = 19;
            this.nmForceSellMonths.Value = new decimal(new int[] { 12, 0, 0, 0 });
            // 
            // chkForceSellMonths
            // 
            this.chkForceSellMonths.AutoSize = true;
            this.chkForceSellMonths.Location = new Point(17, 120);
            this.chkForceSellMonths.Name = "chkForceSellMonths";
            this.chkForceSellMonths.Size = new Size(175, 17);
            this.chkForceSellMonths.TabIndex = 20;
            this.chkForceSellMonths.Text = "Sell any position held more than";
            this.chkForceSellMonths.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(316, 121);
            this.label2.Name = "label2";
            this.label2.Size = new Size(41, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "months";
            // 
            // SetupSmaTraderForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 309);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkForceSellMonths);
            this.Controls.Add(this.nmForceSellMonths);
            this.Controls.Add(this.chkMinCash);
            this.Controls.Add(this.nmMinCash);
            this.Controls.Add(this.chkForceAlloc);
            this.Controls.Add(this.lnkSelectBullFile);
            this.Controls.Add(this.txtBullPortfolio);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSimulate);
            this.Controls.Add(this.cboSignal);
            this.Controls.Add(this.nmAvg2);
            this.Controls.Add(this.nmForceAlloc);
            this.Controls.Add(this.nmAvg1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Name = "SetupSmaTraderForm";
            this.ShowIcon = false;
            this.Text = "Setup SMA trader simulation";
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmForceAlloc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmMinCash)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmForceSellMonths)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Parameters for one bull/bear simulation. isBull and isBear read the signal history at
    /// portfolioWorkI, and a higher index means an earlier date.
    /// </summary>
    class SimulateBullBearParams
    {
		public BullBearSignal Signal;
		/// <summary>
		/// the ticker (can be index ticker) of the signal
		/// </summary>
		public string SignalTicker;

        public IEnumerable<PortfolioFileLine> Bull;
        public IEnumerable<PortfolioFileLine> Bear;
        public IEnumerable<PortfolioFileLine> Uncertainty;
        public bool UseUncertainty;
        public int UncertaintyDays;

        /// <summary>
        /// These defaults are overwritten by the form's values before simulation.
        /// </summary>
        public int MovingAvg1 = 50;
        public int MovingAvg2 = 200;
		public bool DoForceAlloc;
		public decimal ForceAllocPercent;

        public bool DoForceMinCash;
        /// <summary>
        /// DoSimulate replaces this default with the form's minimum-cash value.
        /// </summary>
        public decimal ForceMinCash = .1m;

        public bool DoForceSellMonths;
        public decimal ForceSellMonths;

        public SimulateBullBearParams()
        {
        }

        /// <summary>
        /// Entry test for the chosen signal. For the two gain-based signals, only a fresh upward
        /// cross counts: today's close must be above the MovingAvg2 SMA while the previous line's
        /// close was at or below its own SMA. The oldest line has no previous line, so it returns
        /// false.
        /// </summary>
        public bool isBull(TickerHistory signalHistory)
        {
            switch (Signal)
            {
                case BullBearSignal.MovingAvg1CrossesAvg2:
                case BullBearSignal.BearSma1BullSma1CrossSma2:
                    return signalHistory.GetSmaAtLine(MovingAvg1) > signalHistory.GetSmaAtLine(MovingAvg2);
                case BullBearSignal.PriceCrossMovingAvg2:
                case BullBearSignal.BullSma2BearSma1CrossSma2:
                    return signalHistory.AtLine.AdjClose > signalHistory.GetSmaAtLine(MovingAvg2);
                case BullBearSignal.BullSma1BearSma1CrossSma2:
                    return signalHistory.AtLine.AdjClose > signalHistory.GetSmaAtLine(MovingAvg1);
                case BullBearSignal.BullSma2BearSma1orGain15:
                case BullBearSignal.BullSma2BearGain30:
                    if (signalHistory.portfolioWorkI == signalHistory.History.Length - 1)
                    {
                        //there isn't any preceding date
                        return false;
                    }
                    else
                    {
                        var nowQ = signalHistory.AtLine;
                        var prevQ = signalHistory.History[signalHistory.portfolioWorkI + 1];
                        return nowQ.AdjClose > signalHistory.GetSmaAtLine(MovingAvg2) && prevQ.AdjClose <= signalHistory.GetSmaAtLine(MovingAvg2, signalHistory.portfolioWorkI + 1);
                    }
                case BullBearSignal.MovingAvg1CrossesAvg2OnePercent:
                    // Requires a 1 percent margin: with SMA2 at 100, SMA1 must exceed 101.
                    return signalHistory.GetSmaAtLine(MovingAvg1) > signalHistory.GetSmaAtLine(MovingAvg2) * 1.01m;
                // With the default bounds, months 5 through 9 are not bull. Month 10 counts as
                // bull because the end bound is exclusive.
                case BullBearSignal.Seasonal:
                    var dt = signalHistory.AtLine.TheDate;
                    return dt.Month < SeasonalBearMonthStart || dt.Month >= SeasonalBearMonthEnd;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Exit test. investedAtDate matters only for the gain-based signals. Some signals enter
        /// and exit on different rules: BullSma2BearSma1CrossSma2 enters when price is above SMA2
        /// but exits when SMA1 falls below SMA2.
        /// </summary>
        public bool isBear(TickerHistory signalHistory, DateTime investedAtDate)
        {
            var currPrice = signalHistory.AtLine.AdjClose;
            switch (Signal)
            {
                case BullBearSignal.MovingAvg1CrossesAvg2:
                case BullBearSignal.BullSma1BearSma1CrossSma2:
                case BullBearSignal.BullSma2BearSma1CrossSma2:
                    return signalHistory.GetSmaAtLine(MovingAvg1) < signalHistory.GetSmaAtLine(MovingAvg2);
                case BullBearSignal.PriceCrossMovingAvg2:
                    return signalHistory.AtLine.AdjClose < signalHistory.GetSmaAtLine(MovingAvg2);
                case BullBearSignal.BearSma1BullSma1CrossSma2: //it's the differing sma cross that makes these two different
                    return signalHistory.AtLine.AdjClose < signalHistory.GetSmaAtLine(MovingAvg1);
                case BullBearSignal.BullSma2BearSma1orGain15:
                    if (signalHistory.AtLine.AdjClose < signalHistory.GetSmaAtLine(MovingAvg1))
                    {
                        return true;
                    }
                    else
                    {
                        //lookup invested day, see if 115%
                        int invDtI = signalHistory.portfolioWorkI;
                        // Walks toward earlier lines and stops at the first one dated on or before
                        // investedAtDate; that line's close is the entry price. Example: with an
                        // entry close of 100, a current price of 116 means bear and 114 does not.
                        for (invDtI = signalHistory.portfolioWorkI; invDtI < signalHistory.History.Length; invDtI++)
                        {
                            if (signalHistory.History[invDtI].TheDate <= investedAtDate) break;
                        }
                        var invDtP = signalHistory.History[invDtI].AdjClose;
                        return currPrice >= invDtP * 1.15m;
                    }
                case BullBearSignal.BullSma2BearGain30:
                    {
                        int invDtI = signalHistory.portfolioWorkI;
                        // Same lookup with a 30 percent threshold: with an entry close of 100, any
                        // price of 130 or more means bear.
                        for (invDtI = signalHistory.portfolioWorkI; invDtI < signalHistory.History.Length; invDtI++)
                        {
                            if (signalHistory.History[invDtI].TheDate <= investedAtDate) break;
                        }
                        var invDtP = signalHistory.History[invDtI].AdjClose;
                        return currPrice >= invDtP * 1.3m;
                    }
                case BullBearSignal.MovingAvg1CrossesAvg2OnePercent:
                    // With SMA2 at 100, this is true only when SMA1 is below 99. Between 99 and
                    // 101, neither isBull nor isBear holds.
                    return signalHistory.GetSmaAtLine(MovingAvg1) < signalHistory.GetSmaAtLine(MovingAvg2) * 0.99m;
                case BullBearSignal.Seasonal:
                    //seasonal bear month
                    var dt = signalHistory.AtLine.TheDate;
                    return dt.Month >= SeasonalBearMonthStart && dt.Month < SeasonalBearMonthEnd;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Month bounds for Seasonal: the start is inclusive and the end is exclusive.
        /// </summary>
        public int SeasonalBearMonthStart = 5;
        public int SeasonalBearMonthEnd = 10;
    }
}
