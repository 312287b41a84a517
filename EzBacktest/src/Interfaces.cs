/*
 * Declares the contracts and callback types shared across the app: MDI child windows that save,
 * expose a path and report title changes, targets for status text, and handlers for chart note
 * markers and prioritized timed notifications.
 */
using System;

using HWND = System.IntPtr;

namespace EzBacktest
{        
    internal interface IFriendlyMdiChild
    {
        bool Save(bool saveAs);
        string Title { get; set; }
        event Action<IFriendlyMdiChild, string> TitleChanged;
        string FilePath { get; }
        bool IsEmpty { get; }
    }

    
    internal interface IStatusTarget
    {
        string StatusText { get; set; }
    }

    internal delegate void SetupNoteMarkerHandler(PortfolioDayPoint pt, System.Windows.Forms.DataVisualization.Charting.DataPoint graphPt);
    internal delegate void NotifyHandler(string msg, int milis, NotifyPriority priority);
    internal enum NotifyPriority {Low, Medium, High}
}
