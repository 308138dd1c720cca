// Stand-in for the commercial Steema TeeChart chart control (Steema.TeeChart): a Windows Forms control
// that draws its series on a bottom axis and left/right axes, with header and legend, and renders
// itself to a bitmap. Only the members this program uses are here.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Export;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart
{
    public enum LegendAlignments
    {
        Bottom
    }

    public enum ZoomDirections
    {
        Vertical
    }

    /// <summary>Three-dimensional look and palette.</summary>
    public class Aspect
    {
        public int ColorPaletteIndex { get; set; }

        /// <summary>
        /// Nothing here reads View3D, so the chart is always drawn flat; TeeChart draws it in 3D
        /// while View3D is true.
        /// </summary>
        public bool View3D { get; set; }
    }

    /// <summary>A text block: header, footer, axis or legend title.</summary>
    public class Title
    {
        private string[] lines = new string[0];

        public Bevel Bevel { get; } = new Bevel();

        public ChartFont Font { get; } = new ChartFont();

        public string[] Lines
        {
            get { return lines; }
            set { lines = value ?? new string[0]; }
        }

        public string Text
        {
            get { return string.Join(Environment.NewLine, lines); }
            set { lines = string.IsNullOrEmpty(value) ? new string[0] : value.Split('\n'); }
        }

        /// <summary>Axis titles are set through Caption.</summary>
        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    /// <summary>The labels along an axis.</summary>
    public class AxisLabels
    {
        public Bevel Bevel { get; } = new Bevel();

        public bool Visible { get; set; } = true;

        /// <summary>
        /// DateTimeFormat is ignored: date labels always show the short date over the short time,
        /// whereas TeeChart formats them with this string.
        /// </summary>
        public string DateTimeFormat { get; set; }
    }

    /// <summary>The grid lines of an axis.</summary>
    public class Grid
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>An axis: its range is either worked out from the series (Automatic) or set.</summary>
    public class Axis
    {
        private bool automatic = true;

        public AxisLabels Labels { get; } = new AxisLabels();

        public Title Title { get; } = new Title();

        public Grid Grid { get; } = new Grid();

        public bool Visible { get; set; } = true;

        public double Increment { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public bool Automatic
        {
            get { return automatic; }
            set
            {
                automatic = value;
                AutomaticMaximum = value;
                AutomaticMinimum = value;
            }
        }

        public bool AutomaticMaximum { get; set; } = true;

        internal bool AutomaticMinimum { get; set; } = true;

        public void SetMinMax(DateTime minimum, DateTime maximum)
        {
            SetMinMax(minimum.ToOADate(), maximum.ToOADate());
        }

        private void SetMinMax(double minimum, double maximum)
        {
            Automatic = false;
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>The range to draw: set ends are kept, automatic ends follow the values.</summary>
        internal void Range(double[] values, out double min, out double max)
        {
            min = Minimum;
            max = Maximum;
            if (values.Length > 0)
            {
                if (AutomaticMinimum)
                {
                    min = values.Min();
                }
                if (AutomaticMaximum)
                {
                    max = values.Max();
                }
            }
            if (max <= min)
            {
                max = min + 1;
            }
        }
    }

    /// <summary>The chart's axes.</summary>
    public class Axes
    {
        public Axis Left { get; } = new Axis();

        public Axis Right { get; } = new Axis();

        public Axis Top { get; } = new Axis();

        public Axis Bottom { get; } = new Axis();

        public Axis Depth { get; } = new Axis();

        public Axis DepthTop { get; } = new Axis();
    }

    /// <summary>The legend listing the series.</summary>
    public class Legend
    {
        /// <summary>
        /// Alignment is ignored: the legend always sits along the bottom, whereas TeeChart places
        /// it on the side that Alignment names.
        /// </summary>
        public LegendAlignments Alignment { get; set; }

        public Bevel Bevel { get; } = new Bevel();

        /// <summary>
        /// The check boxes are only drawn; clicking one does nothing here, while in TeeChart it
        /// turns that series on or off.
        /// </summary>
        public bool CheckBoxes { get; set; }

        public Title Title { get; } = new Title();
    }

    /// <summary>The chart's background panel and frame.</summary>
    public class ChartPanel
    {
        public Bevel Bevel { get; } = new Bevel();

        public ChartPen Pen { get; } = new ChartPen(Color.Gray) { Visible = false };

        public Shadow Shadow { get; } = new Shadow();
    }

    /// <summary>Mouse zoom settings.</summary>
    public class Zoom
    {
        public ChartBrush Brush { get; } = new ChartBrush();

        /// <summary>
        /// No mouse handling reads these settings, so this control never zooms; TeeChart zooms on a
        /// mouse drag while Allow is true.
        /// </summary>
        public bool Allow { get; set; } = true;

        public bool Animated { get; set; }

        public ZoomDirections Direction { get; set; }
    }

    /// <summary>One wall of the plot area.</summary>
    public class Wall
    {
        public Bevel Bevel { get; } = new Bevel();

        public int BorderRound { get; set; }

        public ChartBrush Brush { get; } = new ChartBrush();

        public ImageBevel ImageBevel { get; } = new ImageBevel();

        public Shadow Shadow { get; } = new Shadow();
    }

    /// <summary>The walls of the plot area.</summary>
    public class Walls
    {
        public Wall Back { get; } = new Wall();

        public Wall Bottom { get; } = new Wall();

        public Wall Left { get; } = new Wall();

        public Wall Right { get; } = new Wall();
    }

    /// <summary>The series of a chart.</summary>
    public class SeriesCollection : Collection<Series>
    {
        private readonly TChart chart;

        internal SeriesCollection(TChart chart)
        {
            this.chart = chart;
        }

        /// <summary>True when every series is active; setting it turns all on or all off.</summary>
        public bool AllActive
        {
            get { return this.All(s => s.Active); }
            set
            {
                foreach (var series in this)
                {
                    series.Active = value;
                }
            }
        }

        protected override void InsertItem(int index, Series item)
        {
            // Adding a series leaves its colours as they are, so series nobody colours all draw
            // black, and ColorPaletteIndex is never read; TeeChart gives each new series the next
            // palette colour.
            base.InsertItem(index, item);
            item.Chart = chart;
            chart.Invalidate();
        }
    }

    /// <summary>The chart model behind the control.</summary>
    public class Chart
    {
        internal Chart(SeriesCollection series)
        {
            Series = series;
        }

        public SeriesCollection Series { get; }
    }

    /// <summary>The chart control.</summary>
    public class TChart : Control
    {
        private const int LegendBox = 10;

        public TChart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            Series = new SeriesCollection(this);
            Chart = new Chart(Series);
            Export = new Exports(this);
        }

        public Aspect Aspect { get; } = new Aspect();

        public Axes Axes { get; } = new Axes();

        public Title Header { get; } = new Title();

        public Title SubHeader { get; } = new Title();

        public Title Footer { get; } = new Title();

        public Title SubFooter { get; } = new Title();

        public Legend Legend { get; } = new Legend();

        public ChartPanel Panel { get; } = new ChartPanel();

        public Zoom Zoom { get; } = new Zoom();

        public Walls Walls { get; } = new Walls();

        public SeriesCollection Series { get; }

        public Chart Chart { get; }

        public Exports Export { get; }

        /// <summary>The chart drawn on a new bitmap of the given size.</summary>
        internal Bitmap Bitmap(int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
            {
                Draw(g, new Rectangle(0, 0, width, height));
            }
            return bitmap;
        }

        /// <summary>Draws the whole chart into the rectangle.</summary>
        internal void Draw(Graphics g, Rectangle bounds)
        {
            using (var back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, bounds);
            }
            if (Panel.Pen.Visible)
            {
                using (var pen = Panel.Pen.CreatePen())
                {
                    var inset = Panel.Pen.Width / 2;
                    g.DrawRectangle(pen, bounds.X + inset, bounds.Y + inset, bounds.Width - Panel.Pen.Width, bounds.Height - Panel.Pen.Width);
                }
            }
            var area = Rectangle.Inflate(bounds, -(Panel.Pen.Visible ? Panel.Pen.Width : 0) - 6, -(Panel.Pen.Visible ? Panel.Pen.Width : 0) - 6);
            if (area.Width < 40 || area.Height < 40)
            {
                return;
            }

            using (var textFont = new Font(FontFamily.GenericSansSerif, 8.25F))
            using (var textBrush = new SolidBrush(Color.Black))
            {
                // header at the top
                var header = Header.Text;
                if (header.Length > 0)
                {
                    using (var font = Header.Font.CreateFont())
                    using (var brush = new SolidBrush(Header.Font.Brush.Color))
                    {
                        var size = g.MeasureString(header, font, area.Width);
                        g.DrawString(header, font, brush, new RectangleF(area.X, area.Y, area.Width, size.Height), new StringFormat { Alignment = StringAlignment.Center });
                        area = Rectangle.FromLTRB(area.Left, area.Top + (int)size.Height + 4, area.Right, area.Bottom);
                    }
                }

                var shown = Series.Where(s => s.Active).ToArray();
                var lineHeight = (int)textFont.GetHeight(g) + 2;

                // legend along the bottom
                var legend = Series.Where(s => s.ShowInLegend).ToArray();
                if (legend.Length > 0)
                {
                    var widths = legend.Select(s => (int)g.MeasureString(s.Title, textFont).Width + LegendBox * 2 + 14).ToArray();
                    var total = widths.Sum();
                    var x = area.X + Math.Max(0, (area.Width - total) / 2);
                    var y = area.Bottom - lineHeight;
                    for (var i = 0; i < legend.Length; i++)
                    {
                        var box = new Rectangle(x, y + (lineHeight - LegendBox) / 2, LegendBox, LegendBox);
                        if (Legend.CheckBoxes)
                        {
                            g.DrawRectangle(Pens.Black, box);
                            if (legend[i].Active)
                            {
                                g.DrawLine(Pens.Black, box.Left + 2, box.Top + 5, box.Left + 4, box.Bottom - 2);
                                g.DrawLine(Pens.Black, box.Left + 4, box.Bottom - 2, box.Right - 2, box.Top + 2);
                            }
                            box.Offset(LegendBox + 4, 0);
                        }
                        using (var brush = new SolidBrush(legend[i].LegendColor))
                        {
                            g.FillRectangle(brush, box.X, box.Y + 3, LegendBox, 4);
                        }
                        g.DrawString(legend[i].Title, textFont, textBrush, box.Right + 3, y);
                        x += widths[i];
                    }
                    area = Rectangle.FromLTRB(area.Left, area.Top, area.Right, y - 4);
                }

                // axis ranges
                var left = shown.Where(s => s.VertAxis != VerticalAxis.Right).ToArray();
                var right = shown.Where(s => s.VertAxis == VerticalAxis.Right).ToArray();
                double xMin, xMax, lMin, lMax, rMin, rMax;
                Axes.Bottom.Range(shown.SelectMany(s => s.XValues.Values).ToArray(), out xMin, out xMax);
                Axes.Left.Range(left.SelectMany(s => s.YValues.Values).ToArray(), out lMin, out lMax);
                Axes.Right.Range(right.SelectMany(s => s.YValues.Values).ToArray(), out rMin, out rMax);
                var dates = shown.Any(s => s.XValues.DateTime);
                var showRight = Axes.Right.Visible && right.Length > 0;

                // room for the titles and labels around the plot
                var plot = Rectangle.FromLTRB(
                    area.Left + (Axes.Left.Title.Text.Length > 0 ? lineHeight + 4 : 0) + 48,
                    area.Top + 6,
                    area.Right - (showRight ? (Axes.Right.Title.Text.Length > 0 ? lineHeight + 4 : 0) + 48 : 10),
                    area.Bottom - lineHeight * (dates ? 2 : 1) - 8 - (Axes.Bottom.Title.Text.Length > 0 ? lineHeight : 0));
                if (plot.Width < 20 || plot.Height < 20)
                {
                    return;
                }
                g.FillRectangle(Brushes.White, plot);

                Func<double, float> toX = v => (float)(plot.Left + (v - xMin) / (xMax - xMin) * plot.Width);
                var centered = new StringFormat { Alignment = StringAlignment.Center };

                // left axis, its grid and labels
                DrawVerticalAxis(g, Axes.Left, plot, lMin, lMax, plot.Left, -1, textFont, textBrush, true);
                if (showRight)
                {
                    DrawVerticalAxis(g, Axes.Right, plot, rMin, rMax, plot.Right, 1, textFont, textBrush, Axes.Right.Grid.Visible);
                }

                // bottom axis: labels spaced so that they do not overlap
                if (Axes.Bottom.Visible && shown.Any(s => s.Count > 0))
                {
                    var sample = dates ? DateTime.FromOADate(xMin).ToString("g", CultureInfo.CurrentCulture) : "0000.00";
                    var labelWidth = g.MeasureString(sample, textFont).Width + 10;
                    var step = Axes.Bottom.Increment > 0 ? Axes.Bottom.Increment : NiceStep(xMax - xMin, plot.Width / labelWidth);
                    var maxLabels = Math.Max(1, (int)(plot.Width / labelWidth));
                    while ((xMax - xMin) / step > maxLabels)
                    {
                        step *= 2;
                    }
                    for (var v = xMin; v <= xMax + step / 1000; v += step)
                    {
                        var x = toX(v);
                        if (Axes.Bottom.Grid.Visible)
                        {
                            using (var grid = new Pen(Color.LightGray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                            {
                                g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                            }
                        }
                        g.DrawLine(Pens.Black, x, plot.Bottom, x, plot.Bottom + 4);
                        if (Axes.Bottom.Labels.Visible)
                        {
                            string label;
                            if (dates)
                            {
                                var d = DateTime.FromOADate(v);
                                label = d.ToShortDateString() + "\n" + d.ToShortTimeString();
                            }
                            else
                            {
                                label = v.ToString("0.##", CultureInfo.CurrentCulture);
                            }
                            g.DrawString(label, textFont, textBrush, x, plot.Bottom + 5, centered);
                        }
                    }
                }
                if (Axes.Bottom.Title.Text.Length > 0)
                {
                    g.DrawString(Axes.Bottom.Title.Text, textFont, textBrush, plot.Left + plot.Width / 2f, area.Bottom - lineHeight, centered);
                }

                // the series, clipped to the plot
                var clip = g.Clip;
                g.SetClip(plot);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                foreach (var series in shown)
                {
                    var yMin = series.VertAxis == VerticalAxis.Right ? rMin : lMin;
                    var yMax = series.VertAxis == VerticalAxis.Right ? rMax : lMax;
                    series.Draw(g, (x, y) => new PointF(toX(x), (float)(plot.Bottom - (y - yMin) / (yMax - yMin) * plot.Height)));
                }
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                g.Clip = clip;
                g.DrawRectangle(Pens.Black, plot);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, ClientRectangle);
        }

        private static void DrawVerticalAxis(Graphics g, Axis axis, Rectangle plot, double min, double max, int x, int side, Font font, Brush brush, bool grid)
        {
            // The step here never uses Axis.Increment, and the left axis is drawn even when it is
            // not Visible; TeeChart honours both.
            var step = NiceStep(max - min, Math.Max(2, plot.Height / 40));
            var format = new StringFormat { Alignment = side < 0 ? StringAlignment.Far : StringAlignment.Near, LineAlignment = StringAlignment.Center };
            for (var v = Math.Ceiling(min / step) * step; v <= max + step / 1000; v += step)
            {
                var y = (float)(plot.Bottom - (v - min) / (max - min) * plot.Height);
                if (grid && axis.Grid.Visible)
                {
                    using (var pen = new Pen(Color.LightGray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                    {
                        g.DrawLine(pen, plot.Left, y, plot.Right, y);
                    }
                }
                g.DrawLine(Pens.Black, x, y, x + 4 * side, y);
                if (axis.Labels.Visible)
                {
                    g.DrawString(v.ToString("0.##", CultureInfo.CurrentCulture), font, brush, x + 6 * side, y, format);
                }
            }
            var title = axis.Title.Text;
            if (title.Length > 0)
            {
                var state = g.Save();
                var titleX = side < 0 ? plot.Left - 48 - font.GetHeight(g) : plot.Right + 48;
                g.TranslateTransform(titleX, plot.Top + plot.Height / 2f);
                g.RotateTransform(side < 0 ? -90 : 90);
                g.DrawString(title, font, brush, 0, 0, new StringFormat { Alignment = StringAlignment.Center });
                g.Restore(state);
            }
        }

        /// <summary>A round step (1, 2 or 5 times a power of ten) giving about the wanted count.</summary>
        private static double NiceStep(double span, double count)
        {
            if (span <= 0 || count <= 0)
            {
                return 1;
            }
            var raw = span / count;
            var power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            var scaled = raw / power;
            return (scaled <= 1 ? 1 : scaled <= 2 ? 2 : scaled <= 5 ? 5 : 10) * power;
        }
    }
}
