/*
 * Downloads daily price history for one ticker as CSV over HTTP and turns each data row into a
 * DayQuote. Download builds the query, reads every line and skips the header. When asked, it links
 * each row to the following row as its prior day before calling DecideSplitDiv. The static proxy
 * settings are shared with QuotesGate, which passes its own requests through applyProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading;

namespace YahooFinanceGate
{
	public static class HistoricQuotes
	{
		public static bool WebUseProxyPass = false;
		public static string ProxyUser = null;
		public static string ProxyPass = null;

		public static DayQuote[] Download( string ticker, DateTime fromDate, DateTime toDate )
		{
			return Download( ticker, fromDate, toDate, false );
		}

		public static DayQuote[] Download( string ticker, DateTime fromDate, DateTime toDate, bool deductDividends )
		{
			return Download( ticker, fromDate, toDate, deductDividends, 100000 );
		}

		/// <summary>
		/// Returns null when the request throws or does not answer OK; timeout is in milliseconds.
		/// </summary>
		public static DayQuote[] Download( string ticker, DateTime fromDate, DateTime toDate, bool deductDividends, int timeout )
		{
			StatusUpdaters.Current.WriteLine( @"Building url: " + ticker + ";" + fromDate.ToString( "g" ) + @" to " + toDate.ToString( "g" ) );
			var url = buildUrl( ticker, fromDate, toDate );
			StatusUpdaters.Current.WriteLine( @"Downloading http result for:" + url );
			var lines = readUrl( url, timeout );
			if ( lines == null )
				return null;

			StatusUpdaters.Current.WriteLine( @"Parsing downloaded lines" );
			var quotes = lines.Skip( 1 ).Select( txtLine => new DayQuote( txtLine, ticker ) ).ToArray();

			if ( !deductDividends )
				return quotes;

			StatusUpdaters.Current.WriteLine( @"Searching splits and dividends" );
			// Each row's prior day is taken from the next row, so rows are read as newest first;
			// the last row gets no prior values and is not checked.
			for ( int i = 0; i < quotes.Length - 1; i++ )
			{
				quotes[ i ].priorDayAdjClose = quotes[ i + 1 ].AdjClose;
				quotes[ i ].priorDayClose = quotes[ i + 1 ].closeValue;
				quotes[ i ].DecideSplitDiv();
			}

			return quotes;
		}

		static string buildUrl( string ticker, DateTime fromDate, DateTime toDate )
		{
			// Months are sent zero-based, so 5 March 2010 gives a=2&b=5&c=2010.
			return @"http://ichart.finance.yahoo.com/table.csv?s="
				+ ticker
				+ @"&a=" + ( fromDate.Month - 1 )
				+ @"&b=" + fromDate.Day
				+ @"&c=" + fromDate.Year
				+ @"&d=" + ( toDate.Month - 1 )
				+ @"&e=" + toDate.Day
				+ @"&f=" + toDate.Year
				+ @"&g=d&ignore=.csv"
				;
		}

		static List<string> readUrl( string url )
		{
			// Defaults the timeout to 20000 ms.
			return readUrl( url, 20000 );
		}

		internal static void applyProxy( HttpWebRequest req )
		{
			// With the flag off the request keeps its defaults; with it on, the system default
			// proxy is used with the stored user name and password.
			if ( !WebUseProxyPass )
				return;

			req.Method = @"GET";
			req.ContentType = @"application/x-www-form-urlencoded";
			req.UserAgent = @"Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
			req.Proxy = WebRequest.DefaultWebProxy;
			req.Proxy.Credentials = new NetworkCredential( ProxyUser, ProxyPass );
		}

		static List<string> readUrl( string url, int timeout )
		{
			var lines = new List<string>();
			try
			{
				var rq = (HttpWebRequest)WebRequest.Create( url );
				applyProxy( rq );
				rq.Timeout = timeout;

				using ( var resp = (HttpWebResponse)rq.GetResponse() )
				{
					// Any non-OK status or exception yields null rather than a partial list.
					if ( resp.StatusCode != HttpStatusCode.OK )
						return null;

					using ( Stream webstream = resp.GetResponseStream() )
					using ( TextReader txtreader = new StreamReader( webstream ) )
					{
						string strLine;
						while ( ( strLine = txtreader.ReadLine() ) != null )
							lines.Add( strLine );
					}

				}
			}
			catch
			{ return null; }

			return lines;
		}
	}
}
