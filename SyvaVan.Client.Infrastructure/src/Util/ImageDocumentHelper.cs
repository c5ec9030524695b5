namespace SyvaVan.Client.Infrastructure.Util
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Turns stored image bytes into images for display and makes smaller copies of them.
    /// </summary>
    public static class ImageDocumentHelper
    {
        /// <summary>
        /// A frozen image of the bytes, loaded at once so the bytes are not held; null for no bytes.
        /// </summary>
        public static BitmapImage GetBitmapImage(byte[] imageBytes)
        {
            if (imageBytes == null || imageBytes.Length == 0)
            {
                return null;
            }

            var image = new BitmapImage();
            using (var stream = new MemoryStream(imageBytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }

            image.Freeze();
            return image;
        }

        /// <summary>
        /// The image scaled to the percentage of its width and height (1 to 100), in its own
        /// format (JPEG when that cannot be kept).
        /// </summary>
        public static byte[] ResizeImage(byte[] imageBytes, int percentage)
        {
            if (imageBytes == null || imageBytes.Length == 0)
            {
                return imageBytes;
            }

            percentage = Math.Max(1, Math.Min(100, percentage));

            using (var input = new MemoryStream(imageBytes))
            using (Image original = Image.FromStream(input))
            {
                int width = Math.Max(1, original.Width * percentage / 100);
                int height = Math.Max(1, original.Height * percentage / 100);

                using (var resized = new Bitmap(width, height))
                {
                    using (Graphics graphics = Graphics.FromImage(resized))
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.DrawImage(original, 0, 0, width, height);
                    }

                    ImageFormat format = original.RawFormat;
                    if (!format.Equals(ImageFormat.Png) && !format.Equals(ImageFormat.Gif)
                        && !format.Equals(ImageFormat.Bmp) && !format.Equals(ImageFormat.Jpeg))
                    {
                        format = ImageFormat.Jpeg;
                    }

                    using (var output = new MemoryStream())
                    {
                        resized.Save(output, format);
                        return output.ToArray();
                    }
                }
            }
        }
    }
}
