// Stand-in for the commercial Steema TeeChart chart control (Steema.TeeChart.Export): renders the
// chart to an image file or stream, with only the members this program uses.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Steema.TeeChart.Export
{
    /// <summary>Exports of a chart.</summary>
    public class Exports
    {
        internal Exports(TChart chart)
        {
            Image = new ImageExport(chart);
        }

        public ImageExport Image { get; }
    }

    /// <summary>The image formats a chart can be exported to.</summary>
    public class ImageExport
    {
        internal ImageExport(TChart chart)
        {
            JPEG = new JPEGFormat(chart);
            PDF = new PDFFormat(chart);
        }

        public JPEGFormat JPEG { get; }

        public PDFFormat PDF { get; }
    }

    /// <summary>
    /// A picture of the chart. Width and Height are the picture's size; zero means the chart's
    /// own size on screen.
    /// </summary>
    public class ImageExportFormat
    {
        private readonly TChart chart;

        internal ImageExportFormat(TChart chart)
        {
            this.chart = chart;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>The chart drawn on a new bitmap of the export size.</summary>
        internal Bitmap Bitmap()
        {
            var width = Width > 0 ? Width : chart.Width;
            var height = Height > 0 ? Height : chart.Height;
            return chart.Bitmap(width > 0 ? width : 635, height > 0 ? height : 426);
        }

    }

    /// <summary>A JPEG picture of the chart.</summary>
    public class JPEGFormat : ImageExportFormat
    {
        internal JPEGFormat(TChart chart) : base(chart)
        {
        }

        public void Save(Stream stream)
        {
            using (var bitmap = Bitmap())
            {
                var codec = System.Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                var parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, 95L);
                bitmap.Save(stream, codec, parameters);
            }
        }
    }

    /// <summary>A PDF export of the chart; the program only hands it on.</summary>
    public class PDFFormat : ImageExportFormat
    {
        internal PDFFormat(TChart chart) : base(chart)
        {
        }
    }
}
