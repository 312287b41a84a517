/*
 * Records one holding on one date: share count, purchase price, adjusted and actual close, value
 * and any dividend paid that day. One constructor carries a position to a new date and revalues
 * it; the other two buy a position worth a percentage of a portfolio value. The ticker "$$$" marks
 * cash, priced at 1 so its count equals its value. Options.ReinvestDividends selects valuation on
 * adjusted close, or on actual close with splits and dividends applied explicitly.
 */
using System;
using System.Collections.Generic;

namespace EzBacktest
{
	class Position
	{
		public DateTime TheDate;
		public string Ticker;

		public decimal Count;
		public decimal PurchasePrice;

        public decimal AdjClose;
        public decimal ActualClose;

        public decimal Value;

        public decimal DividendCache;

        public Position()
        {
        }

		public Position(Position p, DateTime theDate, Dictionary<string,TickerHistory> data)
		{
			this.TheDate = theDate;

			Ticker = p.Ticker;
			Count = p.Count;
			PurchasePrice = p.PurchasePrice;

            // Reset on each new date, so it holds only this date's dividend.
            DividendCache = 0;
			
			if ( p.Ticker == "$$$" )
			{
				AdjClose = 1;
                ActualClose = 1;
				Value = Count;
			}
			else
			{
                // The ticker must be a key of data or the indexer throws; any date change SeekDate
                // makes stays in the parameter, while TheDate keeps the requested date.
                var h = data[Ticker].SeekDate(ref theDate);
				AdjClose = h.AdjClose;
                ActualClose = h.closeValue;
                if (Options.ReinvestDividends)
                    Value = Count * AdjClose;
			    else
                { 
                    // Example: 10 shares with split ratio 2 become 20, and a dividend of 0.5 then
                    // gives DividendCache 10.
                    if (h.splitRatio > 0)
                        Count *= h.splitRatio;
                    if (h.dividend > 0)
                        DividendCache = Count * h.dividend;
                    Value = Count * ActualClose;
                }
            }
		}

        public Position(DateTime theDate, TickerHistory l, decimal portfolioValue)
        {
            TheDate = theDate;

			// Without a history the whole portfolio value becomes cash, with no allocation
			// applied.
			if ( l == null )
			{
			    Ticker = "$$$";
				AdjClose = 1;
                Value = portfolioValue;
                PurchasePrice = 1;
                Count = Value;
                return;
            }

			Ticker = l.Ticker;

			// main ticker
            var h = l.SeekDate(ref theDate);
			AdjClose = h.AdjClose;
            ActualClose = h.closeValue;
			
            // A zero price gives an empty position and keeps the Count division from dividing by
            // zero.
            if ( AdjClose == 0 )
			{
                Value = 0;
				Count = 0;
				PurchasePrice = AdjClose;
				return;
			}
            
			// Example: portfolio 10000 at allocation 25 gives Value 2500; at price 50, Count is
			// 50.
			Value = portfolioValue * l.allocation * 0.01m;
            if (Options.ReinvestDividends)
            { 
                PurchasePrice = AdjClose;
                Count = Value / PurchasePrice;
            }
            else
            { 
                PurchasePrice = ActualClose;
                Count = Value / PurchasePrice;
            }
        }

        /// <summary>
        /// The percentage comes from allocation instead of the history.
        /// </summary>
        public Position(DateTime theDate, TickerHistory l, decimal portfolioValue, decimal allocation)
        {
            TheDate = theDate;

            if (l == null)
            {
                Ticker = "$$$";
                AdjClose = 1;
                Value = portfolioValue;
                PurchasePrice = 1;
                Count = Value;
                return;
            }

            Ticker = l.Ticker;

            // main ticker
            var h = l.SeekDate(ref theDate);
            AdjClose = h.AdjClose;
            ActualClose = h.closeValue;
			
			if (AdjClose == 0) 
            { 
                Value = 0;
                Count = 0;
                PurchasePrice = AdjClose;
                return;
            }

            Value = portfolioValue * allocation * 0.01m;
            if (Options.ReinvestDividends)
            {
                PurchasePrice = AdjClose;
                Count = Value / PurchasePrice;
            }
            else
            {
                PurchasePrice = ActualClose;
                Count = Value / PurchasePrice;
            }
        }
	}
}
