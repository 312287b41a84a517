// Stand-in for MS Chart (System.Windows.Forms.DataVisualization.Charting), which Mono does not
// implement. It holds only the types and members that EzBacktest uses: it keeps what the code sets
// and reads back, turns cursor pixels into X values across the plotted range, and draws a plain
// picture of the enabled series (lines, areas, stacked areas, pie slices, markers, labels, title).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line, Area, StackedArea, Pie }
    public enum ChartColorPalette { None, Light, Pastel, SemiTransparent }
    public enum LightStyle { None, Realistic }
    public enum IntervalAutoMode { FixedCount, VariableCount }
    public enum DateTimeIntervalType { Auto, Number, Months }
    public enum GradientStyle { None, TopBottom, DiagonalLeft, DiagonalRight }
    public enum Docking { Top, Bottom }
    public enum ChartValueType { Auto, Date }
    public enum MarkerStyle { None, Diamond, Triangle, Cross, Star5 }

    public class CursorEventArgs : EventArgs
    {
        public CursorEventArgs(ChartArea chartArea, Axis axis, double newPosition)
        {
            ChartArea = chartArea;
            Axis = axis;
            NewPosition = newPosition;
        }

        public ChartArea ChartArea { get; private set; }
        public Axis Axis { get; private set; }
        public double NewPosition { get; set; }
    }

    public class Area3DStyle
    {
        public int Inclination { get; set; }
        public LightStyle LightStyle { get; set; }
        public int Rotation { get; set; }
        public int WallWidth { get; set; }
    }

    public class Grid
    {
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public Color LineColor { get; set; }
    }

    public class TickMark : Grid { }

    public class Axis
    {
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public bool IsStartedFromZero { get; set; } = true;
        public Grid MajorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
        public Grid MinorGrid { get; } = new Grid();
        /// <summary>NaN means taken from the data.</summary>
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
    }

    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float Height { get; set; }
        public float Width { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Cursor
    {
        internal ChartArea Area;
        public bool IsUserEnabled { get; set; }
        public double Position { get; set; } = double.NaN;
        public double SelectionStart { get; set; } = double.NaN;
        public double SelectionEnd { get; set; } = double.NaN;

        /// <summary>
        /// roundToBoundary is ignored in this stub; MS Chart rounds the position to the cursor
        /// interval when it is true. The pixel becomes an X value through PixelToX, clamped to the
        /// plotted range, and CursorPositionChanging handlers may replace it before it is stored.
        /// </summary>
        public void SetCursorPixelPosition(PointF point, bool roundToBoundary)
        {
            var chart = Area.Chart;
            var position = chart.PixelToX(point.X);
            var e = new CursorEventArgs(Area, Area.AxisX, position);
            chart.OnCursorPositionChanging(e);
            Position = e.NewPosition;
            chart.Invalidate();
        }

        /// <summary>
        /// roundToBoundary is ignored here as well, unlike MS Chart, which rounds both ends to the
        /// cursor interval when it is true.
        /// </summary>
        public void SetSelectionPixelPosition(PointF startPoint, PointF endPoint, bool roundToBoundary)
        {
            SetSelectionPosition(Area.Chart.PixelToX(startPoint.X), Area.Chart.PixelToX(endPoint.X));
        }

        public void SetSelectionPosition(double newStart, double newEnd)
        {
            SelectionStart = newStart;
            SelectionEnd = newEnd;
            Area.Chart?.Invalidate();
        }
    }

    public class ChartArea
    {
        internal Chart Chart;

        public ChartArea()
        {
            CursorX.Area = this;
        }

        public string Name { get; set; }
        public Area3DStyle Area3DStyle { get; } = new Area3DStyle();
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public GradientStyle BackGradientStyle { get; set; }
        public Color BackSecondaryColor { get; set; }
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
        public int ShadowOffset { get; set; }
        public Cursor CursorX { get; } = new Cursor();
    }

    public class Legend
    {
        public string Name { get; set; }
        public StringAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BackSecondaryColor { get; set; }
        public Color BorderColor { get; set; }
        public string DockedToChartArea { get; set; }
        public Docking Docking { get; set; }
        public int ShadowOffset { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class Title
    {
        public ContentAlignment Alignment { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class DataPointCustomProperties
    {
        public int BorderWidth { get; set; }
        public Color Color { get; set; }
    }

    public class DataPoint : DataPointCustomProperties
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; } = new double[1];
        public string AxisLabel { get; set; }
        public object Tag { get; set; }
        public string Label { get; set; }
        public string ToolTip { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public Color MarkerColor { get; set; }
        public int MarkerSize { get; set; } = 5;
        public Color LabelBackColor { get; set; }
        public Color LabelBorderColor { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>
        /// A DateTime X is kept as its OLE automation date; a text X is the point's axis label.
        /// </summary>
        public int AddXY(object xValue, double yValue)
        {
            var point = new DataPoint();
            point.YValues[0] = yValue;
            if (xValue is DateTime)
                point.XValue = ((DateTime)xValue).ToOADate();
            else if (xValue is string)
                point.AxisLabel = (string)xValue;
            else
                point.XValue = Convert.ToDouble(xValue);
            Add(point);
            return Count - 1;
        }
    }

    public class Series
    {
        public Series() { }

        public Series(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public SeriesChartType ChartType { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public Color Color { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        public GradientStyle BackGradientStyle { get; set; }
        public Color BackSecondaryColor { get; set; }
        public string CustomProperties { get; set; }
        public DataPointCustomProperties EmptyPointStyle { get; } = new DataPointCustomProperties();
        public bool Enabled { get; set; } = true;
        public bool IsVisibleInLegend { get; set; } = true;
        public bool IsXValueIndexed { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public ChartValueType XValueType { get; set; }
        public Color ShadowColor { get; set; }
        public int ShadowOffset { get; set; }
        public ChartColorPalette Palette { get; set; }
        public string ToolTip { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class SeriesCollection : Collection<Series>
    {
        /// <summary>
        /// Found under its current name, so a renamed series is found under the new one.
        /// </summary>
        public Series this[string name]
        {
            get
            {
                var series = this.FirstOrDefault(s => s.Name == name);
                if (series == null)
                    throw new ArgumentException("A chart element with the name '" + name + "' could not be found in the 'SeriesCollection'.");
                return series;
            }
        }

        public Series Add(string name)
        {
            var series = new Series(name);
            Add(series);
            return series;
        }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        readonly Chart chart;

        internal ChartAreaCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
        }
    }

    public class PrintingManager
    {
        readonly Chart chart;

        internal PrintingManager(Chart chart)
        {
            this.chart = chart;
        }

        public void PrintPaint(Graphics graphics, Rectangle position)
        {
            chart.Draw(graphics, position);
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        static readonly Color[] seriesColors = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.Teal, Color.Chocolate, Color.SlateGray };
        /// <summary>
        /// MS Chart redraws itself when series or points change. This stub instead polls drawState
        /// every 200 ms and invalidates when the summary string changes. A change the summary
        /// leaves out, such as a point's Y value or label with the count unchanged, shows only
        /// after some other invalidation.
        /// </summary>
        readonly Timer refresh = new Timer() { Interval = 200 };
        string drawnState;

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Printing = new PrintingManager(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            // Redraws when what is drawn has changed since the last look.
            refresh.Tick += (s, e) =>
            {
                var state = drawState();
                if (state != drawnState)
                {
                    drawnState = state;
                    Invalidate();
                }
            };
            refresh.Start();
        }

        string drawState()
        {
            var area = ChartAreas.FirstOrDefault();
            return string.Join("|", Series.Select(s => s.Name + s.Enabled + s.Color.ToArgb() + s.BorderColor.ToArgb() + s.Palette + s.Points.Count))
                + (Legends.Count > 0 && Legends[0].Enabled) + (Titles.Count > 0 ? Titles[0].Text : "")
                + (area == null ? "" : area.AxisY.Minimum + "," + area.AxisY.Maximum);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                refresh.Dispose();
            base.Dispose(disposing);
        }

        public int BorderlineWidth { get; set; } = 1;
        public Color BorderlineColor { get; set; }
        public ChartColorPalette Palette { get; set; }
        public ChartAreaCollection ChartAreas { get; private set; }
        public Collection<Legend> Legends { get; } = new Collection<Legend>();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public Collection<Title> Titles { get; } = new Collection<Title>();
        public PrintingManager Printing { get; private set; }

        public event EventHandler<CursorEventArgs> CursorPositionChanging;

        internal void OnCursorPositionChanging(CursorEventArgs e)
        {
            CursorPositionChanging?.Invoke(this, e);
        }

        public void BeginInit() { }
        public void EndInit() { }

        public void SaveImage(Stream imageStream, ImageFormat format)
        {
            using (var bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (var g = Graphics.FromImage(bmp))
                    Draw(g, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(imageStream, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, ClientRectangle);
        }

        IEnumerable<Series> plotted
        {
            get { return Series.Where(s => s.Enabled && s.ChartType != SeriesChartType.Pie); }
        }

        static Rectangle plotRectangle(Rectangle bounds)
        {
            return Rectangle.FromLTRB(bounds.Left + 60, bounds.Top + 25, Math.Max(bounds.Left + 61, bounds.Right - 10), Math.Max(bounds.Top + 26, bounds.Bottom - 40));
        }

        /// <summary>The X range of the enabled series' points.</summary>
        void xRange(out double min, out double max)
        {
            var xs = plotted.SelectMany(s => s.Points).Where(p => !double.IsNaN(p.YValues[0])).Select(p => p.XValue).ToList();
            min = xs.Count == 0 ? 0 : xs.Min();
            max = xs.Count == 0 ? 1 : xs.Max();
            if (max <= min) max = min + 1;
        }

        /// <summary>
        /// Turns a pixel of the control into an X value, held within the plotted X range.
        /// </summary>
        internal double PixelToX(float pixel)
        {
            double min, max;
            xRange(out min, out max);
            var plot = plotRectangle(ClientRectangle);
            double x = min + (pixel - plot.Left) * (max - min) / plot.Width;
            return Math.Max(min, Math.Min(max, x));
        }

        /// <summary>
        /// Y values of each enabled series at each point; stacked areas are added on the ones
        /// before them.
        /// </summary>
        Dictionary<Series, double[]> stackedValues()
        {
            var result = new Dictionary<Series, double[]>();
            double[] sum = null;
            foreach (var s in plotted)
            {
                var ys = s.Points.Select(p => p.YValues[0]).ToArray();
                if (s.ChartType == SeriesChartType.StackedArea)
                {
                    if (sum == null || sum.Length != ys.Length) sum = new double[ys.Length];
                    for (int i = 0; i < ys.Length; i++) ys[i] = sum[i] += ys[i];
                }
                result[s] = ys;
            }
            return result;
        }

        internal void Draw(Graphics g, Rectangle bounds)
        {
            // The back is always filled white here, so BackColor, gradients and shadows are kept
            // but never drawn, unlike MS Chart, which paints them.
            g.FillRectangle(Brushes.White, bounds);
            if (BorderlineWidth > 0 && !BorderlineColor.IsEmpty)
                using (var pen = new Pen(BorderlineColor))
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            if (Titles.Count > 0 && !string.IsNullOrEmpty(Titles[0].Text))
                g.DrawString(Titles[0].Text, Font, Brushes.Black, new RectangleF(bounds.X, bounds.Y + 4, bounds.Width, 20), new StringFormat { Alignment = StringAlignment.Center });

            var pie = Series.FirstOrDefault(s => s.Enabled && s.ChartType == SeriesChartType.Pie);
            if (pie != null)
                drawPie(g, bounds, pie);
            else
                drawPlot(g, bounds);
        }

        void drawPie(Graphics g, Rectangle bounds, Series pie)
        {
            double total = pie.Points.Sum(p => Math.Max(0, p.YValues[0]));
            int size = Math.Max(1, Math.Min(bounds.Width / 2, bounds.Height) - 10);
            var rect = new Rectangle(bounds.X + 5, bounds.Y + (bounds.Height - size) / 2, size, size);
            float start = -90;
            int y = bounds.Y + 5;
            for (int i = 0; i < pie.Points.Count; i++)
            {
                var p = pie.Points[i];
                var color = p.Color.IsEmpty ? paletteColor(pie.Palette, seriesColors[i % seriesColors.Length]) : p.Color;
                float sweep = total <= 0 ? 0 : (float)(360 * Math.Max(0, p.YValues[0]) / total);
                using (var brush = new SolidBrush(color))
                {
                    if (sweep > 0)
                        g.FillPie(brush, rect, start, sweep);
                    if (Legends.Count > 0 && Legends[0].Enabled)
                    {
                        g.FillRectangle(brush, rect.Right + 10, y + 2, 9, 9);
                        g.DrawString(p.AxisLabel, Font, Brushes.Black, rect.Right + 22, y);
                        y += Font.Height + 2;
                    }
                }
                start += sweep;
            }
        }

        /// <summary>A light palette tints the colour, a semi-transparent one lets the back show.</summary>
        static Color paletteColor(ChartColorPalette palette, Color color)
        {
            if (palette == ChartColorPalette.Light)
                return Color.FromArgb((color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
            if (palette == ChartColorPalette.SemiTransparent)
                return Color.FromArgb(150, color);
            return color;
        }

        void drawPlot(Graphics g, Rectangle bounds)
        {
            if (ChartAreas.Count == 0)
                return;
            // Only the first chart area is drawn, and every series goes into it whatever its
            // ChartArea name. MS Chart draws each area and places series in them by name.
            var area = ChartAreas[0];
            var plot = plotRectangle(bounds);
            var values = stackedValues();
            double xMin, xMax;
            xRange(out xMin, out xMax);
            var ys = values.Values.SelectMany(v => v).Where(v => !double.IsNaN(v)).ToList();
            double yMin = !double.IsNaN(area.AxisY.Minimum) ? area.AxisY.Minimum : ys.Count == 0 ? 0 : ys.Min();
            double yMax = !double.IsNaN(area.AxisY.Maximum) ? area.AxisY.Maximum : ys.Count == 0 ? 1 : ys.Max();
            if (yMax <= yMin) yMax = yMin + 1;
            // Points are placed by XValue even when IsXValueIndexed is set, and the X axis is
            // labelled only at its two ends, as OLE dates. MS Chart spaces indexed points evenly
            // and labels axes by interval.
            Func<double, float> px = x => (float)(plot.Left + (x - xMin) * plot.Width / (xMax - xMin));
            Func<double, float> py = v => (float)(plot.Bottom - (Math.Max(yMin, Math.Min(yMax, v)) - yMin) * plot.Height / (yMax - yMin));

            g.DrawRectangle(Pens.Gray, plot);
            g.DrawString(yMax.ToString("N0"), Font, Brushes.Black, bounds.Left + 2, plot.Top);
            g.DrawString(yMin.ToString("N0"), Font, Brushes.Black, bounds.Left + 2, plot.Bottom - Font.Height);
            g.DrawString(DateTime.FromOADate(xMin).ToShortDateString(), Font, Brushes.Black, plot.Left, plot.Bottom + 2);
            var lastDate = DateTime.FromOADate(xMax).ToShortDateString();
            g.DrawString(lastDate, Font, Brushes.Black, plot.Right - g.MeasureString(lastDate, Font).Width, plot.Bottom + 2);

            var cursor = area.CursorX;
            if (!double.IsNaN(cursor.SelectionStart) && !double.IsNaN(cursor.SelectionEnd))
                using (var brush = new SolidBrush(Color.FromArgb(60, Color.Gray)))
                {
                    float a = px(Math.Min(cursor.SelectionStart, cursor.SelectionEnd)), b = px(Math.Max(cursor.SelectionStart, cursor.SelectionEnd));
                    g.FillRectangle(brush, a, plot.Top, b - a, plot.Height);
                }

            int colorIx = 0;
            double[] previousStack = null;
            foreach (var s in plotted)
            {
                var color = s.Color.IsEmpty ? seriesColors[colorIx++ % seriesColors.Length] : s.Color;
                var y = values[s];
                var segment = new List<PointF>();
                var lowerSegment = new List<PointF>();
                Action flush = () =>
                {
                    if (segment.Count > 1)
                    {
                        if (s.ChartType == SeriesChartType.Area || s.ChartType == SeriesChartType.StackedArea)
                        {
                            var polygon = segment.Concat(Enumerable.Reverse(lowerSegment)).ToArray();
                            using (var brush = new SolidBrush(color))
                                g.FillPolygon(brush, polygon);
                        }
                        using (var pen = new Pen(s.BorderColor.IsEmpty || s.ChartType == SeriesChartType.Line ? color : s.BorderColor, Math.Max(1, s.BorderWidth)))
                            g.DrawLines(pen, segment.ToArray());
                    }
                    segment.Clear();
                    lowerSegment.Clear();
                };
                for (int i = 0; i < s.Points.Count; i++)
                {
                    if (double.IsNaN(y[i]))
                    {
                        flush();
                        continue;
                    }
                    float x = px(s.Points[i].XValue);
                    segment.Add(new PointF(x, py(y[i])));
                    bool stackedOnPrevious = s.ChartType == SeriesChartType.StackedArea && previousStack != null && previousStack.Length == y.Length;
                    lowerSegment.Add(new PointF(x, stackedOnPrevious ? py(previousStack[i]) : plot.Bottom));
                }
                flush();
                if (s.ChartType == SeriesChartType.StackedArea)
                    previousStack = y;

                // Only a point's Label text is drawn here. IsValueShownAsLabel and tool tips have
                // no effect, unlike MS Chart, which shows them.
                for (int i = 0; i < s.Points.Count; i++)
                {
                    var p = s.Points[i];
                    if (double.IsNaN(y[i]))
                        continue;
                    float x = px(p.XValue), top = py(y[i]);
                    if (p.MarkerStyle != MarkerStyle.None)
                        using (var brush = new SolidBrush(p.MarkerColor.IsEmpty ? color : p.MarkerColor))
                            g.FillRectangle(brush, x - p.MarkerSize / 2f, top - p.MarkerSize / 2f, p.MarkerSize, p.MarkerSize);
                    if (!string.IsNullOrEmpty(p.Label))
                    {
                        var labelSize = g.MeasureString(p.Label, Font);
                        var labelRect = new RectangleF(x - labelSize.Width / 2, top - labelSize.Height - 4, labelSize.Width, labelSize.Height);
                        using (var back = new SolidBrush(p.LabelBackColor.IsEmpty ? Color.White : p.LabelBackColor))
                            g.FillRectangle(back, labelRect);
                        using (var border = new Pen(p.LabelBorderColor.IsEmpty ? Color.Black : p.LabelBorderColor))
                            g.DrawRectangle(border, labelRect.X, labelRect.Y, labelRect.Width, labelRect.Height);
                        g.DrawString(p.Label, Font, Brushes.Black, labelRect.Location);
                    }
                }
            }

            if (!double.IsNaN(cursor.Position))
                g.DrawLine(Pens.Red, px(cursor.Position), plot.Top, px(cursor.Position), plot.Bottom);

            // The legend is always one row under the plot. Docking, Alignment, DockedToChartArea
            // and the legend's colours are ignored, unlike MS Chart, which places and paints the
            // legend by them.
            if (Legends.Count > 0 && Legends[0].Enabled)
            {
                float lx = plot.Left;
                colorIx = 0;
                foreach (var s in plotted)
                {
                    var color = s.Color.IsEmpty ? seriesColors[colorIx++ % seriesColors.Length] : s.Color;
                    if (!s.IsVisibleInLegend)
                        continue;
                    using (var brush = new SolidBrush(color))
                        g.FillRectangle(brush, lx, plot.Bottom + Font.Height + 6, 9, 9);
                    g.DrawString(s.Name, Font, Brushes.Black, lx + 12, plot.Bottom + Font.Height + 3);
                    lx += 20 + g.MeasureString(s.Name, Font).Width;
                }
            }
        }
    }
}
