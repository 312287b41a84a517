using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using EzBacktest;
using Xunit;
using YahooFinanceGate;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EzBacktest.Tests
{
    /// <summary>
    /// One quote server stand-in for the whole run, reached as the default proxy, a settings file
    /// of the test's own, and the main window that the program's forms report to.
    /// </summary>
    static class TestSupport
    {
        public static QuoteServer.Server Server;
        static readonly string folder = Path.Combine(Path.GetTempPath(), "EzBacktest.Tests." + Guid.NewGuid().ToString("N"));

        public static string Folder
        {
            get
            {
                Start();
                return folder;
            }
        }

        public static void Start()
        {
            if (Server != null)
                return;
            Directory.CreateDirectory(folder);
            Server = new QuoteServer.Server(0);
            Server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Server.Port);
            StatusUpdaters.Current = StatusUpdaters.DumpOut;
            FreshSettings();
        }

        /// <summary>
        /// A new settings file; the first week is set so that no donation ask opens a box.
        /// </summary>
        public static string FreshSettings()
        {
            var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".ini");
            Options.Settings = new SettingsFile(path);
            Options.Settings["Usage"].Put("FirstDay", DateTime.Today.ToShortDateString());
            return path;
        }

        public static AppForm MainForm()
        {
            Start();
            if (Program.MainForm == null || Program.MainForm.IsDisposed)
            {
                Program.MainForm = new AppForm();
                Program.MainForm.Show();
                Pump(200);
            }
            return Program.MainForm;
        }

        public static void Pump(int milis)
        {
            Backtest.spendTime(milis);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Raises a control's protected event method, as a click or a mouse move would.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        public static T LastOpen<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
        }

        public static string WritePortfolio(string name, params string[] tickerAndAllocation)
        {
            var file = new PortfolioFile() { Title = name };
            for (int i = 0; i < tickerAndAllocation.Length; i += 2)
                file.Lines.Add(new PortfolioFileLine() { Ticker = tickerAndAllocation[i], PercentAllocationTxt = tickerAndAllocation[i + 1], Note = "" });
            var path = Path.Combine(Folder, name + ".xpfl");
            file.Save(path);
            return path;
        }

        /// <summary>
        /// A history on consecutive weekdays from start, built newest first as downloads are.
        /// </summary>
        public static TickerHistory History(string ticker, decimal allocation, DateTime start, params decimal[] closes)
        {
            var days = new List<DayQuote>();
            var date = start;
            foreach (var close in closes)
            {
                while (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                    date = date.AddDays(1);
                days.Add(new DayQuote() { Ticker = ticker, TheDate = date, closeValue = close, AdjClose = close, openValue = close });
                date = date.AddDays(1);
            }
            days.Reverse();
            return new TickerHistory(ticker, start, date) { History = days.ToArray(), allocation = allocation };
        }

        /// <summary>
        /// Runs the action as on a machine of the named culture, such as one with a decimal comma.
        /// </summary>
        public static void InCulture(string name, Action action)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
            try
            {
                action();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        public static NotifyHandler Notes(List<string> notes)
        {
            return (msg, milis, priority) => notes.Add(priority + ":" + msg);
        }
    }

    /// <summary>
    /// A test run with the program's main window open, which is closed at the test's end as the
    /// user's exit closes it.
    /// </summary>
    public abstract class MainWindowTest : IDisposable
    {
        internal readonly AppForm app = TestSupport.MainForm();

        public void Dispose()
        {
            app.Close();
        }
    }
}
