/*
 * Names the rebalancing rule choices as plain enum values, with no logic or explicit numbers
 * attached.
 */
using System.Windows.Forms.DataVisualization.Charting;
using YahooFinanceGate;
using System.Windows;
using System.Windows.Forms;

namespace EzBacktest
{
    /// <summary>
    /// All the different rebalancing rules
    /// </summary>
    enum RebalanceRule { Never, BiWeekly, Monthly, BiMonthly, Quarterly, Yearly, Every8pDrop, Every15pRise, 
        Every10pDropFreeze3Month, DownXtoCashUpYInvest, Band5};
}
