/*
 * Shows every stored setting in a three-column grid and writes back the values the user edits. The
 * constructor first reads a set of settings with their defaults, which stores any that are
 * missing, and only then fills the grid from Options.Settings, so those settings appear even
 * before any simulation has run. Saving compares each row with the stored value and writes only
 * the changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EzBacktest
{
    /// <summary>
    /// Lists every setting in Options.Settings, the code's defaults included, and saves what the
    /// user edits.
    /// </summary>
    class OptionsForm : Form
    {
        private DataGridView grid;
        private Button btnSave;

        public OptionsForm()
        {
            InitializeComponent();
            // The settings that the simulations and the graph read, with the same defaults, so
            // that they are listed before the first run.
            var read = new object[] { Backtest.CompareIndexTicker, Backtest.CompareIndexName, Options.SimulateToDate, Options.ReinvestDividends,
                Options.Settings.Get("Backtest", "startValue", "100000"),
                Options.Settings["Simulation"].GetFlag("Trim to available timeline", true),
                Options.Settings["Simulation"].GetFlag("DiscardDividends", false),
                Options.Settings["rebalance rules"].Get("X% down to cash, Y% up invest::X", "5"),
                Options.Settings["rebalance rules"].Get("X% down to cash, Y% up invest::Y", "5"),
                Options.Settings["Graph"].GetFlag("Show absolute values on measure label", true),
                Options.Settings.Get("Settings", "Risk free dividend yield", "SHV") };
            // Rows come in section order and then key order, because both dictionaries are sorted
            // without regard to case.
            foreach (var section in Options.Settings.Sections)
                foreach (var pair in section.Value.Values)
                    grid.Rows.Add(section.Key, pair.Key, pair.Value);
        }

        public void SaveSettings()
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                var section = Options.Settings[(string)row.Cells[0].Value];
                var key = (string)row.Cells[1].Value;
                var value = Convert.ToString(row.Cells[2].Value) ?? "";
                // Get uses the row's own value as its default, so a key missing from storage is
                // stored with that value and then compares equal. Only rows whose text differs
                // call Put, and each Put rewrites the file.
                if (section.Get(key, value) != value)
                    section.Put(key, value);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveSettings();
            Close();
        }

        private void InitializeComponent()
        {
            this.grid = new DataGridView();
            this.btnSave = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.Columns.Add("Section", "Section");
            this.grid.Columns.Add("Setting", "Setting");
            this.grid.Columns.Add("Value", "Value");
            this.grid.Columns[0].ReadOnly = true;
            this.grid.Columns[0].Width = 120;
            this.grid.Columns[1].ReadOnly = true;
            this.grid.Columns[1].Width = 260;
            this.grid.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.Dock = DockStyle.Bottom;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(600, 30);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // OptionsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(640, 400);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnSave);
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.Text = "Options";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
