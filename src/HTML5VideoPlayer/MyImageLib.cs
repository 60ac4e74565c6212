using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace HTML5VideoPlayer
{
    /// <summary>
    /// Resizing, cropping and JPEG saving for thumbnails, posters and theme previews.
    /// </summary>
    public class MyImageLib
    {
        /// <summary>
        /// Scales the image to the size.
        /// </summary>
        public static Image ResizeImage(Image image, Size size, bool preserveAspectRatio)
        {
            Image newImage = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, size.Width, size.Height);
            }
            return newImage;
        }

        /// <summary>
        /// Scales the image to fill the size and crops what overflows, keeping the centre.
        /// </summary>
        public static Image GetCroppedImage(Image image, Size size)
        {
            float scale = Math.Max((float)size.Width / image.Width, (float)size.Height / image.Height);
            int scaledWidth = (int)Math.Ceiling(image.Width * scale);
            int scaledHeight = (int)Math.Ceiling(image.Height * scale);
            Image newImage = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, (size.Width - scaledWidth) / 2, (size.Height - scaledHeight) / 2, scaledWidth, scaledHeight);
            }
            return newImage;
        }

        /// <summary>
        /// Writes through a managed stream, since the path may hold backslashes (see README).
        /// </summary>
        public static void SaveJpeg(string path, Image image, long quality)
        {
            ImageCodecInfo jpegCodec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.MimeType == "image/jpeg");
            using (EncoderParameters parameters = new EncoderParameters(1))
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                image.Save(fs, jpegCodec, parameters);
            }
        }
    }
}
