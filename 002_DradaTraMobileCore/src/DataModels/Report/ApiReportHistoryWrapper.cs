/*
 * Pairs a history entry with an ApiImagesWrapper over that entry's image list. The history
 * argument must not be null, because history.Images is read.
 */
namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ApiReportHistoryWrapper
    {
        public ApiReportHistory History { get; private set; }
        public ApiImagesWrapper Images { get; private set; }

        public ApiReportHistoryWrapper(ApiReportHistory history)
        {
            History = history;
            Images = new ApiImagesWrapper(history.Images);
        }
    }
}
