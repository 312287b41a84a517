/*
 * Holds one trading day of prices parsed from a comma-separated row. The caller fills in the
 * prior-day values so DecideSplitDiv can mark a dividend or a split on that day.
 */
using System;

namespace YahooFinanceGate
{
	public class DayQuote
	{
		public string Ticker;
		public DateTime TheDate;
		public int Volume = 0;
		public decimal openValue = 0m;
		public decimal High = 0;
		public decimal Low = 0;
		public decimal closeValue = 0m;
		public decimal AdjClose = 0;
		public decimal priorDayClose = 0;
		public decimal priorDayAdjClose = 0;
		public decimal dividend;
		public decimal splitRatio = 0;

		/// <summary>
		/// Columns are date, open, high, low, close, volume and adjusted close. A cell that fails
		/// to parse leaves its field at zero, or at the minimum date, and fewer than seven cells
		/// throws.
		/// </summary>
		public void Parse( string yahooLine )
		{
			var cells = yahooLine.Split( ',' );
			DateTime.TryParseExact( cells[ 0 ], @"yyyy'-'MM'-'dd", null, System.Globalization.DateTimeStyles.None, out TheDate );
			var ns = System.Globalization.NumberStyles.Float;
			var ci = System.Globalization.CultureInfo.CreateSpecificCulture( @"en-US" );
			decimal.TryParse( cells[ 1 ], ns, ci, out openValue );
			decimal.TryParse( cells[ 2 ], ns, ci, out High );
			decimal.TryParse( cells[ 3 ], ns, ci, out Low );
			decimal.TryParse( cells[ 4 ], ns, ci, out closeValue );
			int.TryParse( cells[ 5 ], System.Globalization.NumberStyles.Integer, ci, out Volume );
			decimal.TryParse( cells[ 6 ], ns, ci, out AdjClose );
		}

		public DayQuote()
		{
		}

		public DayQuote( string yahooLine )
		{
			Parse( yahooLine );
		}

		public DayQuote( string yahooLine, string ticker )
		{
			Parse( yahooLine );
			Ticker = ticker;
		}

		/// <summary>
		/// Needs priorDayClose and priorDayAdjClose set first. Example: prior close 100, close 50,
		/// both adjusted closes 50. Then yRatio is 0, dayRatio is -0.5 and the gap is 25, which is
		/// half the close, so splitRatio becomes 100 / 50 = 2.
		/// </summary>
		internal void DecideSplitDiv()
		{
			var yRatio = ( AdjClose / priorDayAdjClose ) - 1;
			var dayRatio = ( closeValue / priorDayClose ) - 1;
			if ( Math.Abs( dayRatio - yRatio ) < 0.0001m )
				return;

			var adjYClose = priorDayAdjClose * ( dayRatio + 1 );
			var allVal = AdjClose - adjYClose;
			var part = allVal / AdjClose;
			// A reverse split raises the close, so the gap is negative; its size decides as well.
			var priceVal = Math.Abs( part * closeValue );
			if ( priceVal < 0.01m )
				return;

			var valD = decimal.Round( priceVal, 2 );
			if ( valD <= .03m )
				return;

			StatusUpdaters.WriteLine( @"Found on " + TheDate.ToShortDateString() );

			// A gap under a third of the close counts as a cash dividend, and a larger one as a
			// split.
			if ( ( valD / closeValue ) < 0.33m )
			{
				dividend = valD;
			}
			else
			{
				splitRatio = priorDayClose / ( closeValue * ( 1 - yRatio ) );
			}
		}
	}
}
