/*
 * Edits one portfolio as a grid and keeps a PortfolioFile in step with it. Assigning Portfolio
 * fills the grid under the filling flag, which mutes the change handlers. A user edit runs
 * grid_CellValueChanged, which looks up a typed ticker and then rebuilds every line from the grid
 * through readLines; removing a row also runs readLines. The title is kept both here and in the
 * portfolio and reported through TitleChanged, which AppForm uses for the window caption. Save
 * asks for a path when none is known or when Save As was chosen.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using YahooFinanceGate;

namespace EzBacktest
{
    /// <summary>
    /// The portfolio editor: an MDI child with one grid row for each portfolio line.
    /// </summary>
    class PortfolioForm : Form, IFriendlyMdiChild
    {
        /// <summary>
        /// These indexes must match the order of the Columns.Add calls in InitializeComponent.
        /// </summary>
        const int TickerColumn = 0, AllocationColumn = 1, CompanyColumn = 2, YieldColumn = 3, NoteColumn = 4;

        private DataGridView grid;
        private Label lblCash;
        PortfolioFile portfolio = new PortfolioFile();
        string title;
        /// <summary>
        /// While true, grid changes made by code are not read back into the portfolio.
        /// </summary>
        bool filling;

        public event Action<IFriendlyMdiChild, string> TitleChanged;

        public PortfolioForm()
        {
            InitializeComponent();
            Title = "New portfolio";
            updateCash();
        }

        public PortfolioFile Portfolio
        {
            get { return portfolio; }
            set
            {
                portfolio = value;
                filling = true;
                // Rows.Clear raises RowsRemoved, which calls readLines. Because filling is already
                // true, that call returns early instead of overwriting the new lines with an empty
                // grid.
                grid.Rows.Clear();
                foreach (var line in portfolio.Lines)
                    grid.Rows.Add(line.Ticker, line.PercentAllocationTxt, line.CompanyName, line.DividendYield.ToString("0.00"), line.Note);
                filling = false;
                // With no stored title, the file name is used: a path ending in Growth.xpfl gives
                // "Growth".
                Title = string.IsNullOrEmpty(portfolio.Title) ? Path.GetFileNameWithoutExtension(portfolio.Path) : portfolio.Title;
                updateCash();
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                // Copied into the portfolio so the title is saved with it; the event then updates
                // any listener such as the caption.
                portfolio.Title = value;
                TitleChanged?.Invoke(this, value);
            }
        }

        public string FilePath
        {
            get { return portfolio.Path; }
        }

        /// <summary>
        /// An untouched new window, which opening a file replaces.
        /// </summary>
        public bool IsEmpty
        {
            get { return portfolio.Lines.Count == 0 && FilePath == null; }
        }

        public bool Save(bool saveAs)
        {
            var path = FilePath;
            // The dialog opens for a portfolio that has never been saved and for Save As; a
            // cancelled dialog returns false and writes nothing.
            if (path == null || saveAs)
            {
                var sd = new SaveFileDialog();
                Program.MainForm.VerifyLastFilesDir();
                sd.InitialDirectory = Program.MainForm.LastFilesDir;
                sd.Filter = PortfolioFile.FileFilter;
                sd.FileName = Title;
                if (sd.ShowDialog(this) != DialogResult.OK)
                    return false;
                path = sd.FileName;
                // The title follows the chosen file name, which also renames the window.
                Title = Path.GetFileNameWithoutExtension(path);
            }
            portfolio.Save(path);
            return true;
        }

        static string cellText(DataGridViewRow row, int column)
        {
            // Gives the cell's text for any value type, and "" for an unset cell.
            return Convert.ToString(row.Cells[column].Value) ?? "";
        }

        /// <summary>
        /// Reads the lines back from the grid; a typed ticker gets its company name and dividend
        /// yield looked up.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Edits made by code under filling are ignored, and so are header cells with a
            // negative row index.
            if (filling || e.RowIndex < 0)
                return;
            if (grid.Rows[e.RowIndex].IsNewRow)
            {
                // Under Mono a cell typed into the new row holds its text only after this event.
                BeginInvoke(new Action(() => { if (!grid.Rows[e.RowIndex].IsNewRow) grid_CellValueChanged(sender, e); }));
                return;
            }
            // Only a change in the ticker column starts a lookup; the other columns just go back
            // into the lines.
            if (e.ColumnIndex == TickerColumn)
                lookUpTicker(grid.Rows[e.RowIndex]);
            readLines();
        }

        void readLines()
        {
            if (filling)
                return;
            // Rebuilds the whole line list from the grid on every change, skipping the placeholder
            // row for new entries.
            portfolio.Lines = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r =>
            {
                var line = new PortfolioFileLine()
                {
                    Ticker = cellText(r, TickerColumn).Trim(),
                    PercentAllocationTxt = cellText(r, AllocationColumn),
                    CompanyName = cellText(r, CompanyColumn),
                    Note = cellText(r, NoteColumn)
                };
                // An unparsable yield leaves DividendYield at 0, because TryParse sets its out
                // value to zero when it fails.
                decimal.TryParse(cellText(r, YieldColumn), out line.DividendYield);
                return line;
            }).ToList();
            updateCash();
        }

        void lookUpTicker(DataGridViewRow row)
        {
            var ticker = cellText(row, TickerColumn).Trim();
            if (ticker == "")
                return;
            Program.MainForm.StatusText = "Looking up " + ticker;
            // An unknown ticker leaves the company and yield cells as they were and only reports
            // the problem in the status bar.
            if (!QuotesGate.TryStock(ticker))
            {
                Program.MainForm.StatusText = "Unknown ticker: " + ticker;
                return;
            }
            var quote = QuotesGate.GetQuote(ticker, new[] { QuoteItem.CompanyName, QuoteItem.DivYield });
            // Filling is set around these writes so they do not re-enter grid_CellValueChanged;
            // readLines in the caller picks up the new values afterwards.
            filling = true;
            row.Cells[CompanyColumn].Value = quote.Get(QuoteItem.CompanyName);
            // A missing yield becomes 0 and is shown as "0.00".
            row.Cells[YieldColumn].Value = Convert.ToDecimal(quote.Get(QuoteItem.DivYield) ?? 0m).ToString("0.00");
            filling = false;
            Program.MainForm.StatusText = ticker + ": " + quote.Get(QuoteItem.CompanyName);
        }

        void updateCash()
        {
            // The "0.##" format drops trailing zeros: 12.5 shows as "12.5" and 40 as "40".
            lblCash.Text = "Cash: " + portfolio.Cash.ToString("0.##") + "%";
        }

        private void InitializeComponent()
        {
            this.grid = new DataGridView();
            this.lblCash = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Columns.Add("Ticker", "Ticker");
            this.grid.Columns.Add("Allocation", "Allocation %");
            this.grid.Columns.Add("CompanyName", "Company name");
            this.grid.Columns.Add("DividendYield", "Dividend yield %");
            this.grid.Columns.Add("Note", "Note");
            this.grid.Columns[CompanyColumn].ReadOnly = true;
            this.grid.Columns[CompanyColumn].Width = 220;
            this.grid.Columns[YieldColumn].ReadOnly = true;
            this.grid.Columns[NoteColumn].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.TabIndex = 0;
            this.grid.CellValueChanged += new DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.RowsRemoved += (s, e) => readLines();
            // 
            // lblCash
            // 
            this.lblCash.Dock = DockStyle.Bottom;
            this.lblCash.Name = "lblCash";
            this.lblCash.Size = new Size(600, 20);
            this.lblCash.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // PortfolioForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(640, 300);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.lblCash);
            this.Name = "PortfolioForm";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
