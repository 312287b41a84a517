/*
 * Holds a daily portfolio snapshot and the result records built from it, and converts snapshots to
 * and from XML. ToXElement writes only the date, value, SpyRelative, a non-empty note and
 * positions, so FromXml restores just those and leaves the SMA, other-value and flag fields at
 * their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EzBacktest
{
	public class PortfolioDayPoint
	{
		public DateTime TheDate;
		public decimal Value;

		public decimal SpyRelative;
		public decimal SMA1;
		public decimal SMA2;

		public decimal OtherVal;
		public string OtherValName;


		public string Note;

		public bool ActionTaken;
		public bool Rebalanced;
		public bool MovedToCash;

		public Dictionary<string, decimal> Positions;

		internal XElement ToXElement()
		{
			var res = new XElement("PortfolioDayPoint");
			res.SetAttributeValue("Value", Value.ToString("0.00"));
            res.SetAttributeValue("SpyRelative", SpyRelative.ToString("0.00"));
			
			// Quoted slashes are literal, so the separator stays a slash whatever the culture; the
			// day has no leading zero and the month always has two digits.
			res.SetAttributeValue("TheDate", TheDate.ToString("d'/'MM'/'yyyy"));
			if ((Note ?? "") != "")
			{
				res.SetAttributeValue("Note", Note);
			}


			if (Positions != null)
			{
				var elPositions = Positions.Select(pair => new XElement("Position", new XAttribute("Ticker", pair.Key), new XAttribute("Value", pair.Value.ToString("0.000"))));
				res.Add(new XElement("Positions", elPositions));
			}

			return res;
		}


		/// <summary>
		/// A missing or unparseable attribute yields 0 rather than throwing.
		/// </summary>
		static decimal ParseDecimalAttr(XAttribute s)
		{
			decimal res = 0;
			if (s != null)
			{
				decimal.TryParse(s.Value, out res);
			}
			return res;
		}

        static DateTime ParseDateAttr(XAttribute d)
		{
            // Accepts the slash form written by ToXElement or a space-separated form, using the
            // current culture; a missing attribute throws.
            return DateTime.ParseExact(d.Value, new string[] { "d MM yyyy", "d'/'MM'/'yyyy" }, null, System.Globalization.DateTimeStyles.AssumeLocal);
		}


		public static PortfolioDayPoint FromXml(XElement el)
		{
			var res = new PortfolioDayPoint()
			{
				TheDate = ParseDateAttr(el.Attribute("TheDate")),
				Value = ParseDecimalAttr(el.Attribute("Value")),
				SpyRelative = ParseDecimalAttr(el.Attribute("SpyRelative")),
				Note = (string)el.Attribute("Note"),

			};

			var elPos = el.Element("Positions");
			if (elPos != null)
			{
				// Tickers are keyed case-insensitively, so two entries differing only in case make
				// Add throw.
				res.Positions = new Dictionary<string, decimal>(StringComparer.InvariantCultureIgnoreCase);
				foreach (var elPosition in el.Element("Positions").Elements("Position"))
				{
					// Unlike the top-level attributes, a missing or malformed position value
					// throws here.
					res.Positions.Add(elPosition.Attribute("Ticker").Value, decimal.Parse(elPosition.Attribute("Value").Value));
				}
			}

			return res;
		}
	}

    
    public class DateAndValue
    {
        public DateTime TheDate;
        public decimal Value;

        public static DateAndValue FromPt(PortfolioDayPoint p)
        {
            return new DateAndValue() { TheDate = p.TheDate, Value = p.Value };
        }
    }
    public class PeakToTrough
    {
        public DateAndValue Peak;
        public DateAndValue Trough;

        /// <summary>
        /// Decline as a percent of the peak, e.g. peak 200 and trough 150 give 50 * 100 / 200 = 25;
        /// a zero peak throws.
        /// </summary>
        public decimal PercentDecline
        {
            get
            {
                return (Peak.Value - Trough.Value) * 100m / Peak.Value;
            }
        }
    }
    public class MonthReturn {        
        public double Return;
        public int Year;
        public int Month;
        public int DaysOfData;
    }
    public class YearReturn
    {
        public double Return;        
        public int Year;
        public int MonthsOfData;
    }
}
