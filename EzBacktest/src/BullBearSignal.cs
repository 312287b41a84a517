/*
 * Lists the bull/bear signal choices as plain named values, with no logic or explicit numbers
 * attached.
 */
using System.Windows.Forms;

namespace EzBacktest
{
    internal enum BullBearSignal
    {
        PriceCrossMovingAvg2,
        MovingAvg1CrossesAvg2,
        BullSma1BearSma1CrossSma2,
        BearSma1BullSma1CrossSma2,
        BullSma2BearSma1CrossSma2,
        BullSma2BearSma1orGain15,
        BullSma2BearGain30,
        MovingAvg1CrossesAvg2OnePercent,
        Seasonal
    }
}
