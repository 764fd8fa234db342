/*
 * Takes image bytes and returns rotated image bytes.
 */
namespace DradaTra.Mobile.Core.Infrastructure
{
    public interface IImageRotator
    {
        byte[] Rotate(byte[] image);
    }
}
