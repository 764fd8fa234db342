/*
 * Generic holder for a list of images. ApiImagesWrapper holds API image entries, and
 * LocalImagesWrapper holds raw image bytes.
 */
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public abstract class ImagesWrapper<T>
    {
        public List<T> Images { get; set; }

        public ImagesWrapper(List<T> images)
        {
            // Stores the given list reference as is. Null is accepted.
            Images = images;
        }
    }

    public class ApiImagesWrapper : ImagesWrapper<ApiImage>
    {
        public ApiImagesWrapper(List<ApiImage> images)
            : base(images)
        {
        }
    }

    public class LocalImagesWrapper : ImagesWrapper<byte[]>
    {
        public LocalImagesWrapper(List<byte[]> images)
            : base(images)
        {
        }
    }
}
