// Stand-in for the commercial Steema TeeChart chart control (Steema.TeeChart.Drawing): pens, brushes,
// fonts and bevels that hold the chart's drawing settings, with only the members this program uses.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Steema.TeeChart.Drawing
{
    /// <summary>A line pen: colour, width, dash style and visibility.</summary>
    public class ChartPen
    {
        internal ChartPen() : this(Color.Black)
        {
        }

        internal ChartPen(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public int Width { get; set; } = 1;

        public DashStyle Style { get; set; } = DashStyle.Solid;

        public bool Visible { get; set; } = true;

        internal Pen CreatePen()
        {
            return new Pen(Color, Width) { DashStyle = Style };
        }
    }

    /// <summary>A fill gradient.</summary>
    public class Gradient
    {
        public Color StartColor { get; set; }

        public Color MiddleColor { get; set; }

        public bool UseMiddle { get; set; }
    }

    /// <summary>A fill brush.</summary>
    public class ChartBrush
    {
        internal ChartBrush() : this(Color.White)
        {
        }

        internal ChartBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public Color ForegroundColor { get; set; }

        public Gradient Gradient { get; } = new Gradient();
    }

    /// <summary>A text font.</summary>
    public class ChartFont
    {
        private float size = 8.25F;

        public bool Bold { get; set; }

        public ChartBrush Brush { get; } = new ChartBrush(Color.Black);

        public int Size
        {
            get { return (int)size; }
            set { size = value; }
        }

        public float SizeFloat
        {
            get { return size; }
            set { size = value; }
        }

        internal Font CreateFont()
        {
            return new Font(FontFamily.GenericSansSerif, size, Bold ? FontStyle.Bold : FontStyle.Regular);
        }
    }

    /// <summary>A raised or lowered frame.</summary>
    public class Bevel
    {
        public Color ColorOne { get; set; }

        public Color ColorTwo { get; set; }

        public string StringColorOne { get; set; }

        public string StringColorTwo { get; set; }
    }

    /// <summary>A drop shadow.</summary>
    public class Shadow
    {
        public ChartBrush Brush { get; } = new ChartBrush();
    }

    /// <summary>A frame drawn around an image.</summary>
    public class ImageBevel
    {
        public ChartBrush Brush { get; } = new ChartBrush();
    }
}
