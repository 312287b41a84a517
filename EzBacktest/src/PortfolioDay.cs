/*
 * Models one day of a backtested portfolio: its cash, held positions and total value, plus the
 * starting money tracked in the comparison index. A run starts from the cash-only constructor and
 * repeatedly calls NextDay. NextDay builds the following trading day from the prior one by
 * repricing each position, crediting dividends to cash and carrying the index unit count forward.
 * Between steps, Rebalance, Contribute, Invest, Sell and MoveToCash change the current day's
 * positions and cash, and set ActionTaken when they act. Positions dropped by MoveToCash are kept
 * and repriced daily, so the value the portfolio would have had can still be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EzBacktest {
    class PortfolioDay
    {
        /// <summary>
        /// True when nothing is invested, since Value is cash plus position values; MoveToCash uses
        /// it to avoid repeating itself.
        /// </summary>
        public bool InCash { get { return Value == Cash; } }
        
        public object Tag; //user can attach extra data
        /// <summary>
        /// Set by the mutating methods, even when a rebalance leaves holdings unchanged.
        /// </summary>
        public bool ActionTaken;

        public DateTime TheDate;
        public decimal Value;
        public decimal Cash;
        /// <summary>
        /// Starting cash carried at the comparison index's rate: IndexCount units of the index
        /// times its close on TheDate.
        /// </summary>
        public decimal SP500Rel;
        /// <summary>
        /// Units of the comparison index the starting cash would buy; 0 means not computed yet, and
        /// the next day's constructor fills it in on the prior day.
        /// </summary>
        public decimal IndexCount;
        public bool MovedToCash;
        public List<Position> Positions = new List<Position>(); //these are sorted in the order of decreasing asset-allocation %.
        /// <summary>
        /// Positions given up by the last MoveToCash plus one cash-only entry, carried forward and
        /// repriced each day; Rebalance, Contribute and Invest clear it.
        /// </summary>
        public List<Position> PositionsSoldLastMoveToCash = new List<Position>();

        public bool Rebalanced;
        public string Note;

        /// <summary>
        /// Sums the repriced what-if holdings, cash entry included, giving the portfolio's value
        /// had the last move to cash not happened; 0 when nothing was moved.
        /// </summary>
        public decimal GetValueIfHadntMovedToCash() {
            decimal ret = 0;
            foreach (Position position in PositionsSoldLastMoveToCash) {
                ret += position.Value;
            }
            return ret;
        }

        public PortfolioDay() { }

        /// <summary>
        /// Starting day: everything is cash and SP500Rel equals the cash, so both start level;
        /// IndexCount stays 0 until the first NextDay.
        /// </summary>
        public PortfolioDay( DateTime theDate
            , decimal cashOnly
            ) {
            TheDate = theDate;
            Cash = Value = SP500Rel = cashOnly;
            IndexCount = 0;
        }

        public PortfolioDay(DateTime theDate
            , PortfolioDay priorDay
            , Dictionary<string, TickerHistory> data
            ) {

            TheDate = theDate;

            Cash = priorDay.Cash;

            // The what-if list is repriced too, so both lists stay valued on the same day.
            foreach (Position position in priorDay.Positions) {
                Positions.Add(new Position(position, theDate, data));
            }
            foreach (Position position in priorDay.PositionsSoldLastMoveToCash) {
                PositionsSoldLastMoveToCash.Add(new Position(position, theDate, data));
            }

            // Dividends are added to cash only when they are not reinvested and the
            // DiscardDividends setting (default false) is off.
            if (!Options.ReinvestDividends && Positions.Any(p => p.DividendCache > 0) && !Options.Settings["Simulation"].GetFlag("DiscardDividends", false) ) {
                Cash += Positions.Sum(p => p.DividendCache);
            }

            // Value is recomputed from cash and repriced positions, not carried from priorDay.
            Value = Cash + Positions.Sum(p => p.Value);

            { //comparing:
                // First step only, and it writes to priorDay. For example, 10000 at an index close
                // of 2000 gives 5 units; a close of 2100 today then gives SP500Rel 10500.
                if (priorDay.IndexCount == 0) {
                    // A copy, so SeekDate's ref can move the date without changing
                    // priorDay.TheDate.
                    DateTime lastCompareDate = priorDay.TheDate;
                    decimal compareValueNeeded = data[Backtest.CompareIndexTicker].SeekDate(ref lastCompareDate)/*can be off if doing comparison for a different day - index may be getting closed early*/.closeValue;
                    priorDay.IndexCount = priorDay.SP500Rel / compareValueNeeded;
                }
                IndexCount = priorDay.IndexCount;

                {
                    decimal compareValueNeeded = data[Backtest.CompareIndexTicker].SeekDate(ref theDate)/*can be off if doing comparison for a different day - index may be getting closed early*/.closeValue;
                    SP500Rel = IndexCount * compareValueNeeded;
                }
            }
        }

        public PortfolioDay NextDay(Dictionary<string, TickerHistory> data
            ) {
            //convert to a trading day:
            data[Backtest.CompareIndexTicker].SeekDate(ref TheDate); //go to next trading day

            // NextTradingDay is given no date, so it relies on the SeekDate call above on the same
            // history; that seek may also shift this day's TheDate. Null means the index history
            // has no later trading day.
            DateTime? nextDay = data[Backtest.CompareIndexTicker].NextTradingDay();
            if (nextDay == null) { //end of data
                return null;
            }
            return new PortfolioDay(nextDay.Value,
                                    this,
                                    data
                             );
        }

        /// <summary>
        /// Rebuilds holdings from each ticker with positive allocation, sized against the current
        /// Value; whatever the positions don't absorb becomes cash, e.g. 9000 placed of 10000
        /// leaves 1000. Value itself doesn't change.
        /// </summary>
        public void Rebalance(Dictionary<string, TickerHistory> data
            ) {
            Positions.Clear();
            decimal newValues = 0;
            foreach (TickerHistory tickerData in data.Values) {
                if (tickerData.allocation <= 0) { continue; }
                Positions.Add(new Position(TheDate, tickerData, Value));
                newValues += Positions.Last().Value;
            }
            Cash = Value - newValues;
            // The what-if holdings no longer apply once money is reinvested.
            PositionsSoldLastMoveToCash.Clear();
            ActionTaken = true; //even if I rebalance to same as current value. Still showing an action taken.
        }

        /// <summary>
        /// Null lines mean sell everything. Lines with zero or negative percent, blank tickers, or
        /// tickers absent from data are skipped, so their share stays in cash.
        /// </summary>
        public void Rebalance(Dictionary<string, TickerHistory> data
            , IEnumerable<PortfolioFileLine> portfolioLines
            , string note
            ) {
            Note = note;
            if (portfolioLines == null) {
                MoveToCash();
                return;
            }
            MovedToCash = false;

            Positions.Clear();

            decimal newValues = 0;
            foreach (PortfolioFileLine allocLine in portfolioLines) {
                if (allocLine.PercentAllocation <= 0 || string.IsNullOrWhiteSpace(allocLine.Ticker)) {
                    continue;
                }
                if (!data.ContainsKey(allocLine.Ticker)) {
                    continue; //file could have a leftover legacy ticker not in price database
                }
                Positions.Add(new Position(TheDate, data[allocLine.Ticker], Value, allocLine.PercentAllocation));
                newValues += Positions.Last().Value;
            }
            Cash = Value - newValues;
            PositionsSoldLastMoveToCash.Clear();
            ActionTaken = Rebalanced = true; //even if I rebalance to same as current value. Still showing an action taken.
        }
        

        /// <summary>
        /// Adds new money without reshuffling existing value: held tickers named in the lines grow
        /// in place, new tickers get positions sized on the contribution alone, and what isn't
        /// placed stays in cash. Held tickers not named get nothing.
        /// </summary>
        public void Contribute(Dictionary<string, TickerHistory> data
            , IEnumerable<PortfolioFileLine> portfolioLines
            , decimal contribution
            , string note
            ) {
            Note = note;
            if (portfolioLines == null) {
                // MoveToCash runs first so Cash equals Value, then both rise by the contribution.
                MoveToCash();
                Cash += contribution;
                Value += contribution;
                return;
            }
            MovedToCash = false;

            IEnumerable<PortfolioFileLine> tickerLines = portfolioLines.Where(l => !string.IsNullOrWhiteSpace(l.Ticker));
            // Keys are case-insensitive, so two lines whose tickers differ only by case make
            // ToDictionary throw.
            Dictionary<string, PortfolioFileLine> allocLinesByTicker = tickerLines.ToDictionary(l => l.Ticker, l => l, StringComparer.InvariantCultureIgnoreCase);

            decimal newValues = 0;
            foreach (Position position in Positions) {
                if (allocLinesByTicker.ContainsKey(position.Ticker)) {
                    // A held ticker gets its share of the contribution. For example, 40% of 1000
                    // adds 400 of value, and 400 divided by the close that values the position in
                    // shares.
                    decimal addon = allocLinesByTicker[position.Ticker].PercentAllocation * .01m * contribution;
                    position.Value += addon;
                    // The share count grows at the price basis that matches the dividend mode.
                    position.Count += addon / (Options.ReinvestDividends ? position.AdjClose : position.ActualClose);
                    newValues += addon;
                    // Removing it leaves only tickers not yet held for the loop below.
                    allocLinesByTicker.Remove(position.Ticker);
                }
            }
            foreach (PortfolioFileLine allocLine in allocLinesByTicker.Values) {
                decimal thisAlloc = allocLine.PercentAllocation * .01m * contribution;
                if (thisAlloc == 0) {
                    continue;
                }
                if (!data.ContainsKey(allocLine.Ticker)) {
                    continue; //file could have a leftover legacy ticker not in price database
                }
                Positions.Add(new Position(TheDate, data[allocLine.Ticker], contribution, allocLine.PercentAllocation));
                newValues += Positions.Last().Value;
            }
            // Example: a contribution of 1000 with 900 placed adds 100 to cash.
            Cash += contribution - newValues;
            Value += contribution;
            PositionsSoldLastMoveToCash.Clear();
            ActionTaken = true;
        }

        /// <summary>
        /// Repeating it while in cash keeps the earlier what-if list, so tracking continues from
        /// the first move.
        /// </summary>
        public void MoveToCash() {
            ActionTaken = true;
            if (InCash) {
                return;
            }
            // The old list object itself is handed over and a new list assigned to Positions, so
            // they never share storage; the added entry holds the cash already uninvested so the
            // what-if total includes it.
            PositionsSoldLastMoveToCash = Positions;
            PositionsSoldLastMoveToCash.Add(new Position(TheDate, null, Cash));
            Positions = new List<Position>();
            Cash = Value;
            MovedToCash = true;
        }

        /// <summary>
        /// Caps the request at available cash: with Value 10000, Cash 2000 and perc 30, 3000
        /// exceeds 2000, so perc becomes 20. Cash is then Value minus all positions, and Value is
        /// unchanged.
        /// </summary>
        internal void Invest(TickerHistory itemData, decimal perc) {
            MovedToCash = false;
            decimal oldCash = Cash;
            decimal oldValue = Value;
            decimal newInv = perc * .01m * Value;
            if (newInv > oldCash) {
                perc = 100 * oldCash / oldValue;
            }
            Positions.Add(new Position(TheDate, itemData, Value, perc));
            Cash = oldValue - Positions.Select(l => l.Value).Sum();
            PositionsSoldLastMoveToCash.Clear();
            ActionTaken = true;
        }
        /// <summary>
        /// Same as the overload above, with the percent taken from a file line.
        /// </summary>
        internal void Invest(TickerHistory itemData, PortfolioFileLine allocInstruction) {
            MovedToCash = false;
            decimal oldCash = Cash;
            decimal oldValue = Value;

            decimal perc = allocInstruction.PercentAllocation;
            decimal newInv = perc * .01m * Value;
            if (newInv > oldCash) {
                perc = 100 * oldCash / oldValue;
            }
            Positions.Add(new Position(TheDate, itemData, Value, perc));
            Cash = oldValue - Positions.Select(l => l.Value).Sum();
            PositionsSoldLastMoveToCash.Clear();
            ActionTaken = true;
        }

        /// <summary>
        /// Moves the first case-insensitive match into cash, leaving Value unchanged; returns false
        /// and changes nothing when the ticker isn't held.
        /// </summary>
        internal bool Sell(string ticker) {
            int iFound = -1;
            for (int ii = 0; ii < Positions.Count; ii++) {
                Position position = Positions[ii];
                if (StringComparer.InvariantCultureIgnoreCase.Compare(ticker, position.Ticker) == 0) {
                    iFound = ii;
                    break;
                }
            }
            if(iFound < 0) {
                return false;
            }
            decimal val = Positions[iFound].Value;
            Positions.RemoveAt(iFound);
            Cash += val;

            ActionTaken = true;
            return true;
        }

        /// <summary>
        /// Largest gap, in percentage points, between a position's share of Value and its ticker's
        /// target: 3500 of 10000 is 35%, against a 30 target that's 5. Returns 0 with no positions;
        /// each held ticker must be a key in data.
        /// </summary>
        internal decimal MaxAssetOffAllocationPercent(Dictionary<string, TickerHistory> data) {
            decimal max = 0; //max-off allocation
            foreach (Position position in Positions) {
                decimal portfolioTargetAllocation = data[position.Ticker].allocation;
                decimal portfolioActualAllocation = position.Value * 100 / Value;
                decimal absOff = Math.Abs(portfolioActualAllocation - portfolioTargetAllocation);
                if (absOff > max) {
                    max = absOff;
                }
            }
            return max;
        }

        /// <summary>
        /// Maps ticker to value plus a Cash entry; Add throws if two tickers match
        /// case-insensitively or one is named Cash.
        /// </summary>
        internal Dictionary<string, decimal> GetPositionsDictionary() {
            Dictionary<string, decimal> ret = new Dictionary<string, decimal>(StringComparer.InvariantCultureIgnoreCase);
            foreach (Position position in Positions) {
                ret.Add(position.Ticker, position.Value);
            }
            ret.Add("Cash", Cash);
            return ret;
        }

    }
}
