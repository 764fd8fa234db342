/*
 * Turns an encoded image a quarter turn clockwise. It decodes the bytes into a bitmap, rotates the
 * bitmap 90 degrees with a matrix, and re-encodes it as PNG whatever the input format was.
 */
using System.IO;
using Android.Graphics;
using DradaTra.Mobile.Core.Infrastructure;
using Java.IO;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    internal class ImageRotator : IImageRotator
    {
        public byte[] Rotate(byte[] image)
        {
            var loadedimage = BitmapFactory.DecodeByteArray(image, 0, image.Length);
            var matrix = new Matrix();
            matrix.PostRotate(90);
            var rotatedimage = Bitmap.CreateBitmap(loadedimage, 0, 0, loadedimage.Width, loadedimage.Height, matrix, false);

            var memoryStream = new MemoryStream();
            // PNG is lossless, so the quality value 100 has no effect on the output.
            rotatedimage.Compress(Bitmap.CompressFormat.Png, 100, memoryStream);

            return memoryStream.ToArray();
        }
    }
}
