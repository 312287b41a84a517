/*
 * Runs the main MDI window, which joins the portfolio editors, saved graphs, the simulation
 * commands and the stored settings. OnLoad builds the Welcome page and wires its links, so
 * recentLinks and updateRecentLinks work only after it has run; paths given on the command line
 * are opened after that. Opening and saving go through OpenFile and SaveActive, and both record
 * the path in the four-slot recent list kept in Options.Settings, then refresh the Welcome links.
 * Backtest and Correlation read the rule and the months from the tool strip and run through
 * compute, which holds Busy for the length of the run and afterwards shows any gathered
 * notifications and perhaps the donation prompt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace EzBacktest
{
    /// <summary>
    /// The main window: an MDI container with the Welcome page, the portfolio editors, the
    /// simulation commands and a status bar.
    /// </summary>
    class AppForm : Form, IStatusTarget
    {
        /// <summary>
        /// DonatePage and VideoTutorialPage are built by appending a path to this value, so it has
        /// to keep its trailing slash.
        /// </summary>
        public const string HomePage = "http://portfolio-tool.example/";
        public const string DonatePage = HomePage + "donate";
        public const string VideoTutorialPage = HomePage + "video-tutorial";
        /// <summary>
        /// OpenFile matches this suffix case-insensitively to choose its graph branch, and open()
        /// builds the graph file filter from it.
        /// </summary>
        const string GraphExtension = ".xPortfolioGraph";

        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem newMenuItem;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem saveAsMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem simulateMenu;
        private ToolStripMenuItem backtestMenuItem;
        private ToolStripMenuItem correlationMenuItem;
        private ToolStripMenuItem bullBearMenuItem;
        private ToolStripMenuItem smaTraderMenuItem;
        private ToolStripMenuItem costAveragingMenuItem;
        private ToolStripMenuItem optionsMenuItem;
        private ToolStripMenuItem windowMenu;
        private ToolStripMenuItem helpMenu;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem homeMenuItem;
        private ToolStripMenuItem donateMenuItem;
        private ToolStripMenuItem videoTutorialMenuItem;
        private ToolStrip toolStrip;
        private ToolStripButton btnNew;
        private ToolStripButton btnOpen;
        private ToolStripButton btnSave;
        private ToolStripLabel lblRule;
        /// <summary>
        /// The constructor fills it with every RebalanceRule value, and Backtest_Click casts
        /// SelectedItem straight back to RebalanceRule; the DropDownList style means no typed text
        /// can take that place.
        /// </summary>
        internal ToolStripComboBox cboRule;
        private ToolStripLabel lblMonths;
        /// <summary>
        /// The combo is editable, so both commands parse its Text and silently do nothing when the
        /// text is not an integer.
        /// </summary>
        internal ToolStripComboBox cboMonths;
        private ToolStripButton btnBacktest;
        private ToolStripButton btnCorrelation;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblStatus;
        /// <summary>
        /// Created in OnLoad rather than in the constructor, so it is null until the form loads.
        /// </summary>
        internal WelcomeForm welcome;
        bool busy;

        public AppForm()
        {
            InitializeComponent();
            foreach (RebalanceRule rule in Enum.GetValues(typeof(RebalanceRule)))
                cboRule.Items.Add(rule);
            // Quarterly is the preselected rule, so SelectedItem is never null when a command
            // first casts it.
            cboRule.SelectedItem = RebalanceRule.Quarterly;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Has to run before recentLinks or updateRecentLinks is used, because both read this
            // form's link controls.
            welcome = new WelcomeForm() { MdiParent = this };
            welcome.lnkNew.LinkClicked += (s, a) => NewPortfolio();
            foreach (var lnk in recentLinks)
                lnk.LinkClicked += (s, a) => OpenFile((string)((LinkLabel)s).Tag);
            welcome.lnkAbout.LinkClicked += (s, a) => about();
            welcome.lnkHome.LinkClicked += (s, a) => OpenPage(HomePage);
            welcome.lnkDonate.LinkClicked += (s, a) => OpenPage(DonatePage);
            welcome.LnkVideoTutorial.LinkClicked += (s, a) => OpenPage(VideoTutorialPage);
            updateRecentLinks();
            welcome.Show();

            // A portfolio path given on the command line, as the .xpfl file association passes it.
            foreach (var arg in Environment.GetCommandLineArgs().Skip(1))
                if (PortfolioFile.IsPortfolio(arg) && File.Exists(arg))
                    OpenFile(arg);
        }

        /// <summary>
        /// While true the wait cursor shows and the commands do not start.
        /// </summary>
        public bool Busy
        {
            get { return busy; }
            set
            {
                // Both UseWaitCursor and Cursor are set, so the wait cursor appears over the child
                // windows as well as over the frame.
                busy = value;
                UseWaitCursor = value;
                Cursor = value ? Cursors.WaitCursor : Cursors.Default;
            }
        }

        public string StatusText
        {
            get { return lblStatus.Text; }
            set
            {
                lblStatus.Text = value;
                // Refresh repaints the strip at once, so the text shows even while a long command
                // keeps the message loop from running.
                statusStrip.Refresh();
            }
        }

        /// <summary>
        /// The folder of the last opened or saved file.
        /// </summary>
        public string LastFilesDir
        {
            // When the key is missing, Get stores the Documents path, so reading this property can
            // write the settings file.
            get { return Options.Settings["Files"].Get("Last folder", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
            set { Options.Settings["Files"].Put("Last folder", value); }
        }

        public void VerifyLastFilesDir()
        {
            // Run before a file dialog uses LastFilesDir, so a folder that has since been deleted
            // falls back to Documents.
            if (!Directory.Exists(LastFilesDir))
                LastFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// The last four portfolio files opened or saved, newest first.
        /// </summary>
        public List<string> RecentFiles
        {
            get
            {
                var section = Options.Settings["Recent files"];
                // Has is checked first because Get would store an empty default for every missing
                // slot. Blank slots are skipped, so File1=a, File2="", File3=b gives [a, b].
                return Enumerable.Range(1, 4).Where(i => section.Has("File" + i)).Select(i => section.Get("File" + i, "")).Where(f => f != "").ToList();
            }
        }

        void addRecentFile(string path)
        {
            var files = RecentFiles;
            // Removing the path first, ignoring case, moves a reopened file to the front and does
            // not list it twice: [A,B,C,D] plus C gives [C,A,B,D].
            files.RemoveAll(f => string.Equals(f, path, StringComparison.InvariantCultureIgnoreCase));
            files.Insert(0, path);
            // All four slots are rewritten, and slots past the list's end get "". So [A,B,C,D]
            // plus E stores E,A,B,C and D drops off. Each Put saves the whole file.
            for (int i = 0; i < 4; i++)
                Options.Settings["Recent files"].Put("File" + (i + 1), i < files.Count ? files[i] : "");
            LastFilesDir = Path.GetDirectoryName(path);
            updateRecentLinks();
        }

        LinkLabel[] recentLinks
        {
            // Builds a new array on every read from the Welcome form's four links, in slot order.
            get { return new[] { welcome.lnkRecent1, welcome.lnkRecent2, welcome.lnkRecent3, welcome.lnkRecent4 }; }
        }

        void updateRecentLinks()
        {
            var files = RecentFiles;
            var links = recentLinks;
            for (int i = 0; i < links.Length; i++)
            {
                // Links beyond the number of recent files are hidden, so two files leave links
                // three and four invisible.
                links[i].Visible = i < files.Count;
                if (i < files.Count)
                {
                    // The link shows only the file name, while the full path goes in Tag for the
                    // click handler.
                    links[i].Text = Path.GetFileNameWithoutExtension(files[i]);
                    links[i].Tag = files[i];
                }
            }
        }

        public PortfolioForm NewPortfolio()
        {
            // Keeps the window caption in step with the editor's Title from now on.
            var editor = new PortfolioForm() { MdiParent = this };
            ((IFriendlyMdiChild)editor).TitleChanged += (child, title) => ((Form)child).Text = title;
            // Set once by hand, because the editor's constructor assigned Title before this
            // handler was attached.
            editor.Text = editor.Title;
            editor.Show();
            return editor;
        }

        /// <summary>
        /// Opens a portfolio into the active editor when that is an untouched new one, or a saved
        /// graph into a graph window.
        /// </summary>
        public void OpenFile(string path)
        {
            try
            {
                // A saved graph opens in its own GraphForm and never touches an editor.
                if (path.EndsWith(GraphExtension, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Any exception from loading or reading the XML lands in the catch below, and
                    // its only effect is the status text.
                    var root = XDocument.Load(path).Root;
                    var graph = new GraphForm();
                    graph.SetAllocation(PortfolioFile.FromXmlAllocationDataElement(root.Element("AllocationData")));
                    graph.SetPortfolioPts(PortfolioDataPoints.FromXElement(root.Element("PortfolioDataPoints")));
                    graph.PortfolioTitle = (string)root.Attribute("Title");
                    graph.Show();
                    // A graph file updates only the last folder; the recent list holds portfolio
                    // paths.
                    LastFilesDir = Path.GetDirectoryName(path);
                    return;
                }

                var portfolio = PortfolioFile.FromFile(path);
                // The active editor is reused only when IsEmpty holds (no lines and no path).
                // Otherwise a new editor opens, so no edited or saved portfolio is ever
                // overwritten.
                var editor = ActiveMdiChild as PortfolioForm;
                if (editor == null || !editor.IsEmpty)
                    editor = NewPortfolio();
                // The Portfolio setter refills the grid and sets the title, which updates the
                // caption.
                editor.Portfolio = portfolio;
                // Reached only after FromFile succeeds, so a file that fails to load is never
                // added to the recent list.
                addRecentFile(path);
                StatusText = "Opened " + path;
            }
            catch (Exception ex)
            {
                StatusText = "Failed to open " + path + ": " + ex.Message;
            }
        }

        void open()
        {
            var ofd = new OpenFileDialog();
            VerifyLastFilesDir();
            ofd.InitialDirectory = LastFilesDir;
            ofd.Filter = PortfolioFile.FileFilter + "|Portfolio Graphs|*" + GraphExtension;
            if (ofd.ShowDialog(this) == DialogResult.OK)
                OpenFile(ofd.FileName);
        }

        internal void SaveActive(bool saveAs)
        {
            // Only children that implement IFriendlyMdiChild can be saved; with none active, or
            // any other kind of window, nothing happens.
            var child = ActiveMdiChild as IFriendlyMdiChild;
            if (child == null)
                return;
            // The recent list and the status change only when Save reports true; a cancelled
            // dialog leaves both as they were.
            if (child.Save(saveAs))
            {
                addRecentFile(child.FilePath);
                StatusText = "Saved " + child.FilePath;
            }
        }

        PortfolioForm activePortfolio()
        {
            // Returns null and explains why in the status bar when no portfolio editor is active;
            // the commands then return.
            var editor = ActiveMdiChild as PortfolioForm;
            if (editor == null)
                StatusText = "Open or create a portfolio first";
            return editor;
        }

        /// <summary>
        /// Runs one compute command with a status window shown while it runs.
        /// </summary>
        void compute(Func<IStatusTarget, bool> simulation)
        {
            // A second command started while one runs returns at once; showTool makes the same
            // check.
            if (Busy)
                return;
            Program.usageCount++;
            Busy = true;
            var status = new StatusFrm();
            status.Show(this);
            // The finally block closes the status window and clears Busy even when the simulation
            // throws. In that case the notifications and the donation prompt below are skipped.
            try
            {
                simulation(status);
            }
            finally
            {
                status.Close();
                Busy = false;
            }
            ShowPriorityNotifications();
            askForDonation();
        }

        public void Backtest_Click(object sender, EventArgs e)
        {
            var editor = activePortfolio();
            int months;
            // Both the editor and a numeric month count are required; either one missing ends the
            // command without a message.
            if (editor == null || !int.TryParse(cboMonths.Text, out months))
                return;
            // The rule, the months and the editor are captured before compute runs, so the
            // simulation uses the values from the time of the click.
            var rule = (RebalanceRule)cboRule.SelectedItem;
            // The simulation receives the editor's lines, the portfolio's average yield and its
            // title for the result windows.
            compute(status => Backtest.SimulateAndPresent(rule, months, editor.Portfolio.Lines, status, editor.Portfolio.GetAvgYld(), editor.Title));
        }

        public void Correlation_Click(object sender, EventArgs e)
        {
            var editor = activePortfolio();
            int months;
            if (editor == null || !int.TryParse(cboMonths.Text, out months))
                return;
            compute(status => Backtest.SimulateCorrelationMatrix(months, editor.Portfolio.Lines, status, editor.Title));
        }

        /// <summary>
        /// Shows the Medium and High notifications gathered by the simulations once.
        /// </summary>
        public void ShowPriorityNotifications()
        {
            if (Backtest.PriorityNotifications.Count == 0)
                return;
            // The list is joined and then cleared before the box is shown, so each message appears
            // only once.
            var text = string.Join("\r\n", Backtest.PriorityNotifications.ToArray());
            Backtest.PriorityNotifications.Clear();
            MessageBox.Show(this, text, "EzBacktest", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Not in the first week, not once the user donated, and at most once a week.
        /// </summary>
        void askForDonation()
        {
            // Compares whole days since the last prompt: after asking on one day, the prompt
            // returns at the earliest seven days later.
            if (Program.didDonate || Program.isFirstWeek || DateTime.Today.Subtract(Program.lastDonateAsk).TotalDays < 7)
                return;
            // Stamped before the box is shown, so a No answer also waits another week.
            Program.lastDonateAsk = DateTime.Today;
            if (MessageBox.Show(this, "EzBacktest is free. If it helps you, please consider a donation.\r\n\r\nOpen the donation page?", "EzBacktest", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                OpenPage(DonatePage);
                // A Yes answer alone sets didDonate, and that stops every later prompt.
                Program.didDonate = true;
            }
        }

        public static void OpenPage(string url)
        {
            try
            {
                // Any failure to launch the page is swallowed, so the menu items and Welcome links
                // never show an error.
                Process.Start(url);
            }
            catch { }
        }

        void about()
        {
            MessageBox.Show(this, Application.ProductName + " version " + Application.ProductVersion, "About EzBacktest");
        }

        void showTool(Form tool)
        {
            // Tool windows cannot open while a compute command is running.
            if (Busy)
                return;
            tool.Show(this);
        }

        /// <summary>
        /// The Window menu is set as the MDI window list, and each toolbar button shares its
        /// handler with the matching menu item.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new MenuStrip();
            this.fileMenu = new ToolStripMenuItem();
            this.newMenuItem = new ToolStripMenuItem();
            this.openMenuItem = new ToolStripMenuItem();
            this.saveMenuItem = new ToolStripMenuItem();
            this.saveAsMenuItem = new ToolStripMenuItem();
            this.exitMenuItem = new ToolStripMenuItem();
            this.simulateMenu = new ToolStripMenuItem();
            this.backtestMenuItem = new ToolStripMenuItem();
            this.correlationMenuItem = new ToolStripMenuItem();
            this.bullBearMenuItem = new ToolStripMenuItem();
            this.smaTraderMenuItem = new ToolStripMenuItem();
            this.costAveragingMenuItem = new ToolStripMenuItem();
            this.optionsMenuItem = new ToolStripMenuItem();
            this.windowMenu = new ToolStripMenuItem();
            this.helpMenu = new ToolStripMenuItem();
            this.aboutMenuItem = new ToolStripMenuItem();
            this.homeMenuItem = new ToolStripMenuItem();
            this.donateMenuItem = new ToolStripMenuItem();
            this.videoTutorialMenuItem = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.btnNew = new ToolStripButton();
            this.btnOpen = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.lblRule = new ToolStripLabel();
            this.cboRule = new ToolStripComboBox();
            this.lblMonths = new ToolStripLabel();
            this.cboMonths = new ToolStripComboBox();
            this.btnBacktest = new ToolStripButton();
            this.btnCorrelation = new ToolStripButton();
            this.statusStrip = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.fileMenu, this.simulateMenu, this.windowMenu, this.helpMenu });
            this.menuStrip.MdiWindowListItem = this.windowMenu;
            this.menuStrip.Name = "menuStrip";
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] { this.newMenuItem, this.openMenuItem, this.saveMenuItem, this.saveAsMenuItem, new ToolStripSeparator(), this.exitMenuItem });
            this.fileMenu.Text = "&File";
            this.newMenuItem.Text = "&New portfolio";
            this.newMenuItem.Image = Properties.Resources.new_16;
            this.newMenuItem.ShortcutKeys = Keys.Control | Keys.N;
            this.newMenuItem.Click += (s, e) => NewPortfolio();
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Image = Properties.Resources.open_16;
            this.openMenuItem.ShortcutKeys = Keys.Control | Keys.O;
            this.openMenuItem.Click += (s, e) => open();
            this.saveMenuItem.Text = "&Save";
            this.saveMenuItem.Image = Properties.Resources.save_16;
            this.saveMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            this.saveMenuItem.Click += (s, e) => SaveActive(false);
            this.saveAsMenuItem.Text = "Save &As...";
            this.saveAsMenuItem.Click += (s, e) => SaveActive(true);
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += (s, e) => Close();
            // 
            // simulateMenu
            // 
            this.simulateMenu.DropDownItems.AddRange(new ToolStripItem[] { this.backtestMenuItem, this.correlationMenuItem, new ToolStripSeparator(), this.bullBearMenuItem, this.smaTraderMenuItem, this.costAveragingMenuItem, new ToolStripSeparator(), this.optionsMenuItem });
            this.simulateMenu.Text = "&Simulate";
            this.backtestMenuItem.Text = "&Backtest portfolio";
            this.backtestMenuItem.Image = Properties.Resources.Play;
            this.backtestMenuItem.Click += this.Backtest_Click;
            this.correlationMenuItem.Text = "&Correlation matrix";
            this.correlationMenuItem.Image = Properties.Resources.graph2;
            this.correlationMenuItem.Click += this.Correlation_Click;
            this.bullBearMenuItem.Text = "Bull/Bear strategy...";
            this.bullBearMenuItem.Click += (s, e) => showTool(new BullBearSimSetupForm());
            this.smaTraderMenuItem.Text = "SMA trader...";
            this.smaTraderMenuItem.Click += (s, e) => showTool(new SetupSmaTraderForm());
            this.costAveragingMenuItem.Text = "Cost averaging...";
            this.costAveragingMenuItem.Click += (s, e) => showTool(new SetupCostAveragingForm());
            this.optionsMenuItem.Text = "&Options...";
            this.optionsMenuItem.Click += (s, e) => new OptionsForm().ShowDialog(this);
            this.windowMenu.Text = "&Window";
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new ToolStripItem[] { this.videoTutorialMenuItem, this.homeMenuItem, this.donateMenuItem, new ToolStripSeparator(), this.aboutMenuItem });
            this.helpMenu.Text = "&Help";
            this.videoTutorialMenuItem.Text = "Video tutorial";
            this.videoTutorialMenuItem.Click += (s, e) => OpenPage(VideoTutorialPage);
            this.homeMenuItem.Text = "Home page";
            this.homeMenuItem.Click += (s, e) => OpenPage(HomePage);
            this.donateMenuItem.Text = "Donate";
            this.donateMenuItem.Click += (s, e) => OpenPage(DonatePage);
            this.aboutMenuItem.Text = "About";
            this.aboutMenuItem.Click += (s, e) => about();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnNew, this.btnOpen, this.btnSave, new ToolStripSeparator(), this.lblRule, this.cboRule, this.lblMonths, this.cboMonths, this.btnBacktest, this.btnCorrelation });
            this.toolStrip.Name = "toolStrip";
            this.btnNew.Image = Properties.Resources.new_16;
            this.btnNew.ToolTipText = "New portfolio";
            this.btnNew.Click += (s, e) => NewPortfolio();
            this.btnOpen.Image = Properties.Resources.open_16;
            this.btnOpen.ToolTipText = "Open";
            this.btnOpen.Click += (s, e) => open();
            this.btnSave.Image = Properties.Resources.save_16;
            this.btnSave.ToolTipText = "Save";
            this.btnSave.Click += (s, e) => SaveActive(false);
            this.lblRule.Text = "Rebalance:";
            this.cboRule.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboRule.Size = new Size(170, 23);
            this.lblMonths.Text = "Months:";
            this.cboMonths.Items.AddRange(new object[] { "12", "24", "36", "60", "120", "240" });
            this.cboMonths.Text = "60";
            this.cboMonths.Size = new Size(60, 23);
            this.btnBacktest.Image = Properties.Resources.Play;
            this.btnBacktest.Text = "Backtest";
            this.btnBacktest.Click += this.Backtest_Click;
            this.btnCorrelation.Image = Properties.Resources.graph2;
            this.btnCorrelation.Text = "Correlation";
            this.btnCorrelation.Click += this.Correlation_Click;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.Add(this.lblStatus);
            this.statusStrip.Name = "statusStrip";
            this.lblStatus.Text = "Ready";
            // 
            // AppForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 700);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.statusStrip);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "AppForm";
            this.Text = "EzBacktest";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
