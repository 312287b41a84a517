namespace EzBacktest
{
    partial class WelcomeForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lnkNew = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.lnkRecent1 = new System.Windows.Forms.LinkLabel();
            this.lnkRecent2 = new System.Windows.Forms.LinkLabel();
            this.lnkRecent3 = new System.Windows.Forms.LinkLabel();
            this.lnkRecent4 = new System.Windows.Forms.LinkLabel();
            this.lnkAbout = new System.Windows.Forms.LinkLabel();
            this.lnkHome = new System.Windows.Forms.LinkLabel();
            this.lnkDonate = new System.Windows.Forms.LinkLabel();
            this.lnkAnnouncement3 = new System.Windows.Forms.LinkLabel();
            this.lnkAnnouncement2 = new System.Windows.Forms.LinkLabel();
            this.lnkAnnouncement1 = new System.Windows.Forms.LinkLabel();
            this.lblAnnouncements = new System.Windows.Forms.Label();
            this.picLike = new System.Windows.Forms.PictureBox();
            this.PnlCover = new System.Windows.Forms.Panel();
            this.lblSlogan = new System.Windows.Forms.Label();
            this.lblHeadline = new System.Windows.Forms.Label();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.LnkVideoTutorial = new System.Windows.Forms.LinkLabel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picLike)).BeginInit();
            this.PnlCover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(392, 31);
            this.label1.TabIndex = 0;
            this.label1.Text = "Welcome back to EzBacktest";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Plan and verify your investment decisions!";
            // 
            // lnkNew
            // 
            this.lnkNew.AutoSize = true;
            this.lnkNew.Location = new System.Drawing.Point(25, 78);
            this.lnkNew.Name = "lnkNew";
            this.lnkNew.Size = new System.Drawing.Size(101, 20);
            this.lnkNew.TabIndex = 2;
            this.lnkNew.TabStop = true;
            this.lnkNew.Text = "New portfolio";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 133);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(93, 20);
            this.label3.TabIndex = 1;
            this.label3.Text = "Recent files";
            // 
            // lnkRecent1
            // 
            this.lnkRecent1.AutoSize = true;
            this.lnkRecent1.Location = new System.Drawing.Point(25, 160);
            this.lnkRecent1.Name = "lnkRecent1";
            this.lnkRecent1.Size = new System.Drawing.Size(95, 20);
            this.lnkRecent1.TabIndex = 2;
            this.lnkRecent1.TabStop = true;
            this.lnkRecent1.Text = "recent file 1 ";
            this.lnkRecent1.Visible = false;
            // 
            // lnkRecent2
            // 
            this.lnkRecent2.AutoSize = true;
            this.lnkRecent2.Location = new System.Drawing.Point(25, 187);
            this.lnkRecent2.Name = "lnkRecent2";
            this.lnkRecent2.Size = new System.Drawing.Size(91, 20);
            this.lnkRecent2.TabIndex = 3;
            this.lnkRecent2.TabStop = true;
            this.lnkRecent2.Text = "recent file 2";
            this.lnkRecent2.Visible = false;
            // 
            // lnkRecent3
            // 
            this.lnkRecent3.AutoSize = true;
            this.lnkRecent3.Location = new System.Drawing.Point(25, 214);
            this.lnkRecent3.Name = "lnkRecent3";
            this.lnkRecent3.Size = new System.Drawing.Size(91, 20);
            this.lnkRecent3.TabIndex = 3;
            this.lnkRecent3.TabStop = true;
            this.lnkRecent3.Text = "recent file 3";
            this.lnkRecent3.Visible = false;
            // 
            // lnkRecent4
            // 
            this.lnkRecent4.AutoSize = true;
            this.lnkRecent4.Location = new System.Drawing.Point(25, 241);
            this.lnkRecent4.Name = "lnkRecent4";
            this.lnkRecent4.Size = new System.Drawing.Size(91, 20);
            this.lnkRecent4.TabIndex = 3;
            this.lnkRecent4.TabStop = true;
            this.lnkRecent4.Text = "recent file 4";
            this.lnkRecent4.Visible = false;
            // 
            // lnkAbout
            // 
            this.lnkAbout.AutoSize = true;
            this.lnkAbout.Location = new System.Drawing.Point(347, 66);
            this.lnkAbout.Name = "lnkAbout";
            this.lnkAbout.Size = new System.Drawing.Size(52, 20);
            this.lnkAbout.TabIndex = 4;
            this.lnkAbout.TabStop = true;
            this.lnkAbout.Text = "About";
            // 
            // lnkHome
            // 
            this.lnkHome.AutoSize = true;
            this.lnkHome.Location = new System.Drawing.Point(347, 92);
            this.lnkHome.Name = "lnkHome";
            this.lnkHome.Size = new System.Drawing.Size(52, 20);
            this.lnkHome.TabIndex = 4;
            this.lnkHome.TabStop = true;
            this.lnkHome.Text = "Home";
            // 
            // lnkDonate
            // 
            this.lnkDonate.AutoSize = true;
            this.lnkDonate.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkDonate.Location = new System.Drawing.Point(346, 236);
            this.lnkDonate.Name = "lnkDonate";
            this.lnkDonate.Size = new System.Drawing.Size(81, 25);
            this.lnkDonate.TabIndex = 4;
            this.lnkDonate.TabStop = true;
            this.lnkDonate.Text = "Donate!";
            // 
            // lnkAnnouncement3
            // 
            this.lnkAnnouncement3.AutoSize = true;
            this.lnkAnnouncement3.Location = new System.Drawing.Point(25, 408);
            this.lnkAnnouncement3.Name = "lnkAnnouncement3";
            this.lnkAnnouncement3.Size = new System.Drawing.Size(27, 20);
            this.lnkAnnouncement3.TabIndex = 8;
            this.lnkAnnouncement3.TabStop = true;
            this.lnkAnnouncement3.Text = "a3";
            this.lnkAnnouncement3.Visible = false;
            // 
            // lnkAnnouncement2
            // 
            this.lnkAnnouncement2.AutoSize = true;
            this.lnkAnnouncement2.Location = new System.Drawing.Point(25, 361);
            this.lnkAnnouncement2.Name = "lnkAnnouncement2";
            this.lnkAnnouncement2.Size = new System.Drawing.Size(27, 20);
            this.lnkAnnouncement2.TabIndex = 9;
            this.lnkAnnouncement2.TabStop = true;
            this.lnkAnnouncement2.Text = "a2";
            this.lnkAnnouncement2.Visible = false;
            // 
            // lnkAnnouncement1
            // 
            this.lnkAnnouncement1.AutoSize = true;
            this.lnkAnnouncement1.Location = new System.Drawing.Point(25, 318);
            this.lnkAnnouncement1.Name = "lnkAnnouncement1";
            this.lnkAnnouncement1.Size = new System.Drawing.Size(27, 20);
            this.lnkAnnouncement1.TabIndex = 7;
            this.lnkAnnouncement1.TabStop = true;
            this.lnkAnnouncement1.Text = "a1";
            this.lnkAnnouncement1.Visible = false;
            // 
            // lblAnnouncements
            // 
            this.lblAnnouncements.AutoSize = true;
            this.lblAnnouncements.Location = new System.Drawing.Point(15, 298);
            this.lblAnnouncements.Name = "lblAnnouncements";
            this.lblAnnouncements.Size = new System.Drawing.Size(130, 20);
            this.lblAnnouncements.TabIndex = 6;
            this.lblAnnouncements.Text = "Announcements:";
            this.lblAnnouncements.Visible = false;
            // 
            // picLike
            // 
            this.picLike.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLike.Image = global::EzBacktest.Properties.Resources.like;
            this.picLike.Location = new System.Drawing.Point(350, 144);
            this.picLike.Name = "picLike";
            this.picLike.Size = new System.Drawing.Size(53, 31);
            this.picLike.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picLike.TabIndex = 10;
            this.picLike.TabStop = false;
            this.picLike.Click += new System.EventHandler(this.picLike_Click);
            // 
            // PnlCover
            // 
            this.PnlCover.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PnlCover.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.PnlCover.Controls.Add(this.lblSlogan);
            this.PnlCover.Controls.Add(this.lblHeadline);
            this.PnlCover.Controls.Add(this.picLogo);
            this.PnlCover.Location = new System.Drawing.Point(12, 9);
            this.PnlCover.Name = "PnlCover";
            this.PnlCover.Size = new System.Drawing.Size(617, 455);
            this.PnlCover.TabIndex = 11;
            // 
            // lblSlogan
            // 
            this.lblSlogan.AutoSize = true;
            this.lblSlogan.Location = new System.Drawing.Point(321, 193);
            this.lblSlogan.Name = "lblSlogan";
            this.lblSlogan.Size = new System.Drawing.Size(204, 13);
            this.lblSlogan.TabIndex = 3;
            this.lblSlogan.Text = "Plan and verify your investment decisions!";
            // 
            // lblHeadline
            // 
            this.lblHeadline.AutoSize = true;
            this.lblHeadline.Font = new System.Drawing.Font("Arial", 50F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeadline.Location = new System.Drawing.Point(177, 114);
            this.lblHeadline.Name = "lblHeadline";
            this.lblHeadline.Size = new System.Drawing.Size(368, 76);
            this.lblHeadline.TabIndex = 2;
            this.lblHeadline.Text = "EzBacktest";
            // 
            // picLogo
            // 
            this.picLogo.Image = global::EzBacktest.Properties.Resources.graph3;
            this.picLogo.Location = new System.Drawing.Point(20, 83);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(151, 152);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 1;
            this.picLogo.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 30;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // LnkVideoTutorial
            // 
            this.LnkVideoTutorial.AutoSize = true;
            this.LnkVideoTutorial.Location = new System.Drawing.Point(347, 117);
            this.LnkVideoTutorial.Name = "LnkVideoTutorial";
            this.LnkVideoTutorial.Size = new System.Drawing.Size(106, 20);
            this.LnkVideoTutorial.TabIndex = 12;
            this.LnkVideoTutorial.TabStop = true;
            this.LnkVideoTutorial.Text = "Video Tutorial";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pnlControls.Controls.Add(this.lnkRecent2);
            this.pnlControls.Controls.Add(this.lnkAnnouncement2);
            this.pnlControls.Controls.Add(this.lnkDonate);
            this.pnlControls.Controls.Add(this.lblAnnouncements);
            this.pnlControls.Controls.Add(this.lnkHome);
            this.pnlControls.Controls.Add(this.lnkAnnouncement1);
            this.pnlControls.Controls.Add(this.lnkAbout);
            this.pnlControls.Controls.Add(this.lnkRecent4);
            this.pnlControls.Controls.Add(this.lnkRecent3);
            this.pnlControls.Controls.Add(this.lnkAnnouncement3);
            this.pnlControls.Controls.Add(this.lnkRecent1);
            this.pnlControls.Controls.Add(this.lnkNew);
            this.pnlControls.Controls.Add(this.label3);
            this.pnlControls.Controls.Add(this.label2);
            this.pnlControls.Controls.Add(this.label1);
            this.pnlControls.Controls.Add(this.picLike);
            this.pnlControls.Controls.Add(this.LnkVideoTutorial);
            this.pnlControls.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlControls.Location = new System.Drawing.Point(30, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(537, 438);
            this.pnlControls.TabIndex = 13;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pictureBox1.Image = global::EzBacktest.Properties.Resources.graph3;
            this.pictureBox1.Location = new System.Drawing.Point(376, 312);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(151, 152);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // WelcomeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(641, 469);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.PnlCover);
            this.Name = "WelcomeForm";
            this.Text = "Welcome";
            ((System.ComponentModel.ISupportInitialize)(this.picLike)).EndInit();
            this.PnlCover.ResumeLayout(false);
            this.PnlCover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.pnlControls.ResumeLayout(false);
            this.pnlControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.LinkLabel lnkNew;
        public System.Windows.Forms.LinkLabel lnkRecent1;
        public System.Windows.Forms.LinkLabel lnkRecent2;
        public System.Windows.Forms.LinkLabel lnkRecent3;
        public System.Windows.Forms.LinkLabel lnkRecent4;
        public System.Windows.Forms.LinkLabel lnkAbout;
        public System.Windows.Forms.LinkLabel lnkHome;
        public System.Windows.Forms.LinkLabel lnkDonate;
        public System.Windows.Forms.LinkLabel lnkAnnouncement3;
        public System.Windows.Forms.LinkLabel lnkAnnouncement2;
        public System.Windows.Forms.LinkLabel lnkAnnouncement1;
        public System.Windows.Forms.Label lblAnnouncements;
        private System.Windows.Forms.PictureBox picLike;
        public System.Windows.Forms.Panel PnlCover;
        private System.Windows.Forms.Label lblSlogan;
        private System.Windows.Forms.Label lblHeadline;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Timer timer1;
        public System.Windows.Forms.LinkLabel LnkVideoTutorial;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
