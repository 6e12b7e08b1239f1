/*
 * Checks image formats and converts TIFF files to JPEG or PNG through System.Drawing. Each check
 * loads the file with Image.FromFile, inspects its format or property IDs, and disposes it. A file
 * that GDI+ cannot decode raises OutOfMemoryException, which the checks turn into false (or 1.0
 * for the width). FileUtility uses IsImageFile; XpsUtility uses IsTiffFile, HasAlpha and the two
 * converters.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

namespace PackagerInternal
{
    public class ImageUtility
    {
        /// <summary>
        /// GDI+ opens and saves files by the path as given, so the backslashes that the packagers
        /// join folders with are turned into this system's separator first.
        /// </summary>
        private static string NativePath(string path)
        {
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// True only for BMP, GIF, PNG and JPEG; other formats GDI+ can read, such as TIFF, give
        /// false. Errors other than OutOfMemoryException, for example a missing file, reach the
        /// caller.
        /// </summary>
        public static bool IsImageFile(string filePath)
        {
            try
            {
                Image image = Image.FromFile(NativePath(filePath));

                if (image.RawFormat.Equals(ImageFormat.Bmp) ||
                    image.RawFormat.Equals(ImageFormat.Gif) ||
                    image.RawFormat.Equals(ImageFormat.Png) ||
                    image.RawFormat.Equals(ImageFormat.Jpeg))
                {
                    image.Dispose();
                    return true;
                }

                image.Dispose();
                return false;
            }
            catch (OutOfMemoryException)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same load-and-check pattern as IsImageFile, but matches only the TIFF format.
        /// </summary>
        public static bool IsTiffFile(string imageFilePath)
        {
            try
            {
                Image image = Image.FromFile(NativePath(imageFilePath));
                if (image.RawFormat.Equals(ImageFormat.Tiff))
                {
                    image.Dispose();
                    return true;
                }
                else
                {
                    image.Dispose();
                    return false;
                }
            }
            catch (OutOfMemoryException)
            {
                return false;
            }
        }

        /// <summary>
        /// Tests only whether property ID 0x152 is present among the image's properties; the
        /// property's value is not read.
        /// </summary>
        public static bool HasAlpha(string imageFilePath)
        {
            try
            {
                Image image = Image.FromFile(NativePath(imageFilePath));
                int[] propertyIDs = image.PropertyIdList;

                foreach (int propID in propertyIDs)
                {
                    if (propID == 0x152)
                    {
                        image.Dispose();
                        return true;
                    }
                }

                image.Dispose();
                return false;
            }
            catch (OutOfMemoryException)
            {
                return false;
            }
        }

        /// <summary>
        /// compressionLevel is passed as the JPEG encoder's Quality value. The image is loaded with
        /// embedded colour management. Any failure while loading, finding the encoder or saving
        /// returns false instead of throwing.
        /// </summary>
        public static bool ConvertTiffToJpeg(string tiffFilePath, string newJpegFilePath, long compressionLevel)
        {
            try
            {
                using (Image image = Image.FromFile(NativePath(tiffFilePath), true))
                {
                    ImageCodecInfo codec = GetEncoderInfo("image/jpeg");
                    System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;
                    EncoderParameter parameter;
                    EncoderParameters encoderParameters = new EncoderParameters(1);
                    parameter = new EncoderParameter(encoder, compressionLevel);
                    encoderParameters.Param[0] = parameter;
                    image.Save(NativePath(newJpegFilePath), codec, encoderParameters);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works like ConvertTiffToJpeg, but uses the built-in PNG format with no encoder
        /// parameters. Any failure returns false.
        /// </summary>
        public static bool ConvertTiffToPng(string tiffFilePath, string newPngFilePath)
        {
            try
            {
                using (Image image = Image.FromFile(NativePath(tiffFilePath), true))
                {
                    image.Save(NativePath(newPngFilePath), ImageFormat.Png);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type equals mimeType exactly, or null
        /// when none does.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType) 
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Returns the image width in inches: pixel width divided by horizontal resolution in dots
        /// per inch. For example, 2400 px at 300 dpi gives 8.0. The console lines are diagnostics
        /// only and do not affect the result.
        /// </summary>
        public static double GetImageWidth(string imageFilePath)
        {
            try
            {
                Image i = Image.FromFile(NativePath(imageFilePath));

                Console.WriteLine("Height: " + i.Height + ", width: " + i.Width);

                GraphicsUnit units = GraphicsUnit.Pixel;
                RectangleF bounds = i.GetBounds(ref units);

                Console.WriteLine("Inch Height: " + bounds.Height + ", inch width: " + bounds.Width);

                double f = 1.0;
                // Width is an int and HorizontalResolution is a float, so this is floating-point
                // division, not integer division.
                f = i.Width / i.HorizontalResolution;

                i.Dispose();
                return f;
            }
            catch (OutOfMemoryException)
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Saves img as JPEG with the given Quality value. If no JPEG encoder is installed, it
        /// returns without saving and without reporting anything.
        /// </summary>
        public static void saveJpeg(string path, Bitmap img, long quality)
        {
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            // Get image codec
            ImageCodecInfo jpegCodec = getEncoderInfo("image/jpeg");

            if (jpegCodec == null)
                return;

            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;

            img.Save(NativePath(path), jpegCodec, encoderParams);
        }

        /// <summary>
        /// Public counterpart of GetEncoderInfo, with the same exact-match rule and a null result
        /// when nothing matches.
        /// </summary>
        public static ImageCodecInfo getEncoderInfo(string mimeType)
        {
            // Get image codecs for all image formats
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();

            // Find the correct image codec
            for (int i = 0; i < codecs.Length; i++)
                if (codecs[i].MimeType == mimeType)
                    return codecs[i];
            return null;
        }
    }
}
