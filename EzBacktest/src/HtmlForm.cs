/*
 * Shows HTML text in a WebBrowser that fills the window; setting Html keeps the string and loads
 * it as the page.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EzBacktest
{
    /// <summary>
    /// Shows an HTML page, such as the correlation matrix.
    /// </summary>
    class HtmlForm : Form
    {
        private WebBrowser webBrowser;
        string html;

        public HtmlForm()
        {
            InitializeComponent();
        }

        public string Html
        {
            get { return html; }
            set
            {
                html = value;
                webBrowser.DocumentText = value;
            }
        }

        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.TabIndex = 0;
            // 
            // HtmlForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(640, 480);
            this.Controls.Add(this.webBrowser);
            this.Name = "HtmlForm";
            this.Text = "HtmlForm";
            this.ResumeLayout(false);
        }
    }
}
