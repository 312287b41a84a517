namespace EzBacktest
{
    partial class BullBearSimSetupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.chkUseUncertainty = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtBullPortfolio = new System.Windows.Forms.TextBox();
            this.txtBearPortfolio = new System.Windows.Forms.TextBox();
            this.txtUncertaintyPortfolio = new System.Windows.Forms.TextBox();
            this.lnkSelectBullFile = new System.Windows.Forms.LinkLabel();
            this.lnkSelectBearFile = new System.Windows.Forms.LinkLabel();
            this.lnkSelectUncetaintyFile = new System.Windows.Forms.LinkLabel();
            this.nmUncertaintyDays = new System.Windows.Forms.NumericUpDown();
            this.txtSentimentTicker = new System.Windows.Forms.TextBox();
            this.nmAvg1 = new System.Windows.Forms.NumericUpDown();
            this.nmAvg2 = new System.Windows.Forms.NumericUpDown();
            this.cboSignal = new System.Windows.Forms.ComboBox();
            this.btnSimulate = new System.Windows.Forms.Button();
            this.grpSeasonal = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.nmSeasonalBearStart = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.nmSeasonalBearEnd = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nmUncertaintyDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg2)).BeginInit();
            this.grpSeasonal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmSeasonalBearStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmSeasonalBearEnd)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Bull Portfolio:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Bear Portfolio";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 105);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Uncertainty Portfolio";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 134);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(199, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Track market sentiment by ticker symbol:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 159);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(128, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Moving average 1 period:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 185);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(128, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Moving average 2 period:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 212);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(87, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Sentiment signal:";
            // 
            // chkUseUncertainty
            // 
            this.chkUseUncertainty.AutoSize = true;
            this.chkUseUncertainty.Location = new System.Drawing.Point(15, 53);
            this.chkUseUncertainty.Name = "chkUseUncertainty";
            this.chkUseUncertainty.Size = new System.Drawing.Size(231, 17);
            this.chkUseUncertainty.TabIndex = 1;
            this.chkUseUncertainty.Text = "Assume uncertainty until x days since signal";
            this.chkUseUncertainty.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 78);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(86, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Uncertainty days";
            // 
            // txtBullPortfolio
            // 
            this.txtBullPortfolio.Location = new System.Drawing.Point(245, 6);
            this.txtBullPortfolio.Name = "txtBullPortfolio";
            this.txtBullPortfolio.ReadOnly = true;
            this.txtBullPortfolio.Size = new System.Drawing.Size(163, 20);
            this.txtBullPortfolio.TabIndex = 2;
            // 
            // txtBearPortfolio
            // 
            this.txtBearPortfolio.Location = new System.Drawing.Point(245, 31);
            this.txtBearPortfolio.Name = "txtBearPortfolio";
            this.txtBearPortfolio.ReadOnly = true;
            this.txtBearPortfolio.Size = new System.Drawing.Size(163, 20);
            this.txtBearPortfolio.TabIndex = 2;
            // 
            // txtUncertaintyPortfolio
            // 
            this.txtUncertaintyPortfolio.Location = new System.Drawing.Point(245, 102);
            this.txtUncertaintyPortfolio.Name = "txtUncertaintyPortfolio";
            this.txtUncertaintyPortfolio.ReadOnly = true;
            this.txtUncertaintyPortfolio.Size = new System.Drawing.Size(163, 20);
            this.txtUncertaintyPortfolio.TabIndex = 2;
            // 
            // lnkSelectBullFile
            // 
            this.lnkSelectBullFile.AutoSize = true;
            this.lnkSelectBullFile.Location = new System.Drawing.Point(414, 9);
            this.lnkSelectBullFile.Name = "lnkSelectBullFile";
            this.lnkSelectBullFile.Size = new System.Drawing.Size(51, 13);
            this.lnkSelectBullFile.TabIndex = 3;
            this.lnkSelectBullFile.TabStop = true;
            this.lnkSelectBullFile.Text = "select file";
            this.lnkSelectBullFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectBullFile_LinkClicked);
            // 
            // lnkSelectBearFile
            // 
            this.lnkSelectBearFile.AutoSize = true;
            this.lnkSelectBearFile.Location = new System.Drawing.Point(414, 34);
            this.lnkSelectBearFile.Name = "lnkSelectBearFile";
            this.lnkSelectBearFile.Size = new System.Drawing.Size(51, 13);
            this.lnkSelectBearFile.TabIndex = 3;
            this.lnkSelectBearFile.TabStop = true;
            this.lnkSelectBearFile.Text = "select file";
            this.lnkSelectBearFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectBearFile_LinkClicked);
            // 
            // lnkSelectUncetaintyFile
            // 
            this.lnkSelectUncetaintyFile.AutoSize = true;
            this.lnkSelectUncetaintyFile.Location = new System.Drawing.Point(414, 105);
            this.lnkSelectUncetaintyFile.Name = "lnkSelectUncetaintyFile";
            this.lnkSelectUncetaintyFile.Size = new System.Drawing.Size(51, 13);
            this.lnkSelectUncetaintyFile.TabIndex = 3;
            this.lnkSelectUncetaintyFile.TabStop = true;
            this.lnkSelectUncetaintyFile.Text = "select file";
            this.lnkSelectUncetaintyFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectUncetaintyFile_LinkClicked);
            // 
            // nmUncertaintyDays
            // 
            this.nmUncertaintyDays.Location = new System.Drawing.Point(245, 76);
            this.nmUncertaintyDays.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.nmUncertaintyDays.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nmUncertaintyDays.Name = "nmUncertaintyDays";
            this.nmUncertaintyDays.Size = new System.Drawing.Size(120, 20);
            this.nmUncertaintyDays.TabIndex = 4;
            this.nmUncertaintyDays.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // txtSentimentTicker
            // 
            this.txtSentimentTicker.Location = new System.Drawing.Point(245, 131);
            this.txtSentimentTicker.Name = "txtSentimentTicker";
            this.txtSentimentTicker.Size = new System.Drawing.Size(100, 20);
            this.txtSentimentTicker.TabIndex = 5;
            this.txtSentimentTicker.Text = "SPY";
            // 
            // nmAvg1
            // 
            this.nmAvg1.Location = new System.Drawing.Point(245, 157);
            this.nmAvg1.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.nmAvg1.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nmAvg1.Name = "nmAvg1";
            this.nmAvg1.Size = new System.Drawing.Size(120, 20);
            this.nmAvg1.TabIndex = 4;
            this.nmAvg1.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // nmAvg2
            // 
            this.nmAvg2.Location = new System.Drawing.Point(245, 183);
            this.nmAvg2.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.nmAvg2.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nmAvg2.Name = "nmAvg2";
            this.nmAvg2.Size = new System.Drawing.Size(120, 20);
            this.nmAvg2.TabIndex = 4;
            this.nmAvg2.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // cboSignal
            // 
            this.cboSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSignal.FormattingEnabled = true;
            this.cboSignal.Items.AddRange(new object[] {
            "Price crosses moving average 2",
            "Moving average 1 crosses moving average 2",
            "Bull: cross SMA 1, Bear: SMA 1 crosses SMA 2",
            "Bear: cross SMA 1, Bull: SMA 1 crosses SMA 2",
            "Bull: cross SMA 2, Bear: SMA 1 crosses SMA 2",
            "Moving average 1 crosses moving average 2 by %1"});
            this.cboSignal.Location = new System.Drawing.Point(245, 209);
            this.cboSignal.Name = "cboSignal";
            this.cboSignal.Size = new System.Drawing.Size(237, 21);
            this.cboSignal.TabIndex = 6;
            this.cboSignal.SelectedIndexChanged += new System.EventHandler(this.cboSignal_SelectedIndexChanged);
            // 
            // btnSimulate
            // 
            this.btnSimulate.Location = new System.Drawing.Point(245, 257);
            this.btnSimulate.Name = "btnSimulate";
            this.btnSimulate.Size = new System.Drawing.Size(237, 37);
            this.btnSimulate.TabIndex = 7;
            this.btnSimulate.Text = "Simulate!";
            this.btnSimulate.UseVisualStyleBackColor = true;
            this.btnSimulate.Click += new System.EventHandler(this.btnSimulate_Click);
            // 
            // grpSeasonal
            // 
            this.grpSeasonal.Controls.Add(this.nmSeasonalBearEnd);
            this.grpSeasonal.Controls.Add(this.nmSeasonalBearStart);
            this.grpSeasonal.Controls.Add(this.label10);
            this.grpSeasonal.Controls.Add(this.label9);
            this.grpSeasonal.Location = new System.Drawing.Point(11, 228);
            this.grpSeasonal.Name = "grpSeasonal";
            this.grpSeasonal.Size = new System.Drawing.Size(200, 69);
            this.grpSeasonal.TabIndex = 8;
            this.grpSeasonal.TabStop = false;
            this.grpSeasonal.Text = "Seasonal Options";
            this.grpSeasonal.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 21);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(84, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Bear start month";
            // 
            // nmSeasonalBearStart
            // 
            this.nmSeasonalBearStart.Location = new System.Drawing.Point(135, 19);
            this.nmSeasonalBearStart.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.nmSeasonalBearStart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nmSeasonalBearStart.Name = "nmSeasonalBearStart";
            this.nmSeasonalBearStart.Size = new System.Drawing.Size(59, 20);
            this.nmSeasonalBearStart.TabIndex = 4;
            this.nmSeasonalBearStart.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 41);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(82, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "Bear end month";
            // 
            // nmSeasonalBearEnd
            // 
            this.nmSeasonalBearEnd.Location = new System.Drawing.Point(135, 39);
            this.nmSeasonalBearEnd.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.nmSeasonalBearEnd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nmSeasonalBearEnd.Name = "nmSeasonalBearEnd";
            this.nmSeasonalBearEnd.Size = new System.Drawing.Size(59, 20);
            this.nmSeasonalBearEnd.TabIndex = 4;
            this.nmSeasonalBearEnd.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            // 
            // BullBearSimSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 306);
            this.Controls.Add(this.grpSeasonal);
            this.Controls.Add(this.btnSimulate);
            this.Controls.Add(this.cboSignal);
            this.Controls.Add(this.txtSentimentTicker);
            this.Controls.Add(this.nmAvg2);
            this.Controls.Add(this.nmAvg1);
            this.Controls.Add(this.nmUncertaintyDays);
            this.Controls.Add(this.lnkSelectUncetaintyFile);
            this.Controls.Add(this.lnkSelectBearFile);
            this.Controls.Add(this.lnkSelectBullFile);
            this.Controls.Add(this.txtUncertaintyPortfolio);
            this.Controls.Add(this.txtBearPortfolio);
            this.Controls.Add(this.txtBullPortfolio);
            this.Controls.Add(this.chkUseUncertainty);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "BullBearSimSetupForm";
            this.ShowIcon = false;
            this.Text = "Setup Bull-Bear Strategy Simulation";
            this.Load += new System.EventHandler(this.BullBearSimSetupForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nmUncertaintyDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmAvg2)).EndInit();
            this.grpSeasonal.ResumeLayout(false);
            this.grpSeasonal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmSeasonalBearStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmSeasonalBearEnd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkUseUncertainty;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.TextBox txtBullPortfolio;
        private System.Windows.Forms.TextBox txtBearPortfolio;
        private System.Windows.Forms.TextBox txtUncertaintyPortfolio;
        private System.Windows.Forms.LinkLabel lnkSelectBullFile;
        private System.Windows.Forms.LinkLabel lnkSelectBearFile;
        private System.Windows.Forms.LinkLabel lnkSelectUncetaintyFile;
        private System.Windows.Forms.NumericUpDown nmUncertaintyDays;
        private System.Windows.Forms.TextBox txtSentimentTicker;
        private System.Windows.Forms.NumericUpDown nmAvg1;
        private System.Windows.Forms.NumericUpDown nmAvg2;
        private System.Windows.Forms.ComboBox cboSignal;
        private System.Windows.Forms.Button btnSimulate;
        private System.Windows.Forms.GroupBox grpSeasonal;
        private System.Windows.Forms.NumericUpDown nmSeasonalBearEnd;
        private System.Windows.Forms.NumericUpDown nmSeasonalBearStart;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
    }
}
