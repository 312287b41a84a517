/*
 * Runs Backtest's simulations on small histories built with TestSupport.History and checks the
 * days they act on and the values they produce. Values are given oldest first on consecutive
 * trading days, while History is indexed newest first, so History[0] is the last day. Each test
 * starts from fresh default settings and changes only the options it needs. A flat ^GSPC history
 * at 100 is added as the comparison index. The notes that are checked read as level:message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EzBacktest;
using Xunit;

namespace EzBacktest.Tests
{
    /// <summary>
    /// The rules the simulations rest on, on small histories built here.
    /// </summary>
    public class SimulationTests
    {
        /// <summary>
        /// January 4th 2021, a Monday; most histories start here.
        /// </summary>
        static readonly DateTime monday = new DateTime(2021, 1, 4);

        public SimulationTests()
        {
            TestSupport.Start();
            // Restores default options, such as reinvested dividends, before every test.
            TestSupport.FreshSettings();
        }

        static decimal[] repeat(decimal value, int count)
        {
            return Enumerable.Repeat(value, count).ToArray();
        }

        static decimal[] series(params object[] parts)
        {
            // Arrays are spread in place and single numbers go through Convert.ToDecimal, so
            // series(100, repeat(200, 23), 100) yields 25 values.
            return parts.SelectMany(p => p is decimal[] ? (decimal[])p : new[] { Convert.ToDecimal(p) }).ToArray();
        }

        static PortfolioDayPoint[] simulate(RebalanceRule rule, params TickerHistory[] histories)
        {
            // The index gets as many days as the first history and starts on Monday, so it lines
            // up only with histories that also start on Monday.
            var list = histories.Concat(new[] { TestSupport.History("^GSPC", 0, monday, repeat(100, histories[0].History.Length)) }).ToList();
            // History is newest first, so this is the first history's last day.
            var to = list[0].History[0].TheDate;
            return Backtest.Simulate(rule, monday, to, list, null, TestSupport.Notes(new List<string>())).ToArray();
        }

        static int[] actionDays(PortfolioDayPoint[] points)
        {
            // Day 0 shows up in these results because the initial purchase counts as an action.
            return Enumerable.Range(0, points.Length).Where(i => points[i].ActionTaken).ToArray();
        }

        [Fact]
        public void AMonthlyRuleRebalancesOnTheDueDayToTheHandComputedValue()
        {
            // A doubles the next day and halves on the last; February 4th is the due day.
            var a = TestSupport.History("A", 50, monday, series(100, repeat(200, 23), 100));
            var b = TestSupport.History("B", 50, monday, repeat(100, 25));
            // From 100000, each holding starts with 500 shares at 100. The next day A at 200 makes
            // 150000, which holds until the due day.
            var points = simulate(RebalanceRule.Monthly, a, b);

            Assert.Equal(new[] { 0, 23 }, actionDays(points));
            // Index 23 is the 24th trading day from January 4th: February 4th, one month on.
            Assert.Equal(new DateTime(2021, 2, 4), points[23].TheDate);
            // The rebalance splits 150000 evenly: 75000 buys 375 shares of A at 200, and 75000
            // buys 750 of B at 100.
            Assert.Equal(150000m, points[23].Value);
            // 375 shares of A at 100 and 750 of B at 100.
            Assert.Equal(112500m, points.Last().Value);
        }

        [Fact]
        public void DropAndBandRulesRebalanceWhenTheirThresholdIsCrossed()
        {
            // A at 80 on day 2 takes the total from 100000 to 90000, 10 percent down. The
            // rebalance leaves 562.5 shares of A, and A at 50 on day 4 takes 90000 to 73125, down
            // 18.75 percent. Day 3 is unchanged and left alone.
            var points = simulate(RebalanceRule.Every8pDrop, TestSupport.History("A", 50, monday, 100, 100, 80, 80, 50), TestSupport.History("B", 50, monday, repeat(100, 5)));
            Assert.Equal(new[] { 0, 2, 4 }, actionDays(points));

            // 60000 of 110000 is 4.5 points off target; 62500 of 112500 is 5.6.
            points = simulate(RebalanceRule.Band5, TestSupport.History("A", 50, monday, 100, 120, 125, 125), TestSupport.History("B", 50, monday, repeat(100, 4)));
            // After the day 2 rebalance both holdings are 56250 and A stays at 125, so day 3 has
            // no drift.
            Assert.Equal(new[] { 0, 2 }, actionDays(points));
        }

        [Fact]
        public void DownXToCashMovesToCashAndReentersAfterARiseOfY()
        {
            // X and Y are stored as strings under the rule's own setting keys.
            Options.Settings["rebalance rules"].Put("X% down to cash, Y% up invest::X", "10");
            Options.Settings["rebalance rules"].Put("X% down to cash, Y% up invest::Y", "10");
            // A single holding: 1000 shares at 100.
            var points = simulate(RebalanceRule.DownXtoCashUpYInvest, TestSupport.History("A", 100, monday, 100, 95, 89, 80, 85, 88, 100));

            // 89 is 11 percent under the starting 100, past X; 95 was only 5 percent under.
            Assert.True(points[2].MovedToCash);
            // In cash, the value stays at 89000 while A falls to 80 and climbs back to 88.
            Assert.Equal(new[] { 89000m, 89000m, 89000m, 89000m }, points.Skip(2).Take(4).Select(p => p.Value));
            // 88 is 10 percent above the low of 80, reaching Y, so day 5 reinvests; 85 was only
            // 6.25 percent above.
            Assert.True(points[5].ActionTaken && !points[5].MovedToCash);
            // On day 5, 89000 buys 89000 / 88 shares, worth about 101136.36 at 100 the next day.
            Assert.Equal(89000m / 88 * 100, points[6].Value, 6);
        }

        [Fact]
        public void UnreinvestedDividendsGoToCashAndSplitsChangeTheCount()
        {
            Options.Settings["Simulation"].PutFlag("Reinvest dividends", false);
            var a = TestSupport.History("A", 100, monday, 100, 98, 49, 49);
            // History is newest first: index 2 is day 1 at 98, and index 1 is day 2 at 49.
            a.History[2].dividend = 2;
            a.History[1].splitRatio = 2;
            // Day 1 is 1000 shares at 98 plus 2 per share in cash, which makes 100000. The 2-for-1
            // split on day 2 gives 2000 shares at 49, again 98000 plus the cash.
            Assert.Equal(new[] { 100000m, 100000m, 100000m, 100000m }, simulate(RebalanceRule.Never, a).Select(p => p.Value));

            // Discarding the dividend drops the 2000, leaving 98000 from day 1 on. The split still
            // brings the count to 2000 shares at 49.
            Options.Settings["Simulation"].PutFlag("DiscardDividends", true);
            a = TestSupport.History("A", 100, monday, 100, 98, 49, 49);
            a.History[2].dividend = 2;
            a.History[1].splitRatio = 2;
            Assert.Equal(new[] { 100000m, 98000m, 98000m, 98000m }, simulate(RebalanceRule.Never, a).Select(p => p.Value));
        }

        /// <summary>
        /// Runs SimulateCostAvarage over the first history's span with an initial and a monthly
        /// sum, allocating by each history's allocation. The index history starts on that span's
        /// oldest day.
        /// </summary>
        static PortfolioDayPoint[] costAverage(decimal initial, decimal monthly, params TickerHistory[] histories)
        {
            // History.Last() is the oldest day, since History is newest first.
            var start = histories[0].History.Last().TheDate;
            var list = histories.Concat(new[] { TestSupport.History("^GSPC", 0, start, repeat(100, histories[0].History.Length)) }).ToList();
            var lines = histories.Select(h => new PortfolioFileLine { Ticker = h.Ticker, PercentAllocationTxt = h.allocation.ToString() }).ToArray();
            var to = list[0].History[0].TheDate;
            return Backtest.SimulateCostAvarage(list, ref start, ref to, lines, initial, monthly, TestSupport.Notes(new List<string>()), false).ToArray();
        }

        [Fact]
        public void ATickerWithAZeroCloseLeavesItsShareInCash()
        {
            var a = TestSupport.History("A", 50, monday, 0, 100, 100);
            // The total stays at 100000 even as A reaches 100, so A's half stayed in cash after
            // the zero close.
            Assert.Equal(new[] { 100000m, 100000m, 100000m }, simulate(RebalanceRule.Never, a, TestSupport.History("B", 50, monday, repeat(100, 3))).Select(p => p.Value));

            a = TestSupport.History("A", 50, monday, 0, 100, 100);
            // The cost-averaging run keeps 1000 flat in the same way, and no monthly 100 is added
            // over these three days.
            Assert.Equal(new[] { 1000m, 1000m, 1000m }, costAverage(1000, 100, a, TestSupport.History("B", 50, monday, repeat(100, 3))).Select(p => p.Value));
        }

        [Fact]
        public void AMonthlyContributionCountsOnItsDayAtThePriceThatValuesTheHolding()
        {
            Options.Settings["Simulation"].PutFlag("Reinvest dividends", false);
            // Flat prices whose adjusted close is half the close, from January 25th into February.
            var a = TestSupport.History("A", 100, new DateTime(2021, 1, 25), repeat(100, 10));
            // Every day's AdjClose is set to 50 while the close stays 100.
            foreach (var day in a.History)
                day.AdjClose = 50;
            var points = costAverage(1000, 100, a);

            // Index 5 is February 1st, the first trading day after the five from January 25th to
            // 29th.
            Assert.Equal(new DateTime(2021, 2, 1), points[5].TheDate);
            // With flat prices, OtherVal and Value stay equal through February 1st only if that
            // day's money is counted at the price the holding is valued at. Buying at 50 while
            // valuing at 100 would set them apart.
            Assert.Equal(points.Select(p => p.OtherVal), points.Select(p => p.Value));
        }

        [Fact]
        public void VerifyDownloadedHistoryFailsOnAMissingOneAndTrimsToALateStart()
        {
            var notes = new List<string>();
            var from = monday;
            var to = monday.AddDays(10);
            // A TickerHistory made from just a ticker and dates counts as not downloaded, so the
            // check fails.
            Assert.False(Backtest.VerifyDownloadedHistory(TestSupport.Notes(notes), ref from, ref to, new List<TickerHistory> { new TickerHistory("A", from, to) }));
            Assert.Equal("High:Failed to download for A", notes.Single());

            // A has 8 days from January 4th; B has 6 from January 6th.
            var late = new List<TickerHistory> { TestSupport.History("A", 50, monday, repeat(100, 8)), TestSupport.History("B", 50, monday.AddDays(2), repeat(100, 6)) };
            Assert.True(Backtest.VerifyDownloadedHistory(TestSupport.Notes(notes), ref from, ref to, late));
            // With trimming on, the start moves to B's first day, January 6th. The notes list is
            // shared, so the newest note is the last one.
            Assert.Equal(monday.AddDays(2), from);
            Assert.StartsWith("Medium:Adjusting start date", notes.Last());

            Options.Settings["Simulation"].PutFlag("Trim to available timeline", false);
            from = monday;
            Assert.True(Backtest.VerifyDownloadedHistory(TestSupport.Notes(notes), ref from, ref to, late));
            // With trimming off, the start stays at January 4th, and the days before B begins are
            // left to cash.
            Assert.Equal(monday, from);
            Assert.EndsWith("missing data will be simulated as cash", notes.Last());
        }

        [Fact]
        public void CountMonthsCountsAMonthOnceItsDayIsReached()
        {
            // A month counts only once the end reaches the start's day of the month. February 28th
            // never reaches the 31st, March 1st is past it, and December 15th to January 15th
            // counts across the year.
            Assert.Equal(0, Backtest.CountMonths(new DateTime(2021, 1, 31), new DateTime(2021, 2, 28)));
            Assert.Equal(1, Backtest.CountMonths(new DateTime(2021, 1, 31), new DateTime(2021, 3, 1)));
            Assert.Equal(1, Backtest.CountMonths(new DateTime(2020, 12, 15), new DateTime(2021, 1, 15)));
        }

        static SimulateBullBearParams bullBear(BullBearSignal signal)
        {
            // Moving averages of 2 and 3 days, one allocation each for bull, bear and uncertainty,
            // and 3 uncertainty days, with ^GSPC as the signal.
            return new SimulateBullBearParams()
            {
                Signal = signal,
                SignalTicker = "^GSPC",
                MovingAvg1 = 2,
                MovingAvg2 = 3,
                Bull = new[] { new PortfolioFileLine { Ticker = "A", PercentAllocationTxt = "100" } },
                Bear = new[] { new PortfolioFileLine { Ticker = "B", PercentAllocationTxt = "100" } },
                Uncertainty = new[] { new PortfolioFileLine { Ticker = "C", PercentAllocationTxt = "100" } },
                UncertaintyDays = 3,
            };
        }

        static string[] bullBearNotes(SimulateBullBearParams setup)
        {
            var start = new DateTime(2021, 3, 1);
            // Twelve trading days from Monday March 1st: a rise to 104, a fall to 80, then a rise
            // to 125. A, B and C stay flat at 100.
            var signal = new decimal[] { 100, 101, 102, 103, 104, 90, 85, 80, 100, 110, 120, 125 };
            var list = new List<TickerHistory> { TestSupport.History("^GSPC", 0, start, signal) };
            foreach (var ticker in new[] { "A", "B", "C" })
                list.Add(TestSupport.History(ticker, 0, start, repeat(100, signal.Length)));
            var from = start;
            var to = list[0].History[0].TheDate;
            var points = Backtest.SimulateBullBear(list, ref from, ref to, setup, TestSupport.Notes(new List<string>())).ToArray();
            // Only days with a note are kept, each written as its index and the note.
            return points.Select((p, i) => p.Note == null ? null : i + ":" + p.Note).Where(n => n != null).ToArray();
        }

        [Fact]
        public void BullBearSwitchesAllocationsOnTheCrossAndWaitsOutTheUncertainty()
        {
            var setup = bullBear(BullBearSignal.PriceCrossMovingAvg2);
            // The signal compares the price with its 3-day average over the days so far. Day 0's
            // 100 equals its average: Bear. Day 1's 101 is above (100 + 101) / 2 = 100.5: Bull.
            // Day 5's 90 is under (103 + 104 + 90) / 3 = 99: Bear. Day 8's 100 is above (85 + 80 +
            // 100) / 3 = 88.33: Bull.
            Assert.Equal(new[] { "0:Bear", "1:Bull", "5:Bear", "8:Bull" }, bullBearNotes(setup));

            setup.UseUncertainty = true;
            // Each switch first passes through Uncertainty. The bull cross of day 1 reaches Bull
            // on day 4, three days on. The Uncertainty begun on day 5 lasts through the bull cross
            // of day 8 until day 10.
            Assert.Equal(new[] { "0:Bear", "1:Uncertainty", "4:Bull", "5:Uncertainty", "10:Bull" }, bullBearNotes(setup));
        }

        [Fact]
        public void GainAndSeasonalSignalsDecideBullAndBear()
        {
            // Trading days from Tuesday June 1st 2021: 100, 95, 90, 100, 110, 118, 135.
            var history = TestSupport.History("^GSPC", 0, new DateTime(2021, 6, 1), 100, 95, 90, 100, 110, 118, 135);
            var setup = bullBear(BullBearSignal.BullSma2BearGain30);
            history.CalcSMA(2);
            history.CalcSMA(3);
            // day counts from the oldest day. at moves the history's cursor to that day and
            // returns the same history.
            Func<int, DateTime> day = i => history.History[history.History.Length - 1 - i].TheDate;
            Func<int, TickerHistory> at = i => { var d = day(i); history.SeekDate(ref d); return history; };

            // Bull only on the day the price crosses above the 3-day average.
            Assert.Equal(new[] { false, false, false, true, false }, Enumerable.Range(0, 5).Select(i => setup.isBull(at(i))).ToArray());
            // The second argument is the day the gain is measured from. 118 on day 5 is 18 percent
            // over day 3's 100, short of 30; 135 on day 6 is 35 percent over, so it is bear.
            Assert.False(setup.isBear(at(5), day(3)));
            Assert.True(setup.isBear(at(6), day(3)));

            setup.Signal = BullBearSignal.BullSma2BearSma1orGain15;
            // With a 15 percent gain threshold, the same 18 percent from day 3 is bear.
            Assert.True(setup.isBear(at(5), day(3)));
            // Day 1's 95 lies below both its 2-day and 3-day averages, which are 97.5.
            Assert.True(setup.isBear(at(1), day(0)));
            // Day 4 measured from itself has no gain, and its 110 is above its averages.
            Assert.False(setup.isBear(at(4), day(4)));

            // Bear on SMA 1 below SMA 2, not on the price below SMA 2.
            setup.Signal = BullBearSignal.BullSma2BearSma1CrossSma2;
            // On the last day, 120 is under the 3-day average (118 + 135 + 120) / 3 = 124.33,
            // while the 2-day average (135 + 120) / 2 = 127.5 is above the 3-day one.
            var falling = TestSupport.History("^GSPC", 0, new DateTime(2021, 6, 1), 118, 135, 120);
            falling.CalcSMA(2);
            falling.CalcSMA(3);
            // SeekDate takes toDate by reference, putting the cursor on the history's last day.
            falling.SeekDate(ref falling.toDate);
            Assert.False(setup.isBear(falling, DateTime.MaxValue));

            setup.Signal = BullBearSignal.Seasonal;
            // On June 1st the seasonal signal is bear and not bull.
            Assert.True(setup.isBear(at(0), day(0)) && !setup.isBull(at(0)));
            var october = TestSupport.History("^GSPC", 0, new DateTime(2021, 10, 1), 100);
            october.SeekDate(ref october.fromDate);
            // A single October 1st day, with the cursor on it, reads bull and not bear.
            Assert.True(setup.isBull(october) && !setup.isBear(october, DateTime.MaxValue));
        }

        static string[] traderNotes(SimulateBullBearParams setup, TickerHistory a)
        {
            var start = a.History.Last().TheDate;
            var list = new List<TickerHistory> { a, TestSupport.History("B", 50, start, repeat(100, a.History.Length)), TestSupport.History("^GSPC", 0, start, repeat(100, a.History.Length)) };
            // Bull is replaced with A and B at 50 each. B and ^GSPC are flat at 100 from A's first
            // day, and each noted trade reads b or s with the ticker.
            setup.Bull = new[] { new PortfolioFileLine { Ticker = "A", PercentAllocationTxt = "50" }, new PortfolioFileLine { Ticker = "B", PercentAllocationTxt = "50" } };
            var from = start;
            var to = a.History[0].TheDate;
            var points = Backtest.SimulateSmaTrader(list, ref from, ref to, setup, TestSupport.Notes(new List<string>())).ToArray();
            return points.Select((p, i) => p.Note == null ? null : i + ":" + p.Note).Where(n => n != null).ToArray();
        }

        [Fact]
        public void SmaTraderBuysSellsSkipsUnderMinimumCashAndForcesASale()
        {
            var setup = bullBear(BullBearSignal.PriceCrossMovingAvg2);
            // Day 1's 101 is above its average so far, (100 + 101) / 2 = 100.5. Day 4's 90 is
            // under (102 + 103 + 90) / 3 = 98.33. B, being flat, always equals its average and is
            // never traded.
            Assert.Equal(new[] { "1:b:A", "4:s:A" }, traderNotes(setup, TestSupport.History("A", 50, monday, 100, 101, 102, 103, 90, 80)));

            setup.DoForceMinCash = true;
            setup.ForceMinCash = 60;
            // With a minimum cash of 60, no trade is noted at all.
            Assert.Empty(traderNotes(setup, TestSupport.History("A", 50, monday, 100, 101, 102, 103, 90, 80)));

            setup.DoForceMinCash = false;
            setup.DoForceSellMonths = true;
            setup.ForceSellMonths = 1;
            // A rises by 1 a day for 30 trading days and stays above its average after the first
            // cross. The sale on day 24 therefore comes only from the one-month forced sale, and
            // no new cross buys it back afterwards.
            var rising = TestSupport.History("A", 50, monday, Enumerable.Range(0, 30).Select(i => 100m + i).ToArray());
            // Bought on January 5th and sold a month later, on February 5th.
            Assert.Equal(new[] { "1:b:A", "24:s:A" }, traderNotes(setup, rising));
        }
    }
}
