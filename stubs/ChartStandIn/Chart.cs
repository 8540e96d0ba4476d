// MS CHART STAND-IN (not Microsoft's control): the System.Windows.Forms.DataVisualization.Charting types and members
// that the data recorder (Form_DataRec and its Designer) uses, and no more. It draws the first chart area with its
// grid, custom axis labels and the series as lines or points with GDI+. Built in place of the framework assembly
// where that is only a shell (Mono); on Windows the program references the real one (see CYBERA.csproj).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, FastPoint, Line, FastLine }
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }
    public enum DateTimeIntervalType { Auto, NotSet, Number }
    public enum LabelMarkStyle { None, SideMark, LineSideMark, Box }
    public enum GridTickTypes { None, TickMark, Gridline, All }

    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; } = 100;
        public float Height { get; set; } = 100;
        public SizeF Size => new SizeF(Width, Height);

        // the rectangle in percent of the outer one
        internal RectangleF Of(RectangleF outer) => Auto ? outer
            : new RectangleF(outer.X + outer.Width * X / 100, outer.Y + outer.Height * Y / 100, outer.Width * Width / 100, outer.Height * Height / 100);
    }

    public class Grid
    {
        public double Interval { get; set; } = double.NaN;
        public Color LineColor { get; set; } = Color.Black;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
        public bool Enabled { get; set; } = true;
    }

    public class LabelStyle
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class CustomLabel
    {
        /// <summary>
        /// markStyle and gridTicks are ignored in this stub; the real CustomLabel applies them.
        /// </summary>
        public CustomLabel(double fromPosition, double toPosition, string text, int rowIndex, LabelMarkStyle markStyle, GridTickTypes gridTicks = GridTickTypes.None)
        {
            FromPosition = fromPosition;
            ToPosition = toPosition;
            Text = text;
            RowIndex = rowIndex;
        }

        public double FromPosition { get; }
        public double ToPosition { get; }
        public string Text { get; }
        public int RowIndex { get; }
        public Color ForeColor { get; set; } = Color.Black;
    }

    public class Axis
    {
        public double Minimum { get; set; } = double.NaN;     // NaN: from the data
        public double Maximum { get; set; } = double.NaN;
        public double Interval { get; set; }
        public bool IsLabelAutoFit { get; set; }
        public Grid MajorGrid { get; } = new Grid();
        public Grid MinorGrid { get; } = new Grid { Enabled = false };
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public List<CustomLabel> CustomLabels { get; } = new List<CustomLabel>();
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public Color BackColor { get; set; } = Color.White;
        public Color ShadowColor { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public ElementPosition Position { get; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
    }

    public class DataPointCollection : IEnumerable<PointF>
    {
        readonly List<PointF> points = new List<PointF>();
        internal Action Changed;

        public void AddXY(double x, double y)
        {
            points.Add(new PointF((float)x, (float)y));
            Changed?.Invoke();
        }

        public void Clear()
        {
            points.Clear();
            Changed?.Invoke();
        }

        public IEnumerator<PointF> GetEnumerator() => points.GetEnumerator();
        Collections.IEnumerator Collections.IEnumerable.GetEnumerator() => points.GetEnumerator();
    }

    public class Series
    {
        public string Name { get; set; }
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public Color Color { get; set; } = Color.Blue;
        public Color LabelForeColor { get; set; }
        public Color BorderColor { get; set; }
        public Color BackImageTransparentColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        /// <summary>
        /// Never drawn in this stub, unlike the real chart, which shows point values as labels.
        /// </summary>
        public bool IsValueShownAsLabel { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class SeriesCollection : Collection<Series>
    {
        readonly Control owner;
        internal SeriesCollection(Control owner) { this.owner = owner; }

        protected override void InsertItem(int index, Series item)
        {
            item.Points.Changed = owner.Invalidate;       // the chart redraws when data changes
            base.InsertItem(index, item);
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            Series = new SeriesCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public SeriesCollection Series { get; }
        /// <summary>
        /// Legends and titles are kept but never drawn here, unlike the real chart.
        /// </summary>
        public List<object> Legends { get; } = new List<object>();
        public List<object> Titles { get; } = new List<object>();

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e) => Draw(e.Graphics);

        // Mono's Form.DrawToBitmap paints only the form itself: the chart paints into the form's picture as well
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Form form = FindForm();
            if (form != null)
                form.Paint += (s, pe) =>
                {
                    Point at = form.PointToClient(PointToScreen(Point.Empty));
                    pe.Graphics.TranslateTransform(at.X, at.Y);
                    Draw(pe.Graphics);
                    pe.Graphics.ResetTransform();
                };
        }

        void Draw(Graphics g)
        {
            using (Brush back = new SolidBrush(BackColor))
                g.FillRectangle(back, 0, 0, ClientSize.Width, ClientSize.Height);
            if (ChartAreas.Count == 0)
                return;
            // Only the first chart area is drawn, while the real chart draws every area.
            ChartArea area = ChartAreas[0];
            RectangleF outer = area.Position.Of(new RectangleF(0, 0, ClientSize.Width, ClientSize.Height));
            RectangleF plot = area.InnerPlotPosition.Of(outer);
            using (Brush b = new SolidBrush(area.BackColor))
                g.FillRectangle(b, plot);

            List<Series> shown = Series.Where(s => s.ChartArea == null || s.ChartArea == area.Name).ToList();
            Range(area.AxisX, shown.SelectMany(s => s.Points).Select(p => p.X), out double xMin, out double xMax);
            Range(area.AxisY, shown.SelectMany(s => s.Points).Select(p => p.Y), out double yMin, out double yMax);
            PointF Map(double x, double y) => new PointF(plot.Left + (float)((x - xMin) / (xMax - xMin) * plot.Width), plot.Bottom - (float)((y - yMin) / (yMax - yMin) * plot.Height));

            foreach (Grid grid in new[] { area.AxisX.MinorGrid, area.AxisX.MajorGrid })
                Lines(g, grid, xMin, xMax, x => Map(x, yMin), x => Map(x, yMax));
            foreach (Grid grid in new[] { area.AxisY.MinorGrid, area.AxisY.MajorGrid })
                Lines(g, grid, yMin, yMax, y => Map(xMin, y), y => Map(xMax, y));

            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near })
            using (StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            {
                // Only custom labels are drawn. Unlike the real chart, no automatic axis numbers
                // appear and LabelStyle is ignored.
                foreach (CustomLabel l in area.AxisX.CustomLabels)
                    using (Brush b = new SolidBrush(l.ForeColor))
                        g.DrawString(l.Text, Font, b, Map((l.FromPosition + l.ToPosition) / 2, yMin).X, plot.Bottom + 2 + l.RowIndex * Font.Height, center);
                foreach (CustomLabel l in area.AxisY.CustomLabels)
                    using (Brush b = new SolidBrush(l.ForeColor))
                        g.DrawString(l.Text, Font, b, plot.Left - 2 - l.RowIndex * 40, Map(xMin, (l.FromPosition + l.ToPosition) / 2).Y, right);
            }

            Region clip = g.Clip;
            g.SetClip(plot, CombineMode.Intersect);
            foreach (Series s in shown)
            {
                using (Pen pen = new Pen(s.Color, Math.Max(1, s.BorderWidth)))
                using (Brush brush = new SolidBrush(s.Color))
                {
                    PointF? last = null;
                    foreach (PointF p in s.Points)
                    {
                        if (float.IsNaN(p.Y))
                        {
                            last = null;        // a gap
                            continue;
                        }
                        PointF q = Map(p.X, p.Y);
                        if (s.ChartType == SeriesChartType.Point || s.ChartType == SeriesChartType.FastPoint)
                            g.FillRectangle(brush, q.X - 1, q.Y - 1, 3, 3);
                        else if (last.HasValue)
                            g.DrawLine(pen, last.Value, q);
                        last = q;
                    }
                }
            }
            g.Clip = clip;
        }

        // the axis' range as set, else that of the data
        static void Range(Axis axis, IEnumerable<float> values, out double min, out double max)
        {
            List<float> v = values.Where(f => !float.IsNaN(f)).ToList();
            // The exact data minimum and maximum are used, with 0 to 1 when there is no data. The
            // real chart rounds its automatic range to tidy values.
            min = !double.IsNaN(axis.Minimum) ? axis.Minimum : v.Count > 0 ? v.Min() : 0;
            max = !double.IsNaN(axis.Maximum) ? axis.Maximum : v.Count > 0 ? v.Max() : 1;
            if (max <= min)
                max = min + 1;
        }

        static void Lines(Graphics g, Grid grid, double from, double to, Func<double, PointF> start, Func<double, PointF> end)
        {
            // A NaN interval draws no grid here. In the real chart, NaN means an automatic
            // interval, so its major gridlines show by default.
            if (!grid.Enabled || double.IsNaN(grid.Interval) || grid.Interval <= 0 || (to - from) / grid.Interval > 1000)
                return;
            using (Pen pen = new Pen(grid.LineColor))
            {
                // DashDot and DashDotDot fall back to solid lines here, while the real chart draws
                // them as set.
                pen.DashStyle = grid.LineDashStyle == ChartDashStyle.Dash ? DashStyle.Dash : grid.LineDashStyle == ChartDashStyle.Dot ? DashStyle.Dot : DashStyle.Solid;
                for (double v = from; v <= to + grid.Interval / 1000; v += grid.Interval)
                    g.DrawLine(pen, start(v), end(v));
            }
        }
    }
}
