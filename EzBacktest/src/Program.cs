using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

namespace EzBacktest
{
    /// <summary>
    /// Entry point. It registers the .xpfl file type, runs the main form and writes any exception
    /// it reaches to a log file in My Documents.
    /// </summary>
    static class Program
    {
        #region shell api imports
        /// <summary>
        /// SleepEx - https://msdn.microsoft.com/en-us/library/windows/desktop/ms686307(v=vs.85).aspx
        /// Causes the current thread to enter an alertable state where the system can execute queued asynchronous procedure calls (APCs).
        /// The system may execute the queued APCs immediately if no other threads on this system are in an alertable wait state.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint SleepEx(uint dwMilliseconds, bool bAlertable);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern void SHChangeNotify(Int32 wEventId, Int32 uFlags, Int32 dwItem1, Int32 dwItem2);

        [DllImport("Kernel32.dll")]
        private static extern uint GetShortPathName(string lpszLongPath, [Out] System.Text.StringBuilder lpszShortPath, uint cchBuffer);

        /// <summary>
        /// Convert file path into 8.3 short path naming convention.
        /// </summary>
        /// <param name="longName">The original file path string.</param>
        /// <returns>The 8.3 version of the file path.</returns>
        private static string ToShortPathName(string longName)
        {
            // The capacity is passed as cchBuffer, so the API writes at most 1000 characters. Its
            // return value is not checked.
            StringBuilder s = new StringBuilder(1000);
            GetShortPathName(longName, s, (uint)s.Capacity);
            return s.ToString();
        }
        #endregion

        /// <summary>
        /// Creates a new association in the registry between a file extension (.txt, .rtf, .jpg, etc.) and a "class", which is just a description of the file.
        /// The reason that we need the second one, the "class", is because the first registry key can be associated with more than one class.
        /// For example, the extension .txt can be associated with the class "txt" or "textfile."
        /// And the extension .jpg can be associated with the common graphic class of "Paint.Picture" or "jpeg"
        /// </summary>
        /// <param name="extension">The extension (.txt, .rtf, .jpg, etc.) that you want to associate with another "class"; example: ".jpg"</param>
        /// <param name="className">The name of the class that you want to assocaite the extension with; example: "jpeg"</param>
        /// <param name="description">The description of the Class; example: "JPEG Image"</param>
        /// <param name="exeProgram">" "</param>
        /// <param name="iconPath">Path and filename to the icon for the program.</param>
        /// <returns>True is method sucessful, otherwise false.</returns>
        public static bool CreateFileAssociation(String extension, String className, String description, String exeProgram, String iconPath)
        {
            // Accepts "xpfl" as well as ".xpfl". An empty extension makes Substring throw here,
            // before the try, so the caller gets an exception instead of false.
            if (extension.Substring(0, 1) != ".") extension = "." + extension;
            Microsoft.Win32.RegistryKey rkey = null;
            Microsoft.Win32.RegistryKey rkey1 = null;
            Microsoft.Win32.RegistryKey rkey2 = null;
            try
            {
                // check to see if the extension is already associated.
                try
                {
                    // Any existing key for the extension is left untouched, so the association is
                    // written only the first time. Errors while opening the key are swallowed and
                    // creation is tried anyway.
                    Microsoft.Win32.RegistryKey tmpRkey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension, false);
                    if (tmpRkey != null)
                    {
                        // file extension already associated with something
                        tmpRkey.Close();
                        return false;
                    }
                }
                catch { }

                // if not, then create the association between the file extension and the class
                rkey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(extension);
                // An empty value name sets the key's default value.
                rkey.SetValue("", className);

                // then set extension's class to have a description
                rkey1 = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(className);
                rkey1.SetValue("", description);

                // Set the icon
                using (Microsoft.Win32.RegistryKey iconKey = rkey1.CreateSubKey("DefaultIcon"))
                    iconKey.SetValue("", ToShortPathName(iconPath));

                // set the command for opening/launching the file
                // the command in the registry looks like "notepad.exe "%1"" with quotes where %1 is the fully
                // qualified path of the file to open
                rkey2 = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(className + "\\Shell\\Open\\Command");
                // The program path and %1 are quoted so that paths containing spaces reach the
                // shell whole and the program as a single argument.
                rkey2.SetValue("", "\"" + exeProgram + "\" \"%1\"");
            }
            catch
            {
                // Any registry failure, such as missing rights to write under HKCR, returns false.
                // Keys created before the failure stay in place.
                return false;
            }
            finally
            {
                if (rkey != null) rkey.Close();
                if (rkey1 != null) rkey1.Close();
                if (rkey2 != null) rkey2.Close();
            }

            // Notify Windows that file associations have changed
            SHChangeNotify(0x8000000, 0, 0, 0);

            return true;
        }


        /// <summary>
        /// Set before the form is shown, so other code can reach the form while its handle is being
        /// created.
        /// </summary>
        public static AppForm MainForm;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
			// Installed before anything else, so exceptions during startup are logged too. Both
			// handlers are removed again when Main returns.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			try
			{ 
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				// The result is ignored. This runs on every start and returns false once the
				// extension is registered.
				CreateFileAssociation(".xpfl", "ClassID.EzBacktest", "Portfolio XML", Application.ExecutablePath, Application.StartupPath+"\\xpfl.ico");

				// Under a debugger the standard message loop is used, so exceptions surface in the
				// debugger and are not logged.
				if ( System.Diagnostics.Debugger.IsAttached )
					Application.Run(MainForm = new AppForm());
				else
				{ 
					// Use while loop instead of Application.Run(), this prevents exiting the application when the main window is re-created

					using (var appForm = new AppForm())
					{
						MainForm = appForm;
						MainForm.Show();
						// Wait until the main form has actually been created.
						while (!MainForm.Created) Application.DoEvents();

						// Ends once the form's handle is destroyed.
						while (MainForm.Created)
						{
							try
							{
								// Each pass handles queued messages ten times, then sleeps 2 ms in
								// an alertable wait so queued APCs can run and the loop does not
								// keep a core busy.
								for (int i = 0; i < 10; ++i)
									Application.DoEvents();

								SleepEx(2, true);
							}
							catch (Exception ex)
							{
								// The exception is logged and the loop goes on, so one failing
								// handler does not close the application.
								recordDebugLog(ex);
							}
						}
					}
				}
			}
			catch ( Exception ex )
			{
				recordDebugLog(ex);
			}
			AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
		}

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            recordDebugLog(e.Exception);
        }

        /// <summary>
        /// Debug log uncatch exception.
        /// </summary>
        private static void recordDebugLog(Exception ex)
		{
			var debugFileName = "ezbacktest debug";
			var debugFileDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

			// Prepare debug log when an exception is caught
			// Handle duplicated file by appending a number
			var debugFilePath  = debugFileDir + '\\' + debugFileName + ".log";
			// Never overwrites an earlier log. It tries "ezbacktest debug.log", then "ezbacktest
			// debug 1.log", "ezbacktest debug 2.log" and so on.
			int debugFileCount = 0;
			while (System.IO.File.Exists(debugFilePath))
			{
				debugFileCount +=1;
				debugFilePath = debugFileDir + '\\' + debugFileName+ ' '+ debugFileCount+".log";
			}

			// Write failures are swallowed, and the message box below still shows the chosen path.
			try 
			{
				using ( StreamWriter sw = System.IO.File.CreateText(debugFilePath) )
				{
					sw.WriteLine(DateTime.Now);
					sw.WriteLine(ex.Message);
					// StackTrace is null for an exception that was never thrown.
					sw.WriteLine(ex.StackTrace ?? "");

					var iex = ex.InnerException;
					while ( iex != null )
					{
						sw.WriteLine("Inner exception:" + iex.Message);
						sw.WriteLine(iex.StackTrace);
						iex = iex.InnerException;
					}

					sw.WriteLine(Application.ExecutablePath);
					sw.WriteLine(Application.ProductVersion);
					sw.WriteLine("dotnet version="+Environment.Version);
					sw.WriteLine("osversion="+Environment.OSVersion);
				}
			}
			catch
			{
				// it's best effort only
			}

			MessageBox.Show("Unexptected error:"+ex.Message+"\r\n\r\nSaved log:\r\n"+debugFilePath, "EzBacktest unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// if we are in the debugger (aka attached), we don't want to overwrite the log, neither show a message box (we'll be more interested in the debugger/except occuring normally)
			if ( System.Diagnostics.Debugger.IsAttached )
			{
				// Breaks into the debugger instead of writing a log or showing a box.
				System.Diagnostics.Debugger.Break();
				return;
			}

			recordDebugLog(e.ExceptionObject as Exception);
		}

        #region portable methods
        /// <summary>
        /// did user donate by now
        /// </summary>
        internal static bool didDonate
        {
            get { return EzBacktest.Options.Settings["Usage"].GetFlag("DidDonate", false); }
            set { EzBacktest.Options.Settings["Usage"].PutFlag("DidDonate", value); }
        }

        /// <summary>
        /// how many times user clicked compute button.
        /// </summary>
        internal static int usageCount
        {
            get { return EzBacktest.Options.Settings["Usage"].GetInt("Count"); }
            set { EzBacktest.Options.Settings["Usage"].PutInt("Count", value); }
        }

        /// <summary>
        /// the last time we asked the user to buy the developer a cup of coffee or purchase an UI skin..
        /// </summary>
        internal static DateTime lastDonateAsk
        {
            get
            {
                // Stored as a short date string in the current culture. A missing or unparsable
                // value gives DateTime.MinValue, so a user who was never asked looks long overdue.
                string dateValueStr = EzBacktest.Options.Settings["Usage"].Get("LastDonateAsk", DateTime.MinValue.ToShortDateString());
                DateTime d;
                if (DateTime.TryParse(dateValueStr, out d))
                    return d;

                return DateTime.MinValue;
            }
            set { EzBacktest.Options.Settings["Usage"].Put("LastDonateAsk", value.ToShortDateString()); }
        }

        /// <summary>
        /// is the first week we are using the app.
        /// sets the date if didn't set yet.
        /// </summary>
        public static bool isFirstWeek
        {
            get
            {
                // Reading this property writes FirstDay on first use, so the first read fixes the
                // start date.
                if (!Options.Settings["Usage"].Has("FirstDay"))
                    Options.Settings["Usage"].Put("FirstDay", DateTime.Today.ToShortDateString());

                string dateValueStr = EzBacktest.Options.Settings["Usage"].Get("FirstDay", DateTime.MinValue.ToShortDateString());
                DateTime d;
                // If the stored text no longer parses, for example after a culture change, it
                // counts as not the first week.
                if (!DateTime.TryParse(dateValueStr, out d))
                    return false;

                // Inclusive: a start date 7 days ago still counts, 8 days ago does not.
                return (DateTime.Today.Subtract(d).TotalDays <= 7);
            }
        }
        #endregion portable methods
    }
}
