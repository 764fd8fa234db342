/*
 * Shows one report looked up from the nearby, published or assigned report lists, and lets the
 * user nudge it or start an update to it. Init picks the source list from its two flags. For
 * assigned reports it drops unapproved history when the profile disallows it. For completed
 * reports it can pick out the latest approved comment from a reporter flagged ReporterWorksForLa.
 * The CurrentReport and CurrentImage setters also re-announce the derived HasUpdates and
 * HasCurrentImage flags. UpdateCommand copies CurrentReport into the shared progress report before
 * moving to the photo step, so CurrentReport must already be set.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using MvvmCross.Core.ViewModels;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class ReportInfoViewModel : BaseViewModel
    {
        private readonly IProgressReport _progressReport;
        private readonly IPublishedReportsService _publishedReportsService;
        private readonly IAssignedReportsService _assignedReportsService;
        private readonly INearbyReportsService _nearbyReportsService;
        private readonly IProfile _profile;
        private readonly IConfiguration _configuration;

        public IMvxCommandCollection Commands { get; private set; }

        private bool _allowNudge;

        private ApiReport _currentReport;

        private ApiImage _currentImage;

        private bool _ShowLastCouncilCommentWhenComplete;

        private string _completeComment;

        /// <summary>
        /// Receives the navigation parameters, and both reportId and pinNumber must match.
        /// nearbyReport is tested before publishedReport, so when both are true the nearby list is
        /// used.
        /// </summary>
        public void Init( Guid reportId, int pinNumber, bool nearbyReport, bool publishedReport )
        {
            // Nudging is offered for published and assigned reports, and hidden for nearby ones.
            AllowNudge = !nearbyReport;

            if ( nearbyReport )
            {
                // Nearby entries wrap the report, so the match is made on the inner ApiReport. A
                // miss here skips the assignment, so CurrentReport keeps its earlier value instead
                // of becoming null.
                var report = _nearbyReportsService.NearbyReports.FirstOrDefault( r => r.ApiReport.Id == reportId && r.ApiReport.Pin == pinNumber );
                if ( report != null )
                {
                    CurrentReport = report.ApiReport;
                }
            }
            else if ( publishedReport )
            {
                var report = _publishedReportsService.PublishedReports.FirstOrDefault( r => r.Id == reportId && r.Pin == pinNumber );
                CurrentReport = report;
            }
            else
            {
                // As in the published branch, a miss here leaves CurrentReport null.
                var report = _assignedReportsService.AssignedReports.FirstOrDefault( r => r.Id == reportId && r.Pin == pinNumber );

                // Removing unapproved entries before the assignment means HasUpdates counts only
                // approved history for users without that permission.
                if ( !_profile.CanIncludeUnapproved )
                {
                    report?.History.RemoveAll( h => !h.IsApproved );
                }

                CurrentReport = report;
            }

            // If any of these conditions fails, neither CompleteComment nor
            // ShowLastCouncilCommentWhenComplete is assigned, so both keep their previous values.
            if ( _configuration.ShowLastCouncilCommentWhenComplete && CurrentReport != null && CurrentReport.Completed )
            {
                // LastOrDefault takes the final match in list order: with approved entries A then
                // B from such reporters, B's description becomes CompleteComment.
                var lastCouncilComment = CurrentReport.History.LastOrDefault( h => h.ReporterWorksForLa && h.IsApproved );
                if ( lastCouncilComment != null )
                {
                    CompleteComment = lastCouncilComment.Description;
                    ShowLastCouncilCommentWhenComplete = true;
                }
                else
                {
                    ShowLastCouncilCommentWhenComplete = false;
                }
            }
        }

        public ReportInfoViewModel( IProgressReport progressReport, IPublishedReportsService publishedReportsService, IAssignedReportsService assignedReportsService, INearbyReportsService nearbyReportsService, IProfile profile, IConfiguration configuration )
        {
            _progressReport = progressReport;
            _publishedReportsService = publishedReportsService;
            _assignedReportsService = assignedReportsService;
            _nearbyReportsService = nearbyReportsService;
            _profile = profile;
            _configuration = configuration;

            // Builds the command collection from this instance's methods named with the Command
            // suffix, such as UpdateCommand and ShowNudgeCommand, so the view can bind to them.
            Commands = new MvxCommandCollectionBuilder()
                .BuildCollectionFor( this );
        }

        public bool AllowNudge
        {
            get { return _allowNudge; }
            set
            {
                _allowNudge = value;
                RaisePropertyChanged( () => AllowNudge );
            }
        }

        public bool ShowLastCouncilCommentWhenComplete
        {
            get { return _ShowLastCouncilCommentWhenComplete; }
            set
            {
                _ShowLastCouncilCommentWhenComplete = value; 
                RaisePropertyChanged( () => ShowLastCouncilCommentWhenComplete );
            }
        }

        /// <summary>
        /// False both for a missing report and for a report whose history is empty.
        /// </summary>
        public bool HasUpdates
        {
            get
            {
                return CurrentReport != null && CurrentReport.History.Any();
            }
        }

        public ApiReport CurrentReport
        {
            get
            {
                return _currentReport;
            }
            set
            {
                _currentReport = value;

                RaisePropertyChanged( () => CurrentReport );
                // HasUpdates is derived from the report, so it must be re-announced whenever the
                // report changes.
                RaisePropertyChanged( () => HasUpdates );
            }
        }

        public string CompleteComment
        {
            get { return _completeComment; }
            set
            { 
                _completeComment = value;
                RaisePropertyChanged( () => CompleteComment );
            }
        }

        public bool HasCurrentImage
        {
            get
            {
                return CurrentImage != null;
            }
        }

        public ApiImage CurrentImage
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

        /// <summary>
        /// A new command is created on every read. Running it with an image sets CurrentImage,
        /// which also updates HasCurrentImage.
        /// </summary>
        public MvxCommand<ApiImage> ShowImageCommand
        {
            get
            {
                return new MvxCommand<ApiImage>( image =>
                    {
                        CurrentImage = image;
                    } );
            }
        }

        public void ShowNudgeCommand()
        {
            // Needs CurrentReport to be set, and passes only the report's Id as the reportId
            // navigation parameter.
            ShowViewModel<NudgeViewModel>( new 
                {
                    reportId = this.CurrentReport.Id
                } );
        }

        public void UpdateCommand()
        {
            // ResetReport runs before any field is assigned, so the values copied from
            // CurrentReport below are the last ones written.
            _progressReport.ResetReport( false );

            _progressReport.Location = new Location( CurrentReport.Latitude, CurrentReport.Longitude );
            _progressReport.NearbyCategoryId = CurrentReport.CategoryId;
            _progressReport.NearbyReportGuid = CurrentReport.Id;
            _progressReport.IsFromASavedReport = false;

            // Unjustified is only ever set to true here; for any other status it keeps whatever
            // value ResetReport left.
            if ( CurrentReport.StatusId == (int)ReportStatus.Justification )
            {
                _progressReport.Unjustified = true;
            }
            _progressReport.Completed = CurrentReport.Completed;

            ShowViewModel<PhotoViewModel>();
        }
    }
}
