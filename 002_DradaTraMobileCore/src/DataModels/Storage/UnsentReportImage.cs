/*
 * One stored image of a saved report. It is tied to the report row by SqlLiteId, and Index gives
 * its place among that report's images.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class UnsentReportImage
    {
        public UnsentReportImage()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order, with the image bytes before the
        /// index.
        /// </summary>
        public UnsentReportImage(int sqlLiteId, byte[] image, int index)
        {
            SqlLiteId = sqlLiteId;
            Index = index;
            Image = image;
        }

        public int SqlLiteId { get; set; }
        public int Index { get; set; }
        public byte[] Image { get; set; }
    }
}
