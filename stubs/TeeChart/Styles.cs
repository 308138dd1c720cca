// Stand-in for the commercial Steema TeeChart chart control (Steema.TeeChart.Styles): the line, fast
// line and point series this program plots, with only the members it uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using Steema.TeeChart.Drawing;

namespace Steema.TeeChart.Styles
{
    public enum TreatNullsStyle
    {
        Ignore
    }

    public enum ValueListOrder
    {
        Ascending
    }

    public enum VerticalAxis
    {
        Left,
        Right
    }

    public enum PointerStyles
    {
        Rectangle,
        Circle,
        Diamond
    }

    /// <summary>The x or y values of a series.</summary>
    public class ValueList
    {
        internal readonly List<double> Values = new List<double>();

        public string DataMember { get; set; }

        public ValueListOrder Order { get; set; }

        /// <summary>Whether the values are dates (days since 30 Dec 1899, as OLE dates).</summary>
        public bool DateTime { get; set; }

        internal int Count
        {
            get { return Values.Count; }
        }

        public double this[int index]
        {
            get { return Values[index]; }
        }
    }

    /// <summary>The marks drawn at each point.</summary>
    public class SeriesPointer
    {
        public ChartBrush Brush { get; } = new ChartBrush(Color.Red);

        public ChartPen Pen { get; } = new ChartPen(Color.Black);

        public int HorizSize { get; set; } = 4;

        public int VertSize { get; set; } = 4;

        public PointerStyles Style { get; set; } = PointerStyles.Rectangle;

        public bool Dark3D { get; set; }

        /// <summary>
        /// Visible cannot be set from outside here, so a Line's marks never show; in TeeChart,
        /// Pointer.Visible is public.
        /// </summary>
        internal bool Visible { get; set; } = true;

        internal void Draw(Graphics g, PointF p)
        {
            var rect = new RectangleF(p.X - HorizSize, p.Y - VertSize, HorizSize * 2, VertSize * 2);
            using (var brush = new SolidBrush(Brush.Color))
            using (var pen = Pen.CreatePen())
            {
                switch (Style)
                {
                    case PointerStyles.Circle:
                        g.FillEllipse(brush, rect);
                        g.DrawEllipse(pen, rect);
                        break;
                    case PointerStyles.Diamond:
                        var diamond = new[] { new PointF(p.X, rect.Top), new PointF(rect.Right, p.Y), new PointF(p.X, rect.Bottom), new PointF(rect.Left, p.Y) };
                        g.FillPolygon(brush, diamond);
                        g.DrawPolygon(pen, diamond);
                        break;
                    default:
                        g.FillRectangle(brush, rect);
                        g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                        break;
                }
            }
        }
    }

    /// <summary>A series of (x, y) points drawn on the chart's bottom axis and a vertical axis.</summary>
    public abstract class Series
    {
        private bool active = true;
        private string title = string.Empty;

        internal TChart Chart { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// ColorEach is ignored: every point takes the series colours, whereas TeeChart gives each
        /// point its own colour.
        /// </summary>
        public bool ColorEach { get; set; }

        public ChartPen LinePen { get; } = new ChartPen();

        public string Title
        {
            get { return title; }
            set
            {
                title = value ?? string.Empty;
                Changed();
            }
        }

        public TreatNullsStyle TreatNulls { get; set; }

        public ValueList XValues { get; } = new ValueList();

        public ValueList YValues { get; } = new ValueList();

        public VerticalAxis VertAxis { get; set; } = VerticalAxis.Left;

        public bool Visible
        {
            get { return Active; }
            set { Active = value; }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                Changed();
            }
        }

        public bool ShowInLegend { get; set; } = true;

        public int Count
        {
            get { return XValues.Count; }
        }

        public int Add(DateTime x, double y)
        {
            XValues.DateTime = true;
            return Add(x.ToOADate(), y);
        }

        private int Add(double x, double y)
        {
            // Points are appended in call order and XValues.Order is ignored, whereas TeeChart
            // keeps an ascending list sorted.
            XValues.Values.Add(x);
            YValues.Values.Add(y);
            Changed();
            return XValues.Count - 1;
        }

        public void Clear()
        {
            XValues.Values.Clear();
            YValues.Values.Clear();
            Changed();
        }

        /// <summary>The colour that stands for this series in the legend.</summary>
        internal virtual Color LegendColor
        {
            get { return LinePen.Color; }
        }

        /// <summary>Draws the points through the given value-to-pixel mapping.</summary>
        internal abstract void Draw(Graphics g, Func<double, double, PointF> toPixel);

        protected void DrawLine(Graphics g, Func<double, double, PointF> toPixel)
        {
            if (Count < 2 || !LinePen.Visible)
            {
                return;
            }
            var points = new PointF[Count];
            for (var i = 0; i < Count; i++)
            {
                points[i] = toPixel(XValues[i], YValues[i]);
            }
            using (var pen = LinePen.CreatePen())
            {
                g.DrawLines(pen, points);
            }
        }

        private void Changed()
        {
            Chart?.Invalidate();
        }
    }

    /// <summary>A plain line through the points.</summary>
    public class FastLine : Series
    {
        internal override void Draw(Graphics g, Func<double, double, PointF> toPixel)
        {
            DrawLine(g, toPixel);
        }
    }

    /// <summary>A line through the points, with optional marks at each point.</summary>
    public class Line : Series
    {
        public Line()
        {
            Pointer.Visible = false;
        }

        public ChartBrush Brush { get; } = new ChartBrush();

        public bool ClickableLine { get; set; }

        public bool ColorEachLine { get; set; }

        public bool Dark3D { get; set; }

        public int LineHeight { get; set; }

        public SeriesPointer Pointer { get; } = new SeriesPointer();

        internal override void Draw(Graphics g, Func<double, double, PointF> toPixel)
        {
            DrawLine(g, toPixel);
            if (Pointer.Visible)
            {
                for (var i = 0; i < Count; i++)
                {
                    Pointer.Draw(g, toPixel(XValues[i], YValues[i]));
                }
            }
        }
    }

    /// <summary>A mark at each point, with no line.</summary>
    public class Points : Series
    {
        public SeriesPointer Pointer { get; } = new SeriesPointer();

        internal override Color LegendColor
        {
            get { return Pointer.Brush.Color; }
        }

        internal override void Draw(Graphics g, Func<double, double, PointF> toPixel)
        {
            for (var i = 0; i < Count; i++)
            {
                Pointer.Draw(g, toPixel(XValues[i], YValues[i]));
            }
        }
    }
}
