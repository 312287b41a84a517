/*
 * Fetches current quote fields for one or more tickers, either as one CSV request with a tag per
 * field or as an XML request for a single ticker. The static constructor maps each QuoteItem to
 * its tag. buildUrl joins the tags in request order and parseLine reads the response columns in
 * that same order, so both must skip exactly the same items. GetQuotes pairs response lines with
 * tickers by position and stores each QuoteResult under the upper-cased ticker. Every web call
 * reuses the proxy settings held by HistoricQuotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Drawing;

namespace YahooFinanceGate
{
	/// <summary>
	/// Maps each field to its value: decimals for numeric fields, strings for names, an Image for
	/// the tiny graph; fields that failed to parse are absent.
	/// </summary>
	public class QuoteResult : Dictionary<QuoteItem, object>
	{
		public string Ticker { get { return this[QuoteItem.Ticker] as string; } }
		/// <summary>
		/// Unboxes directly, so it throws when the price is missing; the callers check ContainsKey
		/// first.
		/// </summary>
		public decimal DelayedPrice { get { return (decimal)this[QuoteItem.DelayedPrice]; } }

		public object Get( QuoteItem item )
		{
			if ( ContainsKey( item ) )
				return this[item];
			return null;
		}
	}

	public enum QuoteItem
	{
		DelayedPrice = 1,
		RealTimePrice = 2,
		PE = 3,
		Div = 4,
		DivYield = 5,
		CompanyName = 6,
		CompanyDescription = 7,
		PEG = 8,
		PB = 9,
		Volume = 10,
		AvgVolume = 11,
		PrevClose = 12,
		High = 13,
		Low = 14,
		Change = 15,
		PercentChange = 16,
		MarketCap = 17,
		SharesOut = 18,
		High52 = 19,
		Low52 = 20,
		SMA20 = 21,
		SMA50 = 22,
		SMA200 = 23,
		IntraDayTinyGraph = 24,
		EPS = 25,
		ForwardPE = 26,
		MultiStocksQuote = 27,
		Sector = 28,
		Industry = 29,
		ShortRatio = 30,
		PriceToSales = 31,
		Ticker = 32,
		Exchange = 33,
		ExchangeTimeZone = 34,
		Open = 35,
	}

	public class QuotesGate
	{
		/// <summary>
		/// Filled once by the static constructor; items without an entry are never requested in the
		/// CSV call.
		/// </summary>
		private static Dictionary<QuoteItem, string> enumToStrTag = null;
		private static Dictionary<QuoteItem, string> quoteItemToGoogleXElement = null;
		/// <summary>
		/// Google fields kept as raw strings instead of being parsed as decimals.
		/// </summary>
		private static HashSet<QuoteItem> quoteItemNonDecimalGoogle = new HashSet<QuoteItem>
		{
			QuoteItem.CompanyDescription,
			QuoteItem.CompanyName,
			QuoteItem.Exchange,
			QuoteItem.ExchangeTimeZone,
		}; 

		static QuotesGate()
		{
			enumToStrTag = new Dictionary<QuoteItem, string>();

			// Item and tag entries alternate and are read two at a time below; listing the same
			// item twice makes Add throw during type initialization.
			object[] tagPairs = new object[]
			{
				QuoteItem.AvgVolume, "a2",
				QuoteItem.Change, "c1",
				QuoteItem.CompanyName, "n",
				QuoteItem.DelayedPrice, "l1",
				QuoteItem.Div, "d",
				QuoteItem.DivYield, "y",
				QuoteItem.EPS, "e",
				QuoteItem.ForwardPE, "r7",
				QuoteItem.High, "h",
				QuoteItem.High52, "k",
				QuoteItem.Low, "g",
				QuoteItem.Low52, "j",
				QuoteItem.MarketCap, "j1",
				QuoteItem.PB, "p6",
				QuoteItem.PE, "r",
				QuoteItem.PEG, "r5",
				QuoteItem.PercentChange, "c",
				QuoteItem.PrevClose, "p",
				QuoteItem.PriceToSales, "p5",
				QuoteItem.RealTimePrice, "k1",
				QuoteItem.SharesOut, "f6",
				QuoteItem.ShortRatio, "s7",
				QuoteItem.SMA50, "m3",
				QuoteItem.SMA200, "m4",
				QuoteItem.Ticker, "s",
				QuoteItem.Volume, "v",
			};

			for ( int i = 0 ; i < tagPairs.Length ; i += 2 )
				enumToStrTag.Add( (QuoteItem)tagPairs[ i ], (string)tagPairs[ i + 1 ] );
		}

		/// <summary>
		/// MultiStocksQuote and IntraDayTinyGraph have no tag but still count as supported; the
		/// graph comes from a request of its own.
		/// </summary>
		public static bool IsFieldSupported( QuoteItem item )
		{
			if ( enumToStrTag.ContainsKey( item ) )
				return true;

			if ( item == QuoteItem.MultiStocksQuote )
				return true;

			if ( item == QuoteItem.IntraDayTinyGraph )
				return true;

			return false;
		}

		/// <summary>
		/// Example: Ticker, CompanyName, DelayedPrice gives "snl1"; items without a tag add
		/// nothing.
		/// </summary>
		static string itemsToTags( IEnumerable<QuoteItem> itemsToGet )
		{
			StringBuilder sb = new StringBuilder();
			foreach ( var item in itemsToGet )
			{
				if ( item == QuoteItem.IntraDayTinyGraph )
					continue;

				if ( enumToStrTag.ContainsKey( item ) )
					sb.Append( enumToStrTag[ item ] );
			}

			return sb.ToString();
		}

		static string buildUrl( IEnumerable<string> tickers, IEnumerable<QuoteItem> itemsToGet )
		{
			var url = new StringBuilder();
			url.Append( @"http://download.finance.yahoo.com/d/quotes.csv?s=" );
			// Several tickers share one request, joined by plus signs, for example s=AAA+BBB.
			url.Append( string.Join( @"+", tickers.ToArray() ) );
			url.Append( @"&f=" + itemsToTags( itemsToGet ) );

			return url.ToString();
		}

		/// <summary>
		/// A ticker counts as valid only when a row comes back, its company name differs from the
		/// ticker, and a nonzero delayed price parsed.
		/// </summary>
		public static bool TryStock( string ticker )
		{
			ticker = ticker.ToUpper();

			string[] tickers = { ticker };
			var quotes = QuotesGate.GetQuotes( tickers, new[] { QuoteItem.Ticker, QuoteItem.CompanyName, QuoteItem.DelayedPrice } );
			if ( quotes == null )
				return false;

			if ( !quotes.ContainsKey( ticker ) )
				return false;

			var quote = quotes[ ticker ];
			if ( (string)quote[ QuoteItem.CompanyName ] == ticker )
				return false;

			if ( !quote.ContainsKey( QuoteItem.DelayedPrice ) )
				return false;

			if ( quote.DelayedPrice == 0m )
				return false;

			return true;
		}

		public static QuoteResult GetQuote( string ticker, IEnumerable<QuoteItem> itemsToGet )
		{
			// Upper-cased to match the keys GetQuotes stores.
			ticker = ticker.ToUpper();
			var quotes = GetQuotes( new[] { ticker }, itemsToGet );
			if ( quotes == null || !quotes.ContainsKey( ticker ) )
				return null;

			return quotes[ ticker ];
		}

		public static Dictionary<string, QuoteResult> GetQuotes( IEnumerable<string> tickers, IEnumerable<QuoteItem> itemsToGet )
		{
			var url = buildUrl( tickers, itemsToGet );
			var lines = new List<string>();
			try
			{
				var req = (HttpWebRequest)WebRequest.Create( url );
				HistoricQuotes.applyProxy( req );
				// The timeout is 7000 ms; any exception or non-OK status makes the whole call
				// return null.
				req.Timeout = 7000;

				using ( var resp = (HttpWebResponse)req.GetResponse() )
				{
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

			var result = new Dictionary<string, QuoteResult>();
			int index = 0;
			// Response line n belongs to the n-th ticker, so fewer lines than tickers throws. A
			// repeated ticker, compared after upper-casing, still uses up its line, but only the
			// first result is kept.
			foreach ( var item in tickers )
			{
				var entry = parseLine( itemsToGet, lines[ index ] );
				++index;

				if ( entry == null )
					continue;

				if ( result.ContainsKey( item.ToUpper() ) )
					continue;

				// The graph is fetched for each ticker by a separate request; a failed download
				// stores null.
				if ( itemsToGet.Contains( QuoteItem.IntraDayTinyGraph ) )
					entry.Add( QuoteItem.IntraDayTinyGraph, downloadIntraDayTinyGraph( item ) );

				// Fills Ticker from the request when that field was not asked for, so the Ticker
				// property still returns a value.
				if ( !entry.ContainsKey( QuoteItem.Ticker ) )
					entry.Add( QuoteItem.Ticker, item.ToUpper() );

				result.Add( item.ToUpper(), entry );
			}

			return result;
		}

		/// <summary>
		/// Copies the body in 1024-byte chunks and returns null on any request failure, a non-OK
		/// status or an empty body.
		/// </summary>
		private static Image downloadIntraDayTinyGraph( string ticker )
		{
			var url = "http://de.ichart.yahoo.com/t?s=" + ticker;
			using ( var ms = new MemoryStream() )
			{
				var buffer = new byte[ 1024 ];
				try
				{
					var req = (HttpWebRequest)WebRequest.Create( url );
					HistoricQuotes.applyProxy( req );

					using ( var resp = (HttpWebResponse)req.GetResponse() )
					{
						if ( resp.StatusCode != HttpStatusCode.OK )
							return null;

						using ( Stream webstream = resp.GetResponseStream() )
						{
							while ( true )
							{
								var read = webstream.Read( buffer, 0, buffer.Length );
								if ( read == 0 )
									break;

								ms.Write( buffer, 0, read );
							}
						}
					}
				}
				catch
				{ return null; }

				if ( ms.Length == 0 )
					return null;

				ms.Position = 0;

				// The image gets a stream of its own, since GDI+ reads from it for the image's
				// lifetime and ms is disposed when this method returns.
				return Image.FromStream( new MemoryStream( ms.ToArray() ) );
			}
		}

		/// <summary>
		/// Walks the fields in the same order and with the same skips as itemsToTags, so each
		/// column lines up with its item; values that fail to parse are left out.
		/// </summary>
		private static QuoteResult parseLine( IEnumerable<QuoteItem> itemsToGet, string line )
		{
			var result = new QuoteResult();
			var entries = line.Split( ',' );
			int index = 0;
			foreach ( var item in itemsToGet )
			{
				if ( item == QuoteItem.IntraDayTinyGraph )
					continue;

				if ( !enumToStrTag.ContainsKey( item ) )
					continue;

				var entr = entries[ index ];
				++index;

				switch ( item )
				{ 
					case QuoteItem.PercentChange :
						// Keeps only the text after the last space, then trims a trailing quote
						// and percent sign: "+0.50 - +1.25%" becomes 1.25.
						var spaceIdx = entr.LastIndexOf( ' ' );
						if ( spaceIdx < 0 )
							continue;
						entr = entr.Substring( spaceIdx + 1 ).TrimEnd( '"', '%' );

						decimal percentChange;
						if ( decimal.TryParse( entr, NumberStyles.Number, CultureInfo.InvariantCulture, out percentChange ) )
							result.Add( item, percentChange );
						continue;

					case QuoteItem.RealTimePrice :
						// Takes the number between the first <b> and </b>; adding 3 steps past the
						// opening tag.
						int b1idx = entr.IndexOf( @"<b>" );
						int b2idx = entr.IndexOf( @"</b>" );
						if ( b1idx < 0 || b2idx < 0 )
							continue;

						b1idx += 3;
						var price = entr.Substring( b1idx, b2idx - b1idx );

						decimal rtPrice;
						if ( decimal.TryParse( price, NumberStyles.Number, CultureInfo.InvariantCulture, out rtPrice ) )
							result.Add( item, rtPrice );
						continue;

					case QuoteItem.CompanyName :
					case QuoteItem.Ticker :
						// A quoted name may hold commas that Split cut apart, so pieces are
						// rejoined until one ends in a quote. For example, the cells "Foo and
						// Inc." rejoin to Foo, Inc. Moving index past them keeps later columns
						// aligned.
						while ( !entr.EndsWith( "\"" ) )
						{
							entr = entr + "," + entries[ index ];
							++index;
						}
						result.Add( item, entr.Trim( '"' ) );
						continue;

					default :
						break;
				}

				decimal value;
				// Remaining fields parse as invariant-culture decimals; non-numeric text is
				// omitted.
				if ( decimal.TryParse( entr, NumberStyles.Number, CultureInfo.InvariantCulture, out value ) )
					result.Add( item, value );
			}

			return result;
		}

		/// <summary>
		/// Returns 0 when the request fails or no price parsed, so 0 also means unavailable.
		/// </summary>
		public static decimal GetDelayedPrice( string ticker )
		{
			var quote = GetQuote( ticker, new[] { QuoteItem.DelayedPrice } );
			if ( quote == null || !quote.ContainsKey( QuoteItem.DelayedPrice ) )
				return 0;

			return quote.DelayedPrice;
		}

		/// <summary>
		/// Prices follow the order of tickers, with 0 for a ticker whose price did not parse; null
		/// if the request fails.
		/// </summary>
		public static IEnumerable<decimal> GetDelayedPrices( IEnumerable<string> tickers )
		{
			var quotes = GetQuotes( tickers, new[] { QuoteItem.DelayedPrice } );
			if ( quotes == null )
				return null;

			var list = new List<decimal>();
			foreach ( var ticker in tickers )
				list.Add( quotes[ ticker.ToUpper() ].ContainsKey( QuoteItem.DelayedPrice ) ? quotes[ ticker.ToUpper() ].DelayedPrice : 0 );
			return list;
		}

		private static void initQuoteItemToGoogleXElement()
		{
			if ( quoteItemToGoogleXElement != null )
				return;

			object[] tagPairs = new object[]
			{
				QuoteItem.Ticker, "symbol",
				QuoteItem.CompanyName, "company",
				QuoteItem.Exchange, "exchange",
				QuoteItem.ExchangeTimeZone, "exchange_timezone",
				QuoteItem.DelayedPrice, "last",
				QuoteItem.High, "high",
				QuoteItem.Low, "low",
				QuoteItem.Volume, "volume",
				QuoteItem.AvgVolume, "avg_volume",
				QuoteItem.MarketCap, "market_cap",
				QuoteItem.Open, "open",
				QuoteItem.PrevClose, "y_close",
				QuoteItem.Change, "change",
				QuoteItem.PercentChange, "perc_change",
				QuoteItem.RealTimePrice, "isld_last"
			};

			quoteItemToGoogleXElement = new Dictionary<QuoteItem, string>();

			for ( int i = 0 ; i < tagPairs.Length ; i += 2 )
				quoteItemToGoogleXElement.Add( (QuoteItem)tagPairs[ i ], (string)tagPairs[ i + 1 ] );
		}

		/// <summary>
		/// Reads one ticker's quote from an XML feed: each mapped item is the data attribute of its
		/// named child under the finance element.
		/// </summary>
		public static QuoteResult GetQuoteGoogle( string ticker, IEnumerable<QuoteItem> itemsToGet )
		{
			ticker = ticker.ToUpper();
			var url = "http://www.google.com/ig/api?stock=" + ticker;

			var doc = new XmlDocument();
			// A null resolver keeps the parser from fetching external DTDs or entities.
			doc.XmlResolver = null;
			try
			{
				var req = (HttpWebRequest)WebRequest.Create( url );
				HistoricQuotes.applyProxy( req );
				req.Timeout = 7000;

				using ( var resp = (HttpWebResponse)req.GetResponse() )
				{
					if ( resp.StatusCode == HttpStatusCode.OK )
					{
						using ( Stream webstream = resp.GetResponseStream() )
							doc.Load( webstream );
					}
				}
			}
			catch
			{ return null; }

			initQuoteItemToGoogleXElement();

			var finance= doc.DocumentElement[ "finance" ];
			var result = new QuoteResult();
			// The ticker goes in first, so the ContainsKey check skips a requested Ticker item,
			// and any repeated item too.
			result.Add( QuoteItem.Ticker, ticker );
			foreach ( var item in itemsToGet )
			{
				if ( result.ContainsKey( item ) )
					continue;

				string element = null;
				if ( quoteItemToGoogleXElement.ContainsKey( item ) )
				{
					element = quoteItemToGoogleXElement[ item ];

					var val = finance[ element ].GetAttribute( "data" );
					// Name-like fields stay strings; the rest are stored only when they parse as
					// decimals.
					if ( quoteItemNonDecimalGoogle.Contains( item ) )
						result.Add( item, val );
					else
					{
						decimal valD;
						if ( decimal.TryParse( val, NumberStyles.Number, CultureInfo.InvariantCulture, out valD ) )
							result.Add( item, valD );
					}
				}
			}

			return result;
		}
	}
}
