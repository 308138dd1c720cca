/*
 * Serves the program's localized texts through one lazily created ResourceManager that reads the
 * embedded Resources table, using the Culture property for every lookup. It also draws an
 * information icon in code the first time it is asked for and caches it in a static field.
 */
namespace GalteTia.RadonMonitor.GUI.Properties
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The program's texts (from Resources.resx) and its information picture.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        /// <summary>
        /// Holds the icon after its first build; every later call returns this same Bitmap, so
        /// callers should not dispose it.
        /// </summary>
        private static Bitmap information;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource's manifest name, or each
                    // GetString call throws MissingManifestResourceException.
                    resourceMan = new ResourceManager("GalteTia.RadonMonitor.GUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// While null, lookups use the current thread's UI culture; setting it switches every text
        /// property at once.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string Error
        {
            // GetString returns null when the key is absent from every culture.
            get { return ResourceManager.GetString("Error", Culture); }
        }

        internal static string SaveTestResults
        {
            get { return ResourceManager.GetString("SaveTestResults", Culture); }
        }

        internal static string RequiresInstalledPrinter
        {
            get { return ResourceManager.GetString("RequiresInstalledPrinter", Culture); }
        }

        internal static string UnSavedData
        {
            get { return ResourceManager.GetString("UnSavedData", Culture); }
        }

        internal static string RadonDeviceNotDetected
        {
            get { return ResourceManager.GetString("RadonDeviceNotDetected", Culture); }
        }

        internal static string Pcil
        {
            get { return ResourceManager.GetString("Pcil", Culture); }
        }

        internal static string Bqm3
        {
            get { return ResourceManager.GetString("Bqm3", Culture); }
        }

        internal static string Test1
        {
            get { return ResourceManager.GetString("Test1", Culture); }
        }

        internal static string Test2
        {
            get { return ResourceManager.GetString("Test2", Culture); }
        }

        /// <summary>
        /// A 32 x 32 information sign: a white "i" on a blue disc.
        /// </summary>
        internal static Bitmap information2
        {
            get
            {
                if (information == null)
                {
                    var bitmap = new Bitmap(32, 32);
                    using (var g = Graphics.FromImage(bitmap))
                    using (var font = new Font(FontFamily.GenericSerif, 18F, FontStyle.Bold, GraphicsUnit.Pixel))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        // A new Bitmap has an alpha channel, so clearing to Transparent leaves the
                        // corners outside the disc see-through.
                        g.Clear(Color.Transparent);
                        // The one-pixel inset (1 to 31) keeps the anti-aliased rim inside the
                        // 32-pixel bitmap.
                        g.FillEllipse(Brushes.RoyalBlue, 1, 1, 30, 30);
                        g.DrawString("i", font, Brushes.White, new RectangleF(0, 0, 32, 32), new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                    }
                    // The cache is set only after drawing ends, so it never holds a half-drawn
                    // image.
                    information = bitmap;
                }
                return information;
            }
        }
    }
}
