namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using ZXing;
    using ZXing.Common;
    using ZXing.Datamatrix;
    using ZXing.Datamatrix.Encoder;
    using ZXing.OneD;

    /// <summary>
    /// Draws the barcodes printed on labels and reports: Code 128 for linear barcodes and Data
    /// Matrix (ECC 200) for 2D ones. ZXing.Net encodes the modules; this class draws them.
    /// </summary>
    [Export(typeof(IBarcodeService))]
    public sealed class BarcodeService : IBarcodeService
    {
        /// <summary>
        /// In a GS1 print code this placeholder stands for the FNC1 group separator.
        /// </summary>
        public const string GroupSeparatorPlaceholder = "<GS>";

        /// <summary>
        /// The ASCII group separator, which ZXing.Net encodes as FNC1 in a GS1 Data Matrix.
        /// </summary>
        private const string GroupSeparator = "\u001D";

        private const int QuietZoneModules = 10;
        private const int DataMatrixModulePixels = 4;

        #region Code 128

        /// <summary>
        /// A Code 128 barcode of the data, barWeight pixels per module and barHeight pixels high.
        /// </summary>
        public Image MakeBarcodeImage(string inputData, double barWeight, int barHeight, bool addQuietZone)
        {
            var options = new EncodingOptions { Margin = 0 };
            BitMatrix modules = new Code128Writer().encode(inputData ?? string.Empty, BarcodeFormat.CODE_128, 0, 0, options.Hints);

            return DrawModules(modules, barWeight > 0 ? barWeight : 1, Math.Max(1, barHeight), addQuietZone ? QuietZoneModules : 0, 0);
        }

        #endregion

        #region Data Matrix

        /// <summary>
        /// A square ECC 200 Data Matrix of the data. For GS1 print codes replacePrintFormatPlaceholders
        /// turns each "&lt;GS&gt;" into a group separator and addFunc1toStart encodes the symbol as
        /// GS1: FNC1 first and FNC1 for each group separator.
        /// </summary>
        public Image Make2DBarcodeImage(string inputData, bool replacePrintFormatPlaceholders = false, bool addFunc1toStart = false)
        {
            string data = inputData ?? string.Empty;
            if (replacePrintFormatPlaceholders)
            {
                data = data.Replace(GroupSeparatorPlaceholder, GroupSeparator);
            }

            // ZXing.Net only honours GS1 in its compact (minimal) encoder.
            var options = new DatamatrixEncodingOptions
            {
                Margin = 0,
                SymbolShape = SymbolShapeHint.FORCE_SQUARE,
                GS1Format = addFunc1toStart,
                CompactEncoding = addFunc1toStart
            };
            BitMatrix modules = new DataMatrixWriter().encode(data, BarcodeFormat.DATA_MATRIX, 0, 0, options.Hints);

            return DrawModules(modules, DataMatrixModulePixels, DataMatrixModulePixels, 1, 1);
        }

        #endregion

        /// <summary>
        /// Draws the dark modules black on white, each moduleWidth by moduleHeight pixels, inside
        /// a quiet zone of the given number of modules.
        /// </summary>
        private static Image DrawModules(BitMatrix modules, double moduleWidth, int moduleHeight, int quietX, int quietY)
        {
            int width = Math.Max(1, (int)Math.Ceiling((modules.Width + 2 * quietX) * moduleWidth));
            int height = (modules.Height + 2 * quietY) * moduleHeight;

            var bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                for (int y = 0; y < modules.Height; y++)
                {
                    for (int x = 0; x < modules.Width; x++)
                    {
                        if (modules[x, y])
                        {
                            graphics.FillRectangle(
                                Brushes.Black,
                                (float)((x + quietX) * moduleWidth),
                                (y + quietY) * moduleHeight,
                                (float)moduleWidth,
                                moduleHeight);
                        }
                    }
                }
            }

            return bitmap;
        }
    }
}
