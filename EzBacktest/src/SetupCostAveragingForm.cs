/*
 * Collects a portfolio file, an initial amount, a monthly addition, a number of months and a
 * quarterly rebalance choice, then runs the cost averaging backtest and shows the result in a new
 * graph window. DoSimulate marks the main form busy and disables the button around simulate.
 * simulate loads the portfolio, downloads history for a window ending at Options.SimulateToDate,
 * verifies it, simulates and hands the points to GraphForm. Each failure is reported through the
 * notify handler and ends the run with no graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace EzBacktest
{
    /// <summary>
    /// Setup of the cost averaging simulation: an initial investment and a monthly addition into
    /// one portfolio, optionally rebalanced quarterly.
    /// </summary>
    public class SetupCostAveragingForm : Form
    {
        private Button btnSimulate;
        private LinkLabel lnkSelectFile;
        private Label label1;
        public TextBox txtPortfolio;
        private Label label2;
        internal NumericUpDown nmInitial;
        private Label label3;
        internal NumericUpDown nmMonthly;
        private Label label4;
        internal NumericUpDown nmMonths;
        internal CheckBox chkQuarterly;

        public SetupCostAveragingForm()
        {
            InitializeComponent();
        }

        private void lnkSelectFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SetupSmaTraderForm.selectFile(txtPortfolio, "cost averaging");
        }

        /// <summary>
        /// Public, so the run can also be started without the button. The finally clears Busy and
        /// re-enables the button even when simulate throws.
        /// </summary>
        public void DoSimulate()
        {
            Program.MainForm.Busy = true;
            btnSimulate.Enabled = false;
            try
            {
                simulate();
            }
            finally
            {
                Program.MainForm.Busy = false;
                btnSimulate.Enabled = true;
            }
        }

        void simulate()
        {
            NotifyHandler notify = Backtest.createNotifyFunc(Program.MainForm);
            PortfolioFile file;
            try
            {
                // The path is read from Tag rather than Text. Any exception while reading the
                // file, including no file chosen yet, is reported as a missing portfolio file.
                file = PortfolioFile.FromFile((string)txtPortfolio.Tag);
            }
            catch
            {
                notify("Missing portfolio file", 250, NotifyPriority.High);
                return;
            }

            var endDt = Options.SimulateToDate;
            // Counts back whole months from the end date, so the default 60 gives a start five
            // years before it. Both dates are passed by ref, so the download and the verification
            // may move them.
            var startDt = endDt.AddMonths(-(int)nmMonths.Value);
            var hists = Backtest.DownloadHistory(file.Lines, notify, ref endDt, ref startDt, false);
            if (!Backtest.VerifyDownloadedHistory(notify, ref startDt, ref endDt, hists))
                return;

            IEnumerable<PortfolioDayPoint> graphPts;
            try
            {
                // ToArray forces a possibly lazy simulation to run inside this try, so its
                // failures are caught here and not later while the graph is built.
                graphPts = Backtest.SimulateCostAvarage(hists, ref startDt, ref endDt, file.Lines, nmInitial.Value, nmMonthly.Value, notify, chkQuarterly.Checked).ToArray();
            }
            catch
            {
                notify("failed to simulate!", 10, NotifyPriority.High);
                return;
            }
            notify("Simulated cost averaging:" + txtPortfolio.Text, 1, NotifyPriority.Low);

            var graphFrm = new GraphForm();
            graphFrm.SetupNoteMarker = GraphForm.DefaultSetupNoteMarker;
            graphFrm.SetAllocation(file);
            graphFrm.AllowOther = true;
            graphFrm.OtherSeriesName = "Total Investment";
            graphFrm.SetPortfolioPts(new PortfolioDataPoints()
            {
                Points = graphPts.ToArray(),
                AvgDivYield = file.GetAvgYld(),
                ReallocationFreqOption = "Cost averaging, monthly " + nmMonthly.Value.ToString("0") + (chkQuarterly.Checked ? ", quarterly rebalance" : ""),
            });
            // The index line starts from the initial investment only, so it is hidden beside the
            // money put in.
            graphFrm.hideSpy();
            graphFrm.PortfolioTitle = "Cost averaging " + txtPortfolio.Text;
            graphFrm.Show();
            Application.DoEvents();
            graphFrm.Focus();
        }

        private void btnSimulate_Click(object sender, EventArgs e)
        {
            DoSimulate();
        }

        /// <summary>
        /// Ranges: nmInitial runs from 1 to 100,000,000 (default 10,000), nmMonthly from 0 to
        /// 10,000,000 (default 500, Minimum left at its default 0), and nmMonths from 1 to 480
        /// (default 60).
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSimulate = new Button();
            this.lnkSelectFile = new LinkLabel();
            this.label1 = new Label();
            this.txtPortfolio = new TextBox();
            this.label2 = new Label();
            this.nmInitial = new NumericUpDown();
            this.label3 = new Label();
            this.nmMonthly = new NumericUpDown();
            this.label4 = new Label();
            this.nmMonths = new NumericUpDown();
            this.chkQuarterly = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nmInitial)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmMonthly)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmMonths)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(14, 22);
            this.label1.Name = "label1";
            this.label1.Text = "Portfolio to invest in:";
            // 
            // txtPortfolio
            // 
            this.txtPortfolio.Location = new Point(183, 19);
            this.txtPortfolio.Name = "txtPortfolio";
            this.txtPortfolio.ReadOnly = true;
            this.txtPortfolio.Size = new Size(163, 20);
            this.txtPortfolio.TabIndex = 0;
            // 
            // lnkSelectFile
            // 
            this.lnkSelectFile.AutoSize = true;
            this.lnkSelectFile.Location = new Point(369, 22);
            this.lnkSelectFile.Name = "lnkSelectFile";
            this.lnkSelectFile.TabIndex = 1;
            this.lnkSelectFile.TabStop = true;
            this.lnkSelectFile.Text = "select file";
            this.lnkSelectFile.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkSelectFile_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(14, 56);
            this.label2.Name = "label2";
            this.label2.Text = "Initial investment:";
            // 
            // nmInitial
            // 
            this.nmInitial.Location = new Point(183, 54);
            this.nmInitial.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.nmInitial.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmInitial.Name = "nmInitial";
            this.nmInitial.Size = new Size(112, 20);
            this.nmInitial.TabIndex = 2;
            this.nmInitial.Value = new decimal(new int[] { 10000, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(14, 82);
            this.label3.Name = "label3";
            this.label3.Text = "Monthly addition:";
            // 
            // nmMonthly
            // 
            this.nmMonthly.Location = new Point(183, 80);
            this.nmMonthly.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.nmMonthly.Name = "nmMonthly";
            this.nmMonthly.Size = new Size(112, 20);
            this.nmMonthly.TabIndex = 3;
            this.nmMonthly.Value = new decimal(new int[] { 500, 0, 0, 0 });
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(14, 108);
            this.label4.Name = "label4";
            this.label4.Text = "Months back:";
            // 
            // nmMonths
            // 
            this.nmMonths.Location = new Point(183, 106);
            this.nmMonths.Maximum = new decimal(new int[] { 480, 0, 0, 0 });
            this.nmMonths.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmMonths.Name = "nmMonths";
            this.nmMonths.Size = new Size(112, 20);
            this.nmMonths.TabIndex = 4;
            this.nmMonths.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // chkQuarterly
            // 
            this.chkQuarterly.AutoSize = true;
            this.chkQuarterly.Location = new Point(17, 134);
            this.chkQuarterly.Name = "chkQuarterly";
            this.chkQuarterly.TabIndex = 5;
            this.chkQuarterly.Text = "Rebalance quarterly";
            this.chkQuarterly.UseVisualStyleBackColor = true;
            // 
            // btnSimulate
            // 
            this.btnSimulate.Location = new Point(165, 170);
            this.btnSimulate.Name = "btnSimulate";
            this.btnSimulate.Size = new Size(237, 37);
            this.btnSimulate.TabIndex = 6;
            this.btnSimulate.Text = "Simulate!";
            this.btnSimulate.UseVisualStyleBackColor = true;
            this.btnSimulate.Click += new EventHandler(this.btnSimulate_Click);
            // 
            // SetupCostAveragingForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 225);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPortfolio);
            this.Controls.Add(this.lnkSelectFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nmInitial);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.nmMonthly);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.nmMonths);
            this.Controls.Add(this.chkQuarterly);
            this.Controls.Add(this.btnSimulate);
            this.Name = "SetupCostAveragingForm";
            this.ShowIcon = false;
            this.Text = "Setup cost averaging simulation";
            ((System.ComponentModel.ISupportInitialize)(this.nmInitial)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmMonthly)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmMonths)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
