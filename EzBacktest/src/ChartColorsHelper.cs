/*
 * Gives a fixed array of colours for each chart palette the graph window uses. SemiTransparent and
 * Pastel have their own lists, and every other palette gets one shared light-coloured list.
 */
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace EzBacktest
{
    /// <summary>
    /// The colours of the chart palettes that the graph window uses.
    /// </summary>
    static class ChartColorsHelper
    {
        public static Color[] GetPaletteColors(ChartColorPalette palette)
        {
            switch (palette)
            {
                case ChartColorPalette.SemiTransparent:
                    // Each colour has alpha 150 out of 255, so series drawn on top of each other
                    // stay partly visible.
                    return new[] { Color.FromArgb(150, 255, 0, 0), Color.FromArgb(150, 0, 128, 0), Color.FromArgb(150, 0, 0, 255), Color.FromArgb(150, 255, 165, 0), Color.FromArgb(150, 128, 0, 128), Color.FromArgb(150, 0, 128, 128), Color.FromArgb(150, 165, 42, 42), Color.FromArgb(150, 128, 128, 0) };
                case ChartColorPalette.Pastel:
                    return new[] { Color.SkyBlue, Color.LimeGreen, Color.MediumOrchid, Color.LightCoral, Color.SteelBlue, Color.YellowGreen, Color.Turquoise, Color.HotPink, Color.Khaki };
                default:
                    // Every palette not handled above falls through to this list.
                    return new[] { Color.Lavender, Color.LavenderBlush, Color.PeachPuff, Color.LemonChiffon, Color.MistyRose, Color.Honeydew, Color.AliceBlue, Color.WhiteSmoke, Color.AntiqueWhite, Color.LightCyan };
            }
        }
    }
}
