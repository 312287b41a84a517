using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Xml.Linq;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace EzBacktest
{
    internal partial class GraphForm : Form
    {
        PortfolioFile allocation;
        PortfolioDataPoints ptsData;
        string portfolioTitle = "";
        public bool AllowSma1=false;
        public bool AllowSma2 = false;
        public bool AllowOther = false;
		public string OtherSeriesName = "Other";

        Series spyS;
        Series otherS;
        double valueAxisMinimum;
        public SetupNoteMarkerHandler SetupNoteMarker;
        Stopwatch loadedStopwatch = new Stopwatch();
        
        public GraphForm()
        {
            InitializeComponent();

            

            menuStrip1.Visible = false;
            using(var dummy = new ContextMenuStrip())
			{
                dummy.Items.Add(new ToolStripMenuItem());
                dummy.Show(Point.Empty);//to initialize something in the UI thread, seems applicable to charts too
                dummy.Items[0].PerformClick();//dismisses it, so that no disposed menu keeps the keyboard (Mono)
			}
		}

        public string PortfolioTitle
        {
            get
            {
                return portfolioTitle;
            }
            set
            {
                portfolioTitle = value;
                portfolioChart.Titles[0].Text = value;
                this.Text = value + " Graph Result - EzBackTest";
            }
        }

        public void SetAllocation(PortfolioFile allocation)
        {
            this.allocation = allocation;
            Series s = pieChart.Series[0];
            s.Points.Clear();
            // Cash is always point 0 with a fixed color. The stacked view reads each point's Tag
            // as the ticker, so tags must match the keys in the day points' Positions.
            int i = s.Points.AddXY(allocation.Cash.ToString("0") + " Cash", Convert.ToDouble(allocation.Cash));
            s.Points[0].Tag = "Cash";
            s.Points[0].Label = "";
            s.Points[0].Color = Color.LightGray;
            foreach (PortfolioFileLine pl in allocation.Lines)
            {
                i = s.Points.AddXY(pl.PercentAllocation.ToString("0") + " " + pl.Ticker, Convert.ToDouble(pl.PercentAllocation));
                s.Points[i].Tag = pl.Ticker;
                s.Points[i].Label = "";
            }
        }

        public void SetPortfolioPts(PortfolioDataPoints ptsData)
        {
            this.ptsData = ptsData;
			var hasPositions = ptsData.Points.Any(pos => pos.Positions != null);
            viewToolStripMenuItem.Visible = hasPositions;
           
                portfolioChart.Series["Declines"].Enabled = false;
                portfolioChart.Series["SelectMeasure"].Enabled = false;
                portfolioChart.Series["Sma1"].Enabled = AllowSma1;
                portfolioChart.Series["Sma2"].Enabled = AllowSma2;
                // Kept by reference, like the index series below, since it is renamed on first use.
                if (otherS == null) otherS = portfolioChart.Series["Other"];
                otherS.Enabled = AllowOther;
			// The Other series is renamed to the caller's label before points are added under that
			// name.
			if (AllowOther) {
				otherS.Name=this.OtherSeriesName ;
			}
            foreach (Series s in portfolioChart.Series)
            {
                s.IsXValueIndexed = false;//that messed up the cursor selection behavior
            }
            //use same series all the time
            if (spyS == null)
            {
                // The index series is renamed on first use, so a later lookup by "S&P500" would
                // fail. Keeping the reference lets this method run again on the same form.
                spyS = portfolioChart.Series["S&P500"];
                spyS.Name = Backtest.CompareIndexName;
            }
            Series portfolioS = portfolioChart.Series["Portfolio"];
            SeriesCollection series = portfolioChart.Series;
            spyS.Points.Clear();
            portfolioS.Points.Clear();
            series["Sma1"].Points.Clear();
            series["Sma2"].Points.Clear();
            otherS.Points.Clear();
            // Both bounds start from the first day, so Points must hold at least one entry or this
            // throws. The loop below then widens them over every plotted value.
            decimal minV = Math.Min(this.ptsData.Points[0].Value, this.ptsData.Points[0].SpyRelative);
            decimal maxV = Math.Max(this.ptsData.Points[0].Value, this.ptsData.Points[0].SpyRelative);
            Action<PortfolioDayPoint, string, Func<decimal>> addSeriesValue = (pt, sr, getV) =>
            {
                decimal v = getV();
                series[sr].Points.AddXY(pt.TheDate, Convert.ToDouble(v));
                minV = Math.Min(minV, v);
                maxV = Math.Max(maxV, v);
            };
            foreach (PortfolioDayPoint pt in this.ptsData.Points)
            {
                addSeriesValue(pt, spyS.Name, () => pt.SpyRelative);
                addSeriesValue(pt, "Portfolio", () => pt.Value);
                if (AllowSma1) addSeriesValue(pt, "Sma1", () => pt.SMA1);
                if (AllowSma2) addSeriesValue(pt, "Sma2", () => pt.SMA2);
                if (AllowOther) addSeriesValue(pt, OtherSeriesName, () => pt.OtherVal);
                if (SetupNoteMarker != null)
                {
                    // Portfolio was added just above for this pt, so Last() is this day's graph
                    // point.
                    if (pt.Note != null) SetupNoteMarker(pt, portfolioS.Points.Last());
                }
            }
            // Pads the Y axis so lines don't touch the frame. For example, values from 100 to 200
            // give an axis from 90 to 220.
            minV *= 0.9m; maxV *= 1.1m;
            portfolioChart.ChartAreas[0].AxisY.Minimum = valueAxisMinimum = Convert.ToDouble(Math.Round(minV));
            portfolioChart.ChartAreas[0].AxisY.Maximum = Convert.ToDouble(Math.Round(maxV));
            lblMonths.Text = "Months shown: " + this.ptsData.Months;
            try
            {
                lblReturns.Text = "Returns: " + this.ptsData.ReturnsPerc.ToString("0.00") + "%";
            }
            catch
            {
                lblReturns.Text = "-";
            }

            try
            {
                lblPortfolioEq.Text = "Portfolio: $" + this.ptsData.Points.Last().Value.ToString("N");
            }
            catch
            {
                lblPortfolioEq.Text = "-";
            }

            try
            {
                lblStdDev.Text = "Standard Deviation: " + this.ptsData.GetStdDev_By_Months_Annualized().ToString("0.00");
            }
            catch
            {
                lblStdDev.Text = "-";
            }

            try
            {
                lblAnReturns.Text = "Annualized Returns: " + this.ptsData.AnReturnsPerc.ToString("0.00") + "%";
            }
            catch
            {
                lblAnReturns.Text = "-";
            }
            try
            {
                lblOutperform.Text = "Outperform " + Backtest.CompareIndexName + ":" + this.ptsData.Outperform.ToString("0.00") + "%";
            }
            catch
            {
                lblOutperform.Text = "-";
            }
            lblAvgYield.Text = "Avg Dividend Yield: " + this.ptsData.AvgDivYield.ToString("0.00") + "%";
            lblReallocFreq.Text = "Reallocation Frequency: " + this.ptsData.ReallocationFreqOption;
            var cursorX = portfolioChart.ChartAreas[0].CursorX;
            cursorX.IsUserEnabled = true;

            // The Sharpe ratio is computed on a pool thread so the form can show without waiting
            // for it. The loop waits until the window handle exists, because BeginInvoke needs a
            // handle, or until the form is disposed. Any exception leaves the label at its
            // designer text.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    double sharpe = this.ptsData.GetSharpe_By_Months();
                    while (!Created && !IsDisposed)
                    {
                        System.Threading.Thread.Sleep(5);
                    }
                    BeginInvoke(new Action(() => { lblSharpe.Text = "Sharpe Ratio:" + sharpe.ToString("0.00"); }));
                }
                catch
                {
                }
            });
        }

        public static void DefaultSetupNoteMarker(PortfolioDayPoint pt, DataPoint graphPt)
        {
            graphPt.MarkerStyle = MarkerStyle.Diamond;
            graphPt.MarkerColor = Color.LightGreen;
            graphPt.MarkerSize = 8;
            graphPt.ToolTip = pt.Note;
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void exportGraphImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            // Slashes are replaced because the title goes into a file name.
            sd.FileName = this.portfolioTitle.Replace('/', '-').Replace('\\', '-') + ' ' + ptsData.Months + " months " + portfolioChart.Width + 'x' + portfolioChart.Height + ".jpg";
            sd.Filter = "JPeg files|*.jpg";
            if (sd.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return;
            MemoryStream ms = new MemoryStream();
            // The chart is rendered into memory as a bitmap so the footer text can be drawn onto
            // it before JPEG encoding.
            portfolioChart.SaveImage(ms, ImageFormat.Bmp);
            Bitmap bmp = new Bitmap(ms);
            var g = Graphics.FromImage(bmp);
            string watermark = "Created with EzBacktest. Download yours http://download.example";
            var wr = new Rectangle(15, bmp.Height - 22, bmp.Width - 30, 23);
            Font f = new Font("Courier New", 6.5f);
            g.DrawString(watermark, f, Brushes.Red, wr);
            f.Dispose();
            g.Dispose();
            var ci = ImageCodecInfo.GetImageEncoders().Where(l => l.FormatID == ImageFormat.Jpeg.Guid).First();
            EncoderParameters encparams = new EncoderParameters(1);
            // JPEG quality on the 0 to 100 scale.
            encparams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);
            bmp.Save(sd.FileName, ci, encparams);
            bmp.Dispose();
            ms.Dispose();
        }

        private void lnkExportImg_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            exportGraphImageToolStripMenuItem_Click(null, null);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Slashes in the title would be read as folders. The date format uses dashes for the
            // same reason.
            sd.FileName = this.portfolioTitle.Replace('/', '-').Replace('\\', '-')+' '+this.ptsData .Points.Last().TheDate.ToString ("M'-'d'-'yyyy ")+ptsData.Months+"-months";
            sd.Filter = "Portfolio Graphs|*.xPortfolioGraph";
            if (sd.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return;
            var doc = new XDocument(new XElement("PortfolioGraph"));
            var root = doc.Root;
            root.SetAttributeValue("Title", this.portfolioTitle);
            root.Add(allocation.ToXmlAllocationDataElement());
            root.Add(this.ptsData.ToXElement());
            doc.Save(sd.FileName);
        }

        private void portfolioChart_CursorPositionChanging(object sender, CursorEventArgs e)
        {
            
        }

        private void portfolioChart_MouseMove(object sender, MouseEventArgs e)
        {
            if (isChartMouseDn)
            {
                portfolioChart.ChartAreas[0].CursorX.SetSelectionPixelPosition(this.chartMouseDnPt,
                new PointF(e.X, e.Y), true);
                // Bumped only while dragging; the timer then recomputes the measures.
                selVer++;
            }
            try
            {
                portfolioChart.ChartAreas[0].CursorX.SetCursorPixelPosition(
                new Point(e.X, e.Y),
                true);
                positionVersion++;
            }
            catch
            {
            }
        }

        private void portfolioChart_MouseDown(object sender, MouseEventArgs e)
        {
            // A new press clears the stored start date, so the next selection takes its start from
            // where the drag began.
            isChartMouseDn = true;
            selectedStartDate = null;
            this.chartMouseDnPt = new PointF(e.X, e.Y);
            portfolioChart.ChartAreas[0].CursorX.SetSelectionPosition(double.NaN,
                    double.NaN);
            // The old measure lines are hidden until the drag produces a new selection.
            portfolioChart.Series["SelectMeasure"].Enabled = false;
        }

        private void portfolioChart_MouseUp(object sender, MouseEventArgs e)
        {
            isChartMouseDn = false;
        }

        private void chkShowDeclines_CheckedChanged(object sender, EventArgs e)
        {
            Series decS = this.portfolioChart.Series["Declines"];
            if (!chkShowDeclines.Checked)
            {
                decS.Enabled = false;
                return;
            }
            var decPts = decS.Points;
            decPts.Clear();
            var decl = ptsData.FindDeclines();
            // The final decline is always drawn, even under 7%, so the current drawdown stays
            // visible. A series that never declined has none.
            var lastDecline = decl.LastOrDefault();
            foreach (PeakToTrough d in decl)
            {
                if (d.PercentDecline >= 7 || ReferenceEquals(d, lastDecline))
                {
                    addDeclineLine(decPts, d);
                }
            }
            decS.Enabled = true;


        }

        private static void addDeclineLine(DataPointCollection decPts, PeakToTrough d)
        {
            decPts.AddXY(d.Peak.TheDate, Convert.ToDouble(d.Peak.Value));
            var i = decPts.AddXY(d.Trough.TheDate, Convert.ToDouble(d.Trough.Value));
            decPts[i].Label = "%" + d.PercentDecline.ToString("0.0");
            decPts[i].LabelBackColor = Color.White;
            decPts[i].LabelBorderColor = Color.Black;
            // A NaN point one day after the trough breaks the line. Without it, each
            // peak-to-trough segment would join the next one.
            decPts.AddXY(d.Trough.TheDate.AddDays(1), Double.NaN);
        }

        /// <summary>
        /// The mouse handlers only bump version counters, and this 150 ms tick redraws at most once
        /// per tick. Rapid mouse moves are therefore coalesced into one update.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The chart is revealed once, 300 ms after Load. Stopping the stopwatch keeps this
            // branch from firing again.
            if (!portfolioChart.Visible && loadedStopwatch.ElapsedMilliseconds > 300 && loadedStopwatch.IsRunning)
            {
                this.showChartControls();
                loadedStopwatch.Stop();
                return;
            }
            // Selection changes also refresh the position label, so the plain position check is
            // skipped on this tick.
            if (selVer > selVerShown)
            {
                updateSelectionMeasures();
                updatePositionLabel();
                return;
            }
            if (labelPositionVersion < positionVersion)
            {
                updatePositionLabel();
            }
        }

        int selVer = 0;
        int selVerShown = 0;
        private bool isChartMouseDn;
        private PointF chartMouseDnPt;
        private void updateSelectionMeasures()
        {
            // Records the version first, so moves that arrive while this runs are still picked up
            // on a later tick.
            selVerShown = selVer;
            var selS = portfolioChart.Series["SelectMeasure"];

            double selS_xs = portfolioChart.ChartAreas[0].CursorX.SelectionStart;
            double selS_xe = portfolioChart.ChartAreas[0].CursorX.SelectionEnd;
            // With no selection, the measure lines are hidden rather than left at an old range.
            if (double.IsNaN(selS_xs) || double.IsNaN(selS_xe))
            {
                selS.Enabled = false;
                return;
            }
            PortfolioDayPoint startPoint = null, endPoint = null;
            try
            {
                if (!this.selectedStartDate.HasValue)//if start at the beginning of a selection, not as they move the selction with the mouse
                {
                    this.selectedStartDate = DateTime.FromOADate(selS_xs);
                }
                var dtStart = this.selectedStartDate.Value;
                var dtEnd = DateTime.FromOADate(selS_xe);
                //avoid the selection crossing the data in the end of the plot series
                if (dtEnd > this.ptsData.Points.Last().TheDate)
                {
                    dtEnd = this.ptsData.Points.Last().TheDate;
                }
                //avoid the selection going before  the  beginning
                if (dtStart < this.ptsData.Points.First().TheDate)
                {
                    dtStart = this.ptsData.Points.First().TheDate;
                }

                startPoint = this.ptsData.FindDay(dtStart);
                endPoint = this.ptsData.FindDay(dtEnd);
            }
            catch
            {
            }
            // A failed lookup or an exception in the block above hides the measure lines.
            if (startPoint == null || endPoint == null)
            {
                selS.Enabled = false;
                return;
            }
            selS.Points.Clear();
            int i = selS.Points.AddXY(startPoint.TheDate, Convert.ToDouble(startPoint.Value));
            Color c1 = lighterColor(portfolioChart.Series["Portfolio"].BorderColor);
            selS.Points[i].Color = c1;
            i = selS.Points.AddXY(endPoint.TheDate, Convert.ToDouble(endPoint.Value));
            selS.Points[i].Color = c1;
            // Percentage change across the selection. For example, 100 to 110 gives 10.0, or -10.0
            // for 110 to 100 when absolute values are off.
            decimal perc = ((endPoint.Value / startPoint.Value) - 1) * 100;
            // By default the label shows the size of the change without its sign.
            bool absPerc = Options.Settings["Graph"].GetFlag("Show absolute values on measure label", true);
            if (absPerc)
            {
                perc = Math.Abs(perc);
            }
            selS.Points[i].Label = "%" + perc.ToString("0.0");
            selS.Points[i].LabelBackColor = Color.White;
            selS.Points[i].LabelBorderColor = c1;
            // The NaN point ends the portfolio segment, so the index segment added next is not
            // joined to it.
            selS.Points.AddXY(endPoint.TheDate.AddDays(1), Double.NaN);
            //index
            i = selS.Points.AddXY(startPoint.TheDate, Convert.ToDouble(startPoint.SpyRelative));
            Color c2 = lighterColor(spyS.Color);
            selS.Points[i].Color = c2;
            i = selS.Points.AddXY(endPoint.TheDate, Convert.ToDouble(endPoint.SpyRelative));
            selS.Points[i].Color = c2;
            perc = ((endPoint.SpyRelative / startPoint.SpyRelative) - 1) * 100;
            if (absPerc)
            {
                perc = Math.Abs(perc);
            }
            selS.Points[i].Label = "%" + perc.ToString("0.0");
            selS.Points[i].LabelBackColor = Color.White;
            selS.Points[i].LabelBorderColor = c2;
            selS.Points.AddXY(endPoint.TheDate.AddDays(1), Double.NaN);
            selS.Enabled = true;
        }

        int minMax(int min, int max, int v)
        {
            if (v > max) return max; else if (v < min) return min; else return v;
        }

        Color lighterColor(Color color, int add = 50)
        {
            // Each channel is clamped to 0..255. For example, (200,100,230) plus 50 gives
            // (250,150,255).
            return Color.FromArgb(minMax(0, 255, color.R + add), minMax(0, 255, color.G + add), minMax(0, 255, color.B + add));
        }
        Color darkerColor(Color color)
        {
            // A negative amount darkens: (100,100,100) becomes (45,45,45).
            return lighterColor(color, -55);
        }

        int positionVersion;
        int labelPositionVersion;
        private DateTime? selectedStartDate = null;
        void updatePositionLabel()
        {
            labelPositionVersion = positionVersion;
            PortfolioDayPoint point = null;
            if (portfolioChart.Series[0].IsXValueIndexed)
            {
                // In indexed mode the cursor position is 1-based, hence the -1 to reach the array
                // index.
                int i = (int)portfolioChart.ChartAreas[0].CursorX.Position - 1;
                if (i >= 0 && i < this.ptsData.Points.Length)
                {
                    point = this.ptsData.Points[i];
                }
            }
            else
            {
                try
                {
                    double d = portfolioChart.ChartAreas[0].CursorX.Position;
                    // Equals is used because NaN == NaN is false for doubles, while Equals treats
                    // NaN as equal to itself.
                    if(!d.Equals(Double.NaN))
                    {
                        DateTime dt = DateTime.FromOADate(d);
                        point = this.ptsData.FindDay(dt);
                    }
                    
                }
                catch
                {
                }
            }
            // If the cursor is outside the data or no day matches, the last day is shown.
            if (point == null)
            {
                point = this.ptsData.Points.Last();
            }
            lblDayValue.Text = point.TheDate.ToShortDateString() + " $" + point.Value.ToString("N") + " ,sp500 = $" + point.SpyRelative.ToString("N");

        }

        private void showChartControls()
        {
            portfolioChart.Visible = true;
			lblVisualizingData.Visible = false;
			Application.DoEvents();
            pieChart.Visible = true;
            menuStrip1.Visible = true;
            Application.DoEvents();
        }

        private void GraphForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the ticks so no label update runs against a closing form.
            timer1.Enabled = false;
        }

        private void GraphForm_Load(object sender, EventArgs e)
        {
            // Starts the delay that timer1_Tick uses before revealing the chart.
            loadedStopwatch.Start();
        }

        private void chkShowLegend_CheckedChanged(object sender, EventArgs e)
        {
            this.portfolioChart.Legends[0].Enabled = chkShowLegend.Checked;
        }

        private void chkShowSpy_CheckedChanged(object sender, EventArgs e)
        {
            spyS.Enabled = chkShowSpy.Checked;
            if (AllowSma1) portfolioChart.Series["Sma1"].Enabled = chkShowSpy.Checked;
            if (AllowSma2) portfolioChart.Series["Sma2"].Enabled = chkShowSpy.Checked;
            // Other is the reverse of the index line: it shows only while the index is hidden.
            if (AllowOther) portfolioChart.Series[OtherSeriesName].Enabled = !chkShowSpy.Checked;
        }

		internal void hideSpy ()
		{
			spyS.Enabled = false;
		}
		
		void pd_PrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle chartRect = e.MarginBounds;
			// The line chart takes three quarters of the printable width. The pie takes the top
			// half of the remaining quarter, with the stats text below it.
			chartRect.Width = chartRect.Width * 3 / 4;
			portfolioChart.Printing.PrintPaint(e.Graphics, chartRect);
			Rectangle pieRect = Rectangle.FromLTRB(chartRect.Right, e.MarginBounds.Top, e.MarginBounds.Right, e.MarginBounds.Bottom - e.MarginBounds.Height / 2);
			pieChart.Printing.PrintPaint(e.Graphics, pieRect);
			int y = pieRect.Bottom;
			// The cast assumes every control in this panel is a Label.
			foreach (Label lbl in flowLayoutPanel1.Controls)
			{
				e.Graphics.DrawString(lbl.Text, lbl.Font, Brushes.Black, pieRect.Left, y);
				y += lbl.Height;
			}
		}

        private void openDataInExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            sd.FileName = this.portfolioTitle.Replace('/', '-').Replace('\\', '-') + ' ' + this.ptsData.Points.Last().TheDate.ToString("M'-'d'-'yyyy ") + ptsData.Months + "-months";
            sd.Filter = "Comma delimited sheet|*.csv";
            if (sd.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return;

            // The using block closes the file before the associated program is asked to open it.
            using (StreamWriter writer = File.CreateText(sd.FileName))
            {
                ptsData.WriteCsv(writer);
            }
            // A missing or failing file association is ignored; the CSV is already written.
            try
            {
                ProcessStartInfo p = new ProcessStartInfo();
                p.FileName = sd.FileName;
                p.Verb = "Open";
                Process.Start(p);
            }
            catch
            {
            }
        }

		List<Series> stackedPositionsSeries=null ;
		private void stackedPositionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
            // The stacked series are built once and then only re-enabled on later clicks.
            if (stackedPositionsSeries != null)
            {
                portfolioChart.Series["Portfolio"].Enabled = false;
                portfolioChart.ChartAreas[0].AxisY.Minimum = 0;
                foreach (var s in stackedPositionsSeries) s.Enabled = true;
				return;
            }
            this.portfolioChart.Visible = false;
			lblVisualizingData.Visible = true;
			{
                var watch = new Stopwatch(); watch.Start();
			    // Pumps messages for 250 ms so the "Visualizing Data" label paints before the slow
			    // series build.
			    while (watch.ElapsedMilliseconds<250)
                {
                    Application.DoEvents();
                }
				portfolioChart.SuspendLayout();
				// The total-value area is hidden and the axis starts at 0, so the stacked areas
				// show whole position sizes.
				portfolioChart.Series["Portfolio"].Enabled = false;
                portfolioChart.ChartAreas[0].AxisY.Minimum = 0;

                var palColors = ChartColorsHelper.GetPaletteColors(pieChart.Series[0].Palette);
                this.stackedPositionsSeries = new List<Series>();
                int palIx = 0;
                for (int i = 0; i < pieChart.Series[0].Points.Count; i++)
                {
                    DataPoint pt = pieChart.Series[0].Points[i];
                    var ticker = (string)pt.Tag;
                    Color color = pt.Color;
                    if (color.IsEmpty)
                    {
                        // Only points without an explicit color take palette colors, in order.
                        // Cash keeps its light gray.
                        color = palColors[palIx % palColors.Length];
                        palIx++;
                    }
                    // Drops the alpha channel, so colors from a semi-transparent palette render
                    // opaque in the areas.
                    color = Color.FromArgb(color.R, color.G, color.B);
                    var s = portfolioChart.Series.Add(ticker);
                    stackedPositionsSeries.Add(s);
                    s.ChartType = SeriesChartType.StackedArea;
                    s.Color = color;
                    s.BorderColor = darkerColor(color);
                    s.IsVisibleInLegend = false;
                    s.ToolTip = ticker;
                    foreach (PortfolioDayPoint point in this.ptsData.Points)
                    {
						// Days without a holding for this ticker get 0. That keeps every stacked
						// series the same length, which StackedArea needs.
						if (point.Positions == null || !point.Positions.ContainsKey (ticker)) {
                     		s.Points.AddXY (point.TheDate, 0.0);
                      	  	continue;
						}
						s.Points.AddXY (point.TheDate, Convert.ToDouble(point.Positions[ticker]));
                    }
						
                }
                //move declines up (on top of the areas, stacked)
                var decS = portfolioChart.Series["Declines"];
                // Series draw in collection order, so removing and re-adding puts declines above
                // the stacked areas.
                portfolioChart.Series.Remove(decS);
                portfolioChart.Series.Add(decS);
                //and the same for cursor selection
                var selS = portfolioChart.Series["SelectMeasure"];
                portfolioChart.Series.Remove(selS);
                portfolioChart.Series.Add(selS);
                // Setting these fires their handlers. Unchecking the index box hides the index and
                // SMA lines and shows the Other series.
                chkShowDeclines.Checked = false;
                chkShowLegend.Checked = false;
                chkShowSpy.Checked = false;
                portfolioChart.ResumeLayout();
                portfolioChart.Visible = true;
				lblVisualizingData.Visible = false;
				return;
			}
		}

		private void portfolioTotalValueToolStripMenuItem_Click(object sender, EventArgs e)
		{
            portfolioChart.Series["Portfolio"].Enabled = true;
            portfolioChart.ChartAreas[0].AxisY.Minimum = valueAxisMinimum;
            if (stackedPositionsSeries != null)
            {
                foreach (var s in stackedPositionsSeries)
                {
                    s.Enabled = false;
                }
            }
		}

		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
		    var pd=new PrintDocument ();
		    pd.DefaultPageSettings.Landscape=true ;
			pd.PrintPage +=new PrintPageEventHandler (pd_PrintPage );
			using (PrintDialog dPrint = new PrintDialog() { Document = pd })
				if (dPrint.ShowDialog(this) != DialogResult.OK)
					return;
			using (PrintPreviewDialog ppd = new PrintPreviewDialog { Document = pd })
				ppd.ShowDialog (this);
		}

		private void deepToolStripMenuItem_Click(object sender, EventArgs e)
		{
            pieChart.Series[0].Palette=ChartColorPalette.SemiTransparent ;
		    portfolioChart.Series["Portfolio"].BorderColor =Color.DarkSlateBlue  ;
            portfolioChart.Series["Portfolio"].Color = Color.DarkBlue;
		    portfolioChart.Series["Portfolio"].BackSecondaryColor =Color.Blue  ;
		    spyS.Color = Color.Red;
		}

		private void brightToolStripMenuItem_Click(object sender, EventArgs e)
		{
            pieChart.Series[0].Palette= ChartColorPalette.Light ;
            Series s = portfolioChart.Series["Portfolio"];
            s.BackSecondaryColor = Color.FromArgb (192,255,192 );
            s.BorderColor = Color.Green;
            s.Color = Color.AliceBlue;
            spyS.Color = Color.FromArgb (0,0,192);
		}
}
}
