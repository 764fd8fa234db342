/*
 * Shows one locally saved, unsent report and lets the user view its media, resume editing it or
 * delete it. Init finds the report by its unsent id in the global saved list. Address, HasImage
 * and the commands read Report without a null check, so they rely on that lookup finding a match.
 * EditCommand copies the report into the shared progress report and routes to the photo step for
 * updates or the location step otherwise. DeleteCommand removes the report from the global list
 * and navigates back.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class SavedReportInfoViewModel : BaseViewModel
    {
        private readonly IGlobal _global;
        private readonly IMvxMessenger _messenger;
        private readonly ISavedReportsService _savedReportsService;
        private readonly ISubmitReportService _submitReportService;

        public void Init( Guid unsentReportId )
        {
            // An id with no match leaves Report null.
            Report = _global.SavedReportsUnsent.FirstOrDefault( r => r.UnsentReportId == unsentReportId );
        }

        public SavedReportInfoViewModel( IGlobal global, IMvxMessenger messenger, ISavedReportsService savedReportsService, ISubmitReportService submitReportService )
        {
            _global = global;
            _messenger = messenger;
            _savedReportsService = savedReportsService;
            _submitReportService = submitReportService;

            // Exposes EditCommand and DeleteCommand through the suffix-based command collection.
            this.Commands = new MvxCommandCollectionBuilder().BuildCollectionFor( this );
        }

        public IMvxCommandCollection Commands { get; set; }

        private UnsentReport _report;
        public UnsentReport Report
        {
            get { return _report; }
            set
            {
                _report = value;
                RaisePropertyChanged( () => Report );
            }
        }

        public string Address
        {
            get
            {
                // A null or empty resolved address is shown as the literal text Unknown.
                if ( string.IsNullOrEmpty( _report.ResolvedAddress ) )
                {
                    return "Unknown";
                }

                return _report.ResolvedAddress;
            }
        }

        public bool HasImage
        {
            get
            {
                // True when the report has a video, at least one image, or both.
                return Report.Video != null ||
                       Report.Images.Any();
            }
        }

        private byte[] _currentImage;
        public bool HasCurrentImage
        {
            get
            {
                return CurrentImage != null;
            }
        }
        public byte[] CurrentImage
        {
            get
            {
                return _currentImage;
            }
            set
            {
                _currentImage = value;
                RaisePropertyChanged( () => CurrentImage );
                RaisePropertyChanged( () => HasCurrentImage );
            }
        }

        private bool _showVideo;
        public bool ShowVideo
        {
            get { return _showVideo; }
            set
            {
                _showVideo = value;
                RaisePropertyChanged( () => ShowVideo );
            }
        }

        public MvxCommand<int> ShowImageCommand
        {
            get
            {
                return new MvxCommand<int>( index =>
                {
                    // If the report has a video, index 0 is the video and the images start at index 1.
                    // If however there was no video, the images will start at index 0 as normal.
                    if ( Report.Video != null )
                    {
                        // Index 0 (i.e. The mini "Video" button in the top of the view) is video.
                        if ( index == 0 )
                        {
                            ShowVideo = true;
                        }
                        else
                        {
                            // Index - 1 is the 0 based index of the images.
                            // Check there actually is an image for this index.
                            if ( Report.Images.Count >= index )
                            {
                                // For example, with a video and two images, index 2 passes 2 >= 2
                                // and shows Images[1], while index 3 fails the check and does
                                // nothing.
                                CurrentImage = Report.Images[ index - 1 ];
                            }
                        }
                    }
                    else
                    {
                        // For example, with no video and two images, index 1 passes 2 >= 2 and
                        // shows Images[1], while index 2 is ignored.
                        if ( Report.Images.Count >= index + 1 )
                        {
                            CurrentImage = Report.Images[ index ];
                        }
                    }
                } );
            }
        }

        public void EditCommand()
        {
            // The progress report is resolved from the container on each call rather than
            // injected, and it is reset before the saved data is copied into it.
            var progressReport = Mvx.Resolve<IProgressReport>();
            progressReport.ResetReport( false );
            Report.CopyTo( progressReport );
            
            // These are assigned after CopyTo, so they replace anything CopyTo may have written to
            // the same properties.
            progressReport.UnsentReportId = Report.UnsentReportId;
            progressReport.IsFromASavedReport = true;
            // Location is built from the latitude and longitude that CopyTo has just filled, so
            // this line has to come after that call.
            progressReport.Location = new Location( progressReport.Latitude, progressReport.Longitude );


            // if it's an update i.e. was started from the nearby sheet then don't let the category change
            // also restrict access to the map using the popup
            if ( progressReport.IsReportUpdate )
            {
                // A report without a category passes the placeholder --- as its name.
                ShowViewModel<PhotoViewModel>( new ReportUpdateDetails
                    {
                        CategoryName = Report.Category == null ? "---" : Report.Category.Name
                    } );
            }
            else
            {
                ShowViewModel<LocationViewModel>();
            }
        }

        public void DeleteCommand()
        {
            // Removes this exact report object from the global list of all saved reports, then
            // returns to the previous screen through a presentation hint.
            _global.SavedReportsAll.Remove( Report );

            ChangePresentation( new BackToPreviousView() );
        }
    }
}
