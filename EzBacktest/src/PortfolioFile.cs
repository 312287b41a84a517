/*
 * Holds a portfolio as a title and a list of lines (ticker, allocation percentage kept as text,
 * company name, note, dividend yield). It converts the portfolio to and from two XML shapes: a
 * Portfolio document with Equity elements for saved files, and an AllocationData element whose
 * AllocationLine children carry only ticker, company name and allocation. Allocation text is
 * parsed on every read, and lines with an empty ticker or a non-positive allocation are dropped on
 * writing. Cash is the part of 100 percent the lines leave unallocated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace EzBacktest
{
	class PortfolioFileLine
	{
		public string	Ticker,
						PercentAllocationTxt,
						Note,
						CompanyName;
		public decimal	DividendYield;

		public decimal PercentAllocation
		{
			get
			{
                decimal d = 0;
				// Unparsable or null text leaves d at 0, so the line counts as invalid and adds
				// nothing to the sums.
				decimal.TryParse(PercentAllocationTxt, out d);
				return d;
			}
		}

		public XElement ToXmlEquityElement()
		{
			XElement e = new XElement("Equity");
			{
				e.SetAttributeValue("Ticker", Ticker);
				e.SetAttributeValue("PercentAllocation", PercentAllocationTxt);
				e.SetAttributeValue("CompanyName", CompanyName);
                e.SetAttributeValue("DividendYield", DividendYield+"");
				// An empty note is not written; a null one reaches SetAttributeValue, which then
				// omits the attribute, as it also does for a null CompanyName.
				if ( Note != "" )
					e.SetAttributeValue("Note", Note);
			}
			return e;
		}

		public bool IsValid
		{
			get
			{
				return Ticker != "" && PercentAllocation > 0;
			}
		}

        internal XElement ToXmlAllocationLine()
        {
			XElement e = new XElement("AllocationLine");
			{
				e.SetAttributeValue("Ticker", Ticker);
				e.SetAttributeValue("CompanyName", CompanyName);
				e.SetAttributeValue("allocation", PercentAllocationTxt);
			}
			return e;
        }
    }


	class PortfolioFile
	{
        /// <summary>
        /// Its patterns match the two extensions IsPortfolio accepts.
        /// </summary>
        public const string FileFilter = "XML Portfolio Asset Allocation Files|*.xpfl;*.pfl.xml";

		public string Path;
		public bool WasFile;

		public static bool IsPortfolio(string filePath)
        {
            // Lowercased so the test ignores case, e.g. "A.PFL.XML" matches.
            string ext = filePath.ToLower();
            return ext.EndsWith(".xpfl") || ext.EndsWith(".pfl.xml");
        }

		public List<PortfolioFileLine> Lines = new List<PortfolioFileLine>();
		public string Title;

		public XDocument ToXDocument()
		{
			XElement root;

			XDocument doc = new XDocument(
				root = new XElement("Portfolio"));

			root.SetAttributeValue("Title", Title);

			foreach ( var line in Lines )
			{
				// Same filter as IsValid, so only lines that would pass it are written.
				if ( line.Ticker == "" || line.PercentAllocation <= 0)
					continue;

				root.Add(line.ToXmlEquityElement());
			}

			return doc;
		}

		public void Save(string filePath)
		{
			XDocument doc = ToXDocument();
			doc.Save(filePath);
			Path = filePath;
			// Set only after doc.Save returns, so a failed save leaves Path and WasFile unchanged.
			WasFile = true;
		}

		public static PortfolioFile FromXDocument(XDocument xdoc)
		{
			PortfolioFile pf = new PortfolioFile();

			// Without a Portfolio root, root is null and the next access throws.
			XElement root = xdoc.Element("Portfolio");

			{
				if ( root.Attribute("Title") != null )
					pf.Title = root.Attribute("Title").Value;
			}

			foreach ( var xequity in root.Elements("Equity") )
			{
                // An Equity element missing Ticker, PercentAllocation or DividendYield throws
                // inside and is skipped whole by the outer catch; a missing CompanyName is
                // absorbed by the inner one.
                try
                {
    				PortfolioFileLine pfl = new PortfolioFileLine();
	    			pfl.Ticker = xequity.Attribute("Ticker").Value;
		    		pfl.PercentAllocationTxt = xequity.Attribute("PercentAllocation").Value;
                    
                    try
                    {
                        pfl.CompanyName = xequity.Attribute("CompanyName").Value;
                    }
                    catch
                    {
                        // nah..
                    }

			    	if ( xequity.Attribute("Note") != null )
				    	pfl.Note = xequity.Attribute("Note").Value;

                    // Unparsable yield text leaves DividendYield at 0.
                    decimal.TryParse(xequity.Attribute("DividendYield").Value, out pfl.DividendYield);
				
                    pf.Lines.Add(pfl);
                }
                catch { }
			}

			return pf;
		}

		public static PortfolioFile FromFile(string filePath)
		{
			XDocument xdoc = XDocument.Load(filePath);

			PortfolioFile pf = FromXDocument(xdoc);

			pf.Path = filePath;
			pf.WasFile = true;

			return pf;
		}

		public PortfolioFile Clone()
		{
			// Round-trips through XML, so the copy drops invalid lines and keeps neither Path nor
			// WasFile.
			return FromXDocument(ToXDocument());
		}

		public decimal NonCashAllocation
		{
			get
			{
				return Lines.Sum(e=>e.PercentAllocation); 
			}
		}

		public decimal Cash
		{
			get
			{
				// Example: lines of 60 and 30 give 90 allocated and Cash 10; allocations over 100
				// make Cash negative.
				return 100 - NonCashAllocation;
			}
		}

        public XElement ToXmlAllocationDataElement()
        {
            XElement e = new XElement("AllocationData");

            foreach (var line in Lines)
            {
                if (!line.IsValid)
                    continue;

                e.Add(line.ToXmlAllocationLine());
            }

            return e;
        }

        private static string GetAttribute(XElement xEl, string attributeName)
        {
            if (xEl == null)
                return null;
            var att = xEl.Attribute(attributeName);
            if (att == null)
                return null;
            return att.Value;
        }

        /// <summary>
        /// Missing attributes become null, and lines failing IsValid are dropped, so an unparsable
        /// allocation loses its line.
        /// </summary>
        internal static PortfolioFile FromXmlAllocationDataElement(XElement xElement)
        {
            var lines = new List<PortfolioFileLine>();

            foreach (var xLine in xElement.Elements("AllocationLine"))
            {
                var line = new PortfolioFileLine
                {
                    PercentAllocationTxt = GetAttribute(xLine, "allocation"),
                    CompanyName = GetAttribute(xLine, "CompanyName"),
                    Ticker = GetAttribute(xLine, "Ticker")
                };
                if (line.IsValid)
                    lines.Add(line);
            }

            return new PortfolioFile
            {
                Lines = lines
            };
        }

        public static PortfolioFile FromAllocationLines(IEnumerable<PortfolioFileLine> lines)
        {
            return new PortfolioFile()
            {
                Lines = lines.Where(l => l.IsValid).ToList()
            };
        }

        internal decimal GetAvgYld()
        {
            var assetsAllocation = Lines.Select(l=>l.PercentAllocation).Sum();

            // to account for uninvested money
            if (assetsAllocation < 100)
                assetsAllocation = 100;


            // Allocation-weighted average with at least 100 as divisor: 50 at yield 4 gives
            // 200/100 = 2, while 60 at 5 plus 60 at 3 gives 480/120 = 4.
            return Lines.Select(l => l.PercentAllocation * l.DividendYield).Sum() / assetsAllocation;
        }
    }
}
