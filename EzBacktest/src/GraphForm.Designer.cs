namespace EzBacktest
{
    partial class GraphForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataVisualization.Charting.Chart pieChart;
        private System.Windows.Forms.Panel equityPnl;
        private System.Windows.Forms.Panel piePnl;
        private System.Windows.Forms.Label lblMonths;
        private System.Windows.Forms.Label lblReturns;
        private System.Windows.Forms.Label lblAnReturns;
        private System.Windows.Forms.Label lblOutperform;
        private System.Windows.Forms.Label lblAvgYield;
        private System.Windows.Forms.Label lblReallocFreq;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportGraphImageToolStripMenuItem;
        private System.Windows.Forms.LinkLabel lnkExportImg;
        private System.Windows.Forms.DataVisualization.Charting.Chart portfolioChart;
        private System.Windows.Forms.Label lblDayValue;
        private System.Windows.Forms.CheckBox chkShowDeclines;
        private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label lblVisualizingData;
		private System.Windows.Forms.CheckBox chkShowLegend;
        private System.Windows.Forms.Label lblStdDev;
        private System.Windows.Forms.Label lblSharpe;
        private System.Windows.Forms.CheckBox chkShowSpy;
		internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ToolStripMenuItem openDataInExcelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stackedPositionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem portfolioTotalValueToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem colorsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem brightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deepToolStripMenuItem;
        private System.Windows.Forms.Label lblPortfolioEq;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series5 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series6 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series7 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series8 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Title title1 = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphForm));
            this.pieChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.equityPnl = new System.Windows.Forms.Panel();
            this.lblVisualizingData = new System.Windows.Forms.Label();
            this.portfolioChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.piePnl = new System.Windows.Forms.Panel();
            this.lblMonths = new System.Windows.Forms.Label();
            this.lblReturns = new System.Windows.Forms.Label();
            this.lblAnReturns = new System.Windows.Forms.Label();
            this.lblOutperform = new System.Windows.Forms.Label();
            this.lblAvgYield = new System.Windows.Forms.Label();
            this.lblReallocFreq = new System.Windows.Forms.Label();
            this.lblStdDev = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportGraphImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openDataInExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stackedPositionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.portfolioTotalValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.brightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deepToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lnkExportImg = new System.Windows.Forms.LinkLabel();
            this.lblDayValue = new System.Windows.Forms.Label();
            this.chkShowDeclines = new System.Windows.Forms.CheckBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.chkShowLegend = new System.Windows.Forms.CheckBox();
            this.lblSharpe = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPortfolioEq = new System.Windows.Forms.Label();
            this.chkShowSpy = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pieChart)).BeginInit();
            this.equityPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portfolioChart)).BeginInit();
            this.piePnl.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pieChart
            // 
            this.pieChart.BorderlineWidth = 0;
            chartArea1.Area3DStyle.Inclination = 12;
            chartArea1.Area3DStyle.LightStyle = System.Windows.Forms.DataVisualization.Charting.LightStyle.Realistic;
            chartArea1.Area3DStyle.Rotation = 56;
            chartArea1.Area3DStyle.WallWidth = 5;
            chartArea1.Name = "ChartArea1";
            this.pieChart.ChartAreas.Add(chartArea1);
            this.pieChart.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            this.pieChart.Legends.Add(legend1);
            this.pieChart.Location = new System.Drawing.Point(0, 0);
            this.pieChart.Name = "pieChart";
            series1.BorderColor = System.Drawing.Color.DimGray;
            series1.ChartArea = "ChartArea1";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Pie;
            series1.IsValueShownAsLabel = true;
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            series1.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Light;
            series1.ShadowColor = System.Drawing.Color.FromArgb(64, 64, 64);
            series1.ShadowOffset = 3;
            this.pieChart.Series.Add(series1);
            this.pieChart.Size = new System.Drawing.Size(217, 159);
            this.pieChart.TabIndex = 1;
            this.pieChart.Text = "chart2";
            this.pieChart.Visible = false;
            // 
            // equityPnl
            // 
            this.equityPnl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.equityPnl.BackColor = System.Drawing.Color.White;
            this.equityPnl.Controls.Add(this.lblVisualizingData);
            this.equityPnl.Controls.Add(this.portfolioChart);
            this.equityPnl.Location = new System.Drawing.Point(12, 37);
            this.equityPnl.Name = "equityPnl";
            this.equityPnl.Size = new System.Drawing.Size(463, 406);
            this.equityPnl.TabIndex = 2;
            // 
            // lblVisualizingData
            // 
            this.lblVisualizingData.AutoSize = true;
            this.lblVisualizingData.Location = new System.Drawing.Point(119, 319);
            this.lblVisualizingData.Name = "lblVisualizingData";
            this.lblVisualizingData.Size = new System.Drawing.Size(98, 13);
            this.lblVisualizingData.TabIndex = 8;
            this.lblVisualizingData.Text = "* Visualizing Data...";
            // 
            // portfolioChart
            // 
            this.portfolioChart.BorderlineColor = System.Drawing.Color.Black;
            chartArea2.AxisX.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
            chartArea2.AxisX.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Months;
            chartArea2.AxisX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Months;
            chartArea2.AxisY.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
            chartArea2.AxisY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea2.AxisY.IsStartedFromZero = false;
            chartArea2.AxisY.MajorGrid.Interval = 0D;
            chartArea2.AxisY.MajorGrid.IntervalOffset = 0D;
            chartArea2.AxisY.MajorGrid.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorGrid.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorTickMark.Interval = 0D;
            chartArea2.AxisY.MajorTickMark.IntervalOffset = 0D;
            chartArea2.AxisY.MajorTickMark.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
            chartArea2.AxisY.MajorTickMark.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
            chartArea2.AxisY.Minimum = 10D;
            chartArea2.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            chartArea2.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.DiagonalRight;
            chartArea2.BackSecondaryColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            chartArea2.InnerPlotPosition.Auto = false;
            chartArea2.InnerPlotPosition.Height = 88.59223F;
            chartArea2.InnerPlotPosition.Width = 91.05407F;
            chartArea2.InnerPlotPosition.X = 8.94593F;
            chartArea2.InnerPlotPosition.Y = 2.99463F;
            chartArea2.Name = "ChartArea1";
            chartArea2.ShadowOffset = 2;
            this.portfolioChart.ChartAreas.Add(chartArea2);
            this.portfolioChart.Dock = System.Windows.Forms.DockStyle.Fill;
            legend2.Alignment = System.Drawing.StringAlignment.Center;
            legend2.BackColor = System.Drawing.Color.White;
            legend2.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.DiagonalLeft;
            legend2.BackSecondaryColor = System.Drawing.Color.Transparent;
            legend2.BorderColor = System.Drawing.Color.Black;
            legend2.DockedToChartArea = "ChartArea1";
            legend2.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend2.Name = "Legend1";
            legend2.ShadowOffset = 2;
            this.portfolioChart.Legends.Add(legend2);
            this.portfolioChart.Location = new System.Drawing.Point(0, 0);
            this.portfolioChart.Name = "portfolioChart";
            this.portfolioChart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Pastel;
            series2.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
            series2.BackSecondaryColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            series2.BorderColor = System.Drawing.Color.Green;
            series2.BorderWidth = 2;
            series2.ChartArea = "ChartArea1";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series2.Color = System.Drawing.Color.AliceBlue;
            series2.IsXValueIndexed = true;
            series2.Legend = "Legend1";
            series2.Name = "Portfolio";
            series2.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
            series3.BorderWidth = 2;
            series3.ChartArea = "ChartArea1";
            series3.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series3.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            series3.IsXValueIndexed = true;
            series3.Legend = "Legend1";
            series3.Name = "S&P500";
            series3.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
            series4.BorderWidth = 3;
            series4.ChartArea = "ChartArea1";
            series4.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series4.Color = System.Drawing.Color.Fuchsia;
            series4.CustomProperties = "EmptyPointValue=Zero";
            series4.EmptyPointStyle.BorderWidth = 0;
            series4.EmptyPointStyle.Color = System.Drawing.Color.Red;
            series4.IsVisibleInLegend = false;
            series4.IsXValueIndexed = true;
            series4.Legend = "Legend1";
            series4.Name = "Declines";
            series4.ShadowOffset = 1;
            series4.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
            series5.BorderWidth = 2;
            series5.ChartArea = "ChartArea1";
            series5.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series5.CustomProperties = "EmptyPointValue=Zero";
            series5.IsVisibleInLegend = false;
            series5.IsXValueIndexed = true;
            series5.Legend = "Legend1";
            series5.Name = "SelectMeasure";
            series5.ShadowOffset = 2;
            series5.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
            series6.ChartArea = "ChartArea1";
            series6.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series6.Color = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            series6.IsXValueIndexed = true;
            series6.Legend = "Legend1";
            series6.Name = "Sma1";
            series6.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
            series7.ChartArea = "ChartArea1";
            series7.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series7.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            series7.IsXValueIndexed = true;
            series7.Legend = "Legend1";
            series7.Name = "Sma2";
            series7.ShadowOffset = 1;
            series7.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Date;
            series8.ChartArea = "ChartArea1";
            series8.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series8.Enabled = false;
            series8.IsXValueIndexed = true;
            series8.Legend = "Legend1";
            series8.Name = "Other";
            this.portfolioChart.Series.Add(series2);
            this.portfolioChart.Series.Add(series3);
            this.portfolioChart.Series.Add(series4);
            this.portfolioChart.Series.Add(series5);
            this.portfolioChart.Series.Add(series6);
            this.portfolioChart.Series.Add(series7);
            this.portfolioChart.Series.Add(series8);
            this.portfolioChart.Size = new System.Drawing.Size(463, 406);
            this.portfolioChart.TabIndex = 0;
            this.portfolioChart.Text = "chart1";
            title1.Alignment = System.Drawing.ContentAlignment.TopCenter;
            title1.Name = "Title1";
            title1.Text = "Portfolio Returns";
            this.portfolioChart.Titles.Add(title1);
            this.portfolioChart.Visible = false;
            this.portfolioChart.CursorPositionChanging += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.CursorEventArgs>(this.portfolioChart_CursorPositionChanging);
            this.portfolioChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.portfolioChart_MouseDown);
            this.portfolioChart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.portfolioChart_MouseMove);
            this.portfolioChart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.portfolioChart_MouseUp);
            // 
            // piePnl
            // 
            this.piePnl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.piePnl.BackColor = System.Drawing.Color.White;
            this.piePnl.Controls.Add(this.pieChart);
            this.piePnl.Location = new System.Drawing.Point(479, 37);
            this.piePnl.Name = "piePnl";
            this.piePnl.Size = new System.Drawing.Size(217, 159);
            this.piePnl.TabIndex = 3;
            // 
            // lblMonths
            // 
            this.lblMonths.AutoSize = true;
            this.lblMonths.Location = new System.Drawing.Point(3, 5);
            this.lblMonths.Name = "lblMonths";
            this.lblMonths.Size = new System.Drawing.Size(79, 13);
            this.lblMonths.TabIndex = 4;
            this.lblMonths.Text = "Months shown:";
            // 
            // lblReturns
            // 
            this.lblReturns.AutoSize = true;
            this.lblReturns.Location = new System.Drawing.Point(3, 44);
            this.lblReturns.Name = "lblReturns";
            this.lblReturns.Size = new System.Drawing.Size(47, 13);
            this.lblReturns.TabIndex = 4;
            this.lblReturns.Text = "Returns:";
            // 
            // lblAnReturns
            // 
            this.lblAnReturns.AutoSize = true;
            this.lblAnReturns.Location = new System.Drawing.Point(3, 57);
            this.lblAnReturns.Name = "lblAnReturns";
            this.lblAnReturns.Size = new System.Drawing.Size(97, 13);
            this.lblAnReturns.TabIndex = 4;
            this.lblAnReturns.Text = "Annualized Return:";
            // 
            // lblOutperform
            // 
            this.lblOutperform.AutoSize = true;
            this.lblOutperform.Location = new System.Drawing.Point(3, 70);
            this.lblOutperform.Name = "lblOutperform";
            this.lblOutperform.Size = new System.Drawing.Size(62, 13);
            this.lblOutperform.TabIndex = 4;
            this.lblOutperform.Text = "Outperform:";
            // 
            // lblAvgYield
            // 
            this.lblAvgYield.AutoSize = true;
            this.lblAvgYield.Location = new System.Drawing.Point(3, 18);
            this.lblAvgYield.Name = "lblAvgYield";
            this.lblAvgYield.Size = new System.Drawing.Size(100, 13);
            this.lblAvgYield.TabIndex = 4;
            this.lblAvgYield.Text = "Avg Dividend Yield:";
            // 
            // lblReallocFreq
            // 
            this.lblReallocFreq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReallocFreq.Location = new System.Drawing.Point(3, 109);
            this.lblReallocFreq.Name = "lblReallocFreq";
            this.lblReallocFreq.Size = new System.Drawing.Size(204, 46);
            this.lblReallocFreq.TabIndex = 4;
            this.lblReallocFreq.Text = "Reallocation frequency";
            // 
            // lblStdDev
            // 
            this.lblStdDev.AutoSize = true;
            this.lblStdDev.Location = new System.Drawing.Point(3, 83);
            this.lblStdDev.Name = "lblStdDev";
            this.lblStdDev.Size = new System.Drawing.Size(101, 13);
            this.lblStdDev.TabIndex = 4;
            this.lblStdDev.Text = "Standard Deviation:";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.colorsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(700, 24);
            this.menuStrip1.TabIndex = 6;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.exportGraphImageToolStripMenuItem,
            this.openDataInExcelToolStripMenuItem,
            this.printToolStripMenuItem,
            this.toolStripMenuItem1,
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.saveToolStripMenuItem.Text = "Save Graph Document";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // exportGraphImageToolStripMenuItem
            // 
            this.exportGraphImageToolStripMenuItem.Name = "exportGraphImageToolStripMenuItem";
            this.exportGraphImageToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.exportGraphImageToolStripMenuItem.Text = "Export Graph Image";
            this.exportGraphImageToolStripMenuItem.Click += new System.EventHandler(this.exportGraphImageToolStripMenuItem_Click);
            // 
            // openDataInExcelToolStripMenuItem
            // 
            this.openDataInExcelToolStripMenuItem.Name = "openDataInExcelToolStripMenuItem";
            this.openDataInExcelToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.openDataInExcelToolStripMenuItem.Text = "Open data in Excel";
            this.openDataInExcelToolStripMenuItem.Click += new System.EventHandler(this.openDataInExcelToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.printToolStripMenuItem.Text = "Print";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(189, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.graphToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // graphToolStripMenuItem
            // 
            this.graphToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stackedPositionsToolStripMenuItem,
            this.portfolioTotalValueToolStripMenuItem});
            this.graphToolStripMenuItem.Name = "graphToolStripMenuItem";
            this.graphToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.graphToolStripMenuItem.Text = "Graph";
            // 
            // stackedPositionsToolStripMenuItem
            // 
            this.stackedPositionsToolStripMenuItem.Name = "stackedPositionsToolStripMenuItem";
            this.stackedPositionsToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.stackedPositionsToolStripMenuItem.Text = "Stacked Positions";
            this.stackedPositionsToolStripMenuItem.Click += new System.EventHandler(this.stackedPositionsToolStripMenuItem_Click);
            // 
            // portfolioTotalValueToolStripMenuItem
            // 
            this.portfolioTotalValueToolStripMenuItem.Name = "portfolioTotalValueToolStripMenuItem";
            this.portfolioTotalValueToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.portfolioTotalValueToolStripMenuItem.Text = "Portfolio Total Value";
            this.portfolioTotalValueToolStripMenuItem.Click += new System.EventHandler(this.portfolioTotalValueToolStripMenuItem_Click);
            // 
            // colorsToolStripMenuItem
            // 
            this.colorsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.brightToolStripMenuItem,
            this.deepToolStripMenuItem});
            this.colorsToolStripMenuItem.Name = "colorsToolStripMenuItem";
            this.colorsToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.colorsToolStripMenuItem.Text = "Colors";
            // 
            // brightToolStripMenuItem
            // 
            this.brightToolStripMenuItem.Name = "brightToolStripMenuItem";
            this.brightToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.brightToolStripMenuItem.Text = "Bright";
            this.brightToolStripMenuItem.Click += new System.EventHandler(this.brightToolStripMenuItem_Click);
            // 
            // deepToolStripMenuItem
            // 
            this.deepToolStripMenuItem.Name = "deepToolStripMenuItem";
            this.deepToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.deepToolStripMenuItem.Text = "Deep";
            this.deepToolStripMenuItem.Click += new System.EventHandler(this.deepToolStripMenuItem_Click);
            // 
            // lnkExportImg
            // 
            this.lnkExportImg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkExportImg.AutoSize = true;
            this.lnkExportImg.Location = new System.Drawing.Point(406, 446);
            this.lnkExportImg.Name = "lnkExportImg";
            this.lnkExportImg.Size = new System.Drawing.Size(69, 13);
            this.lnkExportImg.TabIndex = 1;
            this.lnkExportImg.TabStop = true;
            this.lnkExportImg.Text = "Export Image";
            this.lnkExportImg.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExportImg_LinkClicked);
            // 
            // lblDayValue
            // 
            this.lblDayValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDayValue.AutoSize = true;
            this.lblDayValue.Location = new System.Drawing.Point(12, 447);
            this.lblDayValue.Name = "lblDayValue";
            this.lblDayValue.Size = new System.Drawing.Size(0, 13);
            this.lblDayValue.TabIndex = 1;
            // 
            // chkShowDeclines
            // 
            this.chkShowDeclines.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkShowDeclines.AutoSize = true;
            this.chkShowDeclines.Location = new System.Drawing.Point(487, 442);
            this.chkShowDeclines.Name = "chkShowDeclines";
            this.chkShowDeclines.Size = new System.Drawing.Size(95, 17);
            this.chkShowDeclines.TabIndex = 7;
            this.chkShowDeclines.Text = "Show declines";
            this.chkShowDeclines.UseVisualStyleBackColor = true;
            this.chkShowDeclines.CheckedChanged += new System.EventHandler(this.chkShowDeclines_CheckedChanged);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 150;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // chkShowLegend
            // 
            this.chkShowLegend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkShowLegend.AutoSize = true;
            this.chkShowLegend.Checked = true;
            this.chkShowLegend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLegend.Location = new System.Drawing.Point(487, 423);
            this.chkShowLegend.Name = "chkShowLegend";
            this.chkShowLegend.Size = new System.Drawing.Size(92, 17);
            this.chkShowLegend.TabIndex = 7;
            this.chkShowLegend.Text = "Show Legend";
            this.chkShowLegend.UseVisualStyleBackColor = true;
            this.chkShowLegend.CheckedChanged += new System.EventHandler(this.chkShowLegend_CheckedChanged);
            // 
            // lblSharpe
            // 
            this.lblSharpe.AutoSize = true;
            this.lblSharpe.Location = new System.Drawing.Point(3, 96);
            this.lblSharpe.Name = "lblSharpe";
            this.lblSharpe.Size = new System.Drawing.Size(72, 13);
            this.lblSharpe.TabIndex = 4;
            this.lblSharpe.Text = "Sharpe Ratio:";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.flowLayoutPanel1.Controls.Add(this.lblMonths);
            this.flowLayoutPanel1.Controls.Add(this.lblAvgYield);
            this.flowLayoutPanel1.Controls.Add(this.lblPortfolioEq);
            this.flowLayoutPanel1.Controls.Add(this.lblReturns);
            this.flowLayoutPanel1.Controls.Add(this.lblAnReturns);
            this.flowLayoutPanel1.Controls.Add(this.lblOutperform);
            this.flowLayoutPanel1.Controls.Add(this.lblStdDev);
            this.flowLayoutPanel1.Controls.Add(this.lblSharpe);
            this.flowLayoutPanel1.Controls.Add(this.lblReallocFreq);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(481, 202);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(213, 194);
            this.flowLayoutPanel1.TabIndex = 8;
            // 
            // lblPortfolioEq
            // 
            this.lblPortfolioEq.AutoSize = true;
            this.lblPortfolioEq.Location = new System.Drawing.Point(3, 31);
            this.lblPortfolioEq.Name = "lblPortfolioEq";
            this.lblPortfolioEq.Size = new System.Drawing.Size(48, 13);
            this.lblPortfolioEq.TabIndex = 5;
            this.lblPortfolioEq.Text = "Portfolio:";
            // 
            // chkShowSpy
            // 
            this.chkShowSpy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkShowSpy.AutoSize = true;
            this.chkShowSpy.Checked = true;
            this.chkShowSpy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowSpy.Location = new System.Drawing.Point(486, 402);
            this.chkShowSpy.Name = "chkShowSpy";
            this.chkShowSpy.Size = new System.Drawing.Size(100, 17);
            this.chkShowSpy.TabIndex = 7;
            this.chkShowSpy.Text = "Show index line";
            this.chkShowSpy.UseVisualStyleBackColor = true;
            this.chkShowSpy.CheckedChanged += new System.EventHandler(this.chkShowSpy_CheckedChanged);
            // 
            // GraphForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(700, 469);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.chkShowSpy);
            this.Controls.Add(this.chkShowLegend);
            this.Controls.Add(this.chkShowDeclines);
            this.Controls.Add(this.lblDayValue);
            this.Controls.Add(this.lnkExportImg);
            this.Controls.Add(this.piePnl);
            this.Controls.Add(this.equityPnl);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "GraphForm";
            this.Text = "Graph Result";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GraphForm_FormClosing);
            this.Load += new System.EventHandler(this.GraphForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pieChart)).EndInit();
            this.equityPnl.ResumeLayout(false);
            this.equityPnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portfolioChart)).EndInit();
            this.piePnl.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        
    }
}
