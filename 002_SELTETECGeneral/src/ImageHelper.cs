using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SELTETEC.General
{
    /// <summary>
    /// Ayudante de imágenes.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Miniatura de la imagen dentro de ancho x alto (conserva la proporción), guardada en el
        /// destino con el formato del origen; devuelve la miniatura.
        /// </summary>
        public static Image GenerateTumbnail(string pSourceFileName, string pDestinationFileName, int pWidth, int pHeight)
        {
            using (Image source = Image.FromFile(pSourceFileName))
            {
                double scale = Math.Min((double)pWidth / source.Width, (double)pHeight / source.Height);
                Bitmap tumbnail = new Bitmap(Math.Max(1, (int)Math.Round(source.Width * scale)), Math.Max(1, (int)Math.Round(source.Height * scale)));
                using (Graphics graphics = Graphics.FromImage(tumbnail))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(source, 0, 0, tumbnail.Width, tumbnail.Height);
                }
                FileHelper.EnsureFolder(pDestinationFileName);
                tumbnail.Save(pDestinationFileName, source.RawFormat);
                return tumbnail;
            }
        }
    }
}
