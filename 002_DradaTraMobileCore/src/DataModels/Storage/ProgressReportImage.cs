/*
 * Storage row holding one image's raw bytes; the parameterless constructor lets a row be created
 * empty.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class ProgressReportImage
    {
        public ProgressReportImage()
        {
        }

        public ProgressReportImage(byte[] image)
        {
            Image = image;
        }

        public byte[] Image { get; set; }
    }
}
