/*
 * Maps each BullBearSignal value to the label shown in the setup form's signal drop-down. The form
 * lists these labels in enum order and casts the selected index straight back to the enum, so the
 * text here is only for display.
 */
using System;

namespace EzBacktest
{
    static class BullBearSignalNames
    {
        public static string SignalName(BullBearSignal signal)
        {
            switch (signal)
            {
                case BullBearSignal.PriceCrossMovingAvg2:
                    return "Price crosses moving average 2";

                case BullBearSignal.MovingAvg1CrossesAvg2:
                    return "Moving average 1 crosses moving average 2";

                case BullBearSignal.BullSma1BearSma1CrossSma2:
                    return "Bull: cross SMA 1, Bear: SMA 1 crosses SMA 2";

                case BullBearSignal.BearSma1BullSma1CrossSma2:
                    return "Bear: cross SMA 1, Bull: SMA 1 crosses SMA 2";

                case BullBearSignal.BullSma2BearSma1CrossSma2:
                    return "Bull: cross SMA 2, Bear: SMA 1 crosses SMA 2";

                case BullBearSignal.BullSma2BearSma1orGain15:
                    return "Bull: cross SMA 2, Bear: cross SMA1 or gain 15 percent";

                case BullBearSignal.BullSma2BearGain30:
                    return "Bull: cross SMA 2, Bear: gain 30 percent";

                case BullBearSignal.MovingAvg1CrossesAvg2OnePercent:
                    return "Moving average 1 crosses moving average 2 by %1";

                case BullBearSignal.Seasonal:
                    return "Seasonal";

                // An enum member with no case here throws. The setup form asks for every member's
                // label when it loads, so a signal added without a label stops the form from
                // loading.
                default:
                    throw new NotImplementedException();

            }
        }


    }
}
