/*
 * Writes a two-page PDF with PDFControl and then inspects the raw file. It checks the PDF header
 * and the two page objects, each with an image XObject, and decodes the first JPEG stream with
 * Bitmap to test its pixels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using wPDF;
using Xunit;

namespace RadonMonitor.Tests
{
    public class PdfWrapperTests
    {
        [Fact]
        public void PdfControlWritesOnePageImagePerPageDrawnOnTheCanvas()
        {
            string file = Path.Combine(Path.GetTempPath(), "wpdf-" + Guid.NewGuid().ToString("N") + ".pdf");
            using (PDFControl pdf = new PDFControl())
            {
                pdf.SetLicense("YOUR_LICENSE_NAME", "YOUR_LICENSE_KEY", 0);
                Assert.True(pdf.BeginDoc(file));
                for (int page = 1; page <= 2; page++)
                {
                    pdf.StartPage();
                    pdf.Canvas.DrawString("Test " + page, new Font("Arial", 11, FontStyle.Bold), Brushes.Black, 50, 50);
                    pdf.Canvas.FillRectangle(Brushes.Black, 100, 100, 50, 50);
                    if (page == 1)
                        pdf.EndPage();
                }
                // EndDoc closes the page left open, with its drawing.
                pdf.EndDoc();
            }

            byte[] bytes = File.ReadAllBytes(file);
            File.Delete(file);
            // A single-byte code page turns each byte into exactly one character, so match
            // positions in the text are also byte offsets into the file.
            string text = Encoding.GetEncoding(28591).GetString(bytes);
            Assert.StartsWith("%PDF-", text);
            MatchCollection pages = Regex.Matches(text, @"/Type /Page /[^\n]*/XObject << /Im\d+ ");
            Assert.Equal(2, pages.Count);
            Match image = Regex.Match(text, @"/Width (\d+) /Height (\d+) [^\n]*/DCTDecode /Length (\d+) >>\nstream\n");
            // The JPEG data starts right after the matched "stream" line and runs for the captured
            // /Length, so the Bitmap reads exactly the first image's bytes.
            using (Bitmap bitmap = new Bitmap(new MemoryStream(bytes, image.Index + image.Length, int.Parse(image.Groups[3].Value))))
            {
                // The square at 100..150 canvas units (96 to the inch) lands at 75..112.5 pt of the
                // 595 pt wide page; the page corner is white.
                float scale = bitmap.Width / 595f;
                // At 94 pt the sample lies inside the square, and at 120 pt it lies beyond it.
                // Both coordinates are converted to pixels with the same factor on each axis.
                Assert.True(bitmap.GetPixel((int)(94 * scale), (int)(94 * scale)).GetBrightness() < 0.2f);
                Assert.True(bitmap.GetPixel((int)(120 * scale), (int)(120 * scale)).GetBrightness() > 0.9f);
                Assert.True(bitmap.GetPixel(2, 2).GetBrightness() > 0.9f);
            }
        }
    }
}
