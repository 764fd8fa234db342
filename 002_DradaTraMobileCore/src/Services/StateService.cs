/*
 * Copies the app's in-memory data models to local storage and restores them later. SaveState turns
 * the profile, device, feed settings, progress report, saved reports and their media, the database
 * version and a config record into storage rows, one Refresh call per row type. With the
 * StorageService shown, each Refresh drops and recreates its table, so every save replaces the
 * stored rows rather than adding to them. LoadState restores from storage only when a Database row
 * is present and not newer than Database. Without that row it hands over to the previous database
 * service, if that service finds its data. Saved reports are linked to their image and video rows
 * through the SqlLiteId assigned during the save.
 */
using System;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataModels.Storage;
using DradaTra.Mobile.Core.Services.Interfaces;
using Device = DradaTra.Mobile.Core.DataModels.Storage.Device;
using LocalInfoFeedSetting = DradaTra.Mobile.Core.DataModels.Storage.LocalInfoFeedSetting;
using Profile = DradaTra.Mobile.Core.DataModels.Storage.Profile;
using ProgressReport = DradaTra.Mobile.Core.DataModels.Storage.ProgressReport;
using ProgressReportImage = DradaTra.Mobile.Core.DataModels.Storage.ProgressReportImage;
using ProgressReportVideo = DradaTra.Mobile.Core.DataModels.Storage.ProgressReportVideo;
using UnsentReport = DradaTra.Mobile.Core.DataModels.Storage.UnsentReport;
using UnsentReportImage = DradaTra.Mobile.Core.DataModels.Storage.UnsentReportImage;
using UnsentReportVideo = DradaTra.Mobile.Core.DataModels.Storage.UnsentReportVideo;

namespace DradaTra.Mobile.Core.Services
{
    public class StateService : IStateService
    {
        #region Private Fields

        /// <summary>
        ///     The service for storage.
        /// </summary>
        private readonly IStorageService _storageService;

        /// <summary>
        ///     The global data model.
        /// </summary>
        private readonly IGlobal _global;

        /// <summary>
        ///     The progress report data model.
        /// </summary>
        private readonly DataModels.Report.IProgressReport _progressReport;

        /// <summary>
        ///     The profile data model.
        /// </summary>
        private readonly IProfile _profile;

        /// <summary>
        ///     The device data model.
        /// </summary>
        private readonly IDevice _device;

        /// <summary>
        ///     The support messages data model.
        /// </summary>
        private readonly ISupportMessages _supportMessages;

        /// <summary>
        ///     The service for the previous database in lcs.sqlite
        /// </summary>
        private readonly IPreviousDatabaseService _previousDatabaseService;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="StateService" /> class.
        ///     <para>
        ///         This is the constructor used by MvvmCross.
        ///     </para>
        /// </summary>
        /// <param name="storageService">The service for local storage.</param>
        /// <param name="global">The global data model.</param>
        /// <param name="progressReport">The progress report data model.</param>
        /// <param name="profile">The profile data model.</param>
        /// <param name="device">The device data model.</param>
        /// <param name="supportMessages">The support messages data model.</param>
        /// <param name="previousDatabaseService">The backup service for the previous database.</param>
        public StateService(
            IStorageService storageService,
            IGlobal global,
            DataModels.Report.IProgressReport progressReport,
            IProfile profile,
            IDevice device,
            ISupportMessages supportMessages,
            IPreviousDatabaseService previousDatabaseService)
        {
            _storageService = storageService;
            _global = global;
            _progressReport = progressReport;
            _profile = profile;
            _device = device;
            _supportMessages = supportMessages;
            _previousDatabaseService = previousDatabaseService;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the latest database version.
        /// </summary>
        /// <value>
        ///     The database version.
        /// </value>
        public Database Database => new Database(2, 7, 12);

        #endregion

        #region Public Methods

        /// <summary>
        ///     Saves the state.
        /// </summary>
        public void SaveState()
        {
            // profile
            _storageService.Refresh(new Profile(_profile));
            _storageService.Refresh(new Device(_device));
            // Each feed setting becomes its own row, so an empty settings list leaves the table
            // empty after the refresh.
            _storageService.Refresh(_profile.LocalInfoFeedSettings.Select(fs => new LocalInfoFeedSetting(fs)));

            // progress report
            _storageService.Refresh(new ProgressReport(_progressReport));
            // Image rows carry no report key, since only one progress report is stored. LoadState
            // takes them in the order SelectAll returns them, without sorting.
            _storageService.Refresh(_progressReport.Images.Select(i => new ProgressReportImage(i)));
            // When there is no video, the video table is emptied, so a video removed since an
            // earlier save is not reloaded by LoadState.
            if (_progressReport.Video != null)
            {
                _storageService.Refresh(new ProgressReportVideo(_progressReport.Video));
            }
            else
            {
                _storageService.Refresh(Enumerable.Empty<ProgressReportVideo>());
            }

            // Rows for all saved reports are gathered first so each table is replaced in one
            // Refresh. Refreshing once per report would drop the rows of the reports before it.
            var unsentReports = new System.Collections.Generic.List<UnsentReport>();
            var unsentReportImages = new System.Collections.Generic.List<UnsentReportImage>();
            var unsentReportVideos = new System.Collections.Generic.List<UnsentReportVideo>();
            // The report's list index becomes its SqlLiteId. For example, the third saved report
            // gets 2, and its image and video rows carry 2 as their key.
            for (var i = 0; i < _global.SavedReportsAll.Count(); i++)
            {
                var report = _global.SavedReportsAll[i];
                var dataStoreModel = new UnsentReport(report) { SqlLiteId = i };
                unsentReports.Add(dataStoreModel);
                // imageIndex records each image's position so LoadState can restore the order. For
                // example, images a and b get indexes 0 and 1.
                unsentReportImages.AddRange(report.Images.Select((image, imageIndex) => new UnsentReportImage(dataStoreModel.SqlLiteId, image, imageIndex)));
                if (report.Video != null)
                {
                    // A report contributes at most one video row.
                    unsentReportVideos.Add(new UnsentReportVideo(dataStoreModel.SqlLiteId, report.Video));
                }
            }

            // With no saved reports these calls still empty the three tables, so reports removed
            // in memory are not reloaded later.
            _storageService.Refresh(unsentReports.AsEnumerable());
            _storageService.Refresh(unsentReportImages.AsEnumerable());
            _storageService.Refresh(unsentReportVideos.AsEnumerable());

            // Writing the current version makes the next LoadState find a Database row and take
            // the main restore path instead of the previous-database one.
            _storageService.Refresh(Database);

            // The config row holds only the deprecated message from the support messages model.
            var config = new Config
            {
                DeprecatedMessage = _supportMessages.DeprecatedMessage
            };
            _storageService.Refresh(config);
        }

        /// <summary>
        ///     Loads the state.
        /// </summary>
        public void LoadState()
        {
            // SaveState writes this row, so its absence means this store holds no saved state from
            // SaveState.
            var dbFromStorage = _storageService.SelectSingle<Database>();
            if (dbFromStorage != null)
            {
                // A stored version greater than the current one throws before any model is
                // changed.
                if (dbFromStorage > Database)
                {
                    throw new InvalidOperationException("Device database is greater than current database.");
                }

                // All three report tables are read once and then matched in memory for each
                // report.
                var unsentReportsFromStorage = _storageService.SelectAll<UnsentReport>();
                var unsentReportImagesFromStorage = _storageService.SelectAll<UnsentReportImage>();
                var unsentReportVideosFromStorage = _storageService.SelectAll<UnsentReportVideo>();
                // The in-memory list is cleared only when storage has at least one report, so an
                // empty table leaves any reports already in memory untouched.
                if (unsentReportsFromStorage.Any())
                {
                    _global.SavedReportsAll.Clear();
                    foreach (var unsentReport in unsentReportsFromStorage)
                    {
                        var savedReport = unsentReport.ToDataModel();
                        // Images are matched by SqlLiteId and sorted by Index, which restores the
                        // order they had when saved.
                        foreach (var unsentReportImage in unsentReportImagesFromStorage.Where(usi => usi.SqlLiteId == unsentReport.SqlLiteId).OrderBy(usi => usi.Index))
                        {
                            savedReport.Images.Add(unsentReportImage.Image);
                        }

                        // Only the first matching video is used; SaveState writes at most one per
                        // report.
                        var unsentReportVideo = unsentReportVideosFromStorage.FirstOrDefault(v => v.SqlLiteId == unsentReport.SqlLiteId);
                        if (unsentReportVideo != null)
                        {
                            savedReport.Video = unsentReportVideo.ToDataModel();
                        }

                        _global.SavedReportsAll.Add(savedReport);
                    }
                }

                // Feed settings are restored only when a profile row exists.
                var profile = _storageService.SelectSingle<Profile>();
                if (profile != null)
                {
                    profile.CopyToDataModel(_profile);
                    var localInfoFeedSettings = _storageService.SelectAll<LocalInfoFeedSetting>();
                    // With no stored settings the current feed settings stay in place rather than
                    // being cleared.
                    if (localInfoFeedSettings.Any())
                    {
                        _profile.LocalInfoFeedSettings.Clear();
                        foreach (var localInfoFeedSetting in localInfoFeedSettings)
                        {
                            _profile.LocalInfoFeedSettings.Add(localInfoFeedSetting.ToDataModel());
                        }
                    }
                }

                var progressReportFromStorage = _storageService.SelectSingle<ProgressReport>();
                if (progressReportFromStorage != null)
                {
                    progressReportFromStorage.CopyToDataModel(_progressReport);
                    var progressReportImagesFromStorage = _storageService.SelectAll<ProgressReportImage>();
                    // With no stored images the model keeps the images it already has.
                    if (progressReportImagesFromStorage.Any())
                    {
                        _progressReport.Images = progressReportImagesFromStorage.Select(i => i.Image).ToList();
                    }

                    // Video is always assigned, so an empty video table sets it to null, matching
                    // SaveState emptying that table when there is no video.
                    _progressReport.Video = _storageService.SelectSingle<ProgressReportVideo>()?.ToDataModel();
                }

                // Device and config rows are optional; a missing row leaves its model unchanged.
                var device = _storageService.SelectSingle<Device>();
                device?.CopyToDataModel(_device);

                var config = _storageService.SelectSingle<Config>();
                if (config != null)
                {
                    _supportMessages.DeprecatedMessage = config.DeprecatedMessage;
                }
            }
            else if (_previousDatabaseService.IsPresent())
            {
                // Reached only when no Database row exists. If the previous database is absent,
                // nothing is loaded and the models keep their current values.
                _previousDatabaseService.LoadState();
            }
        }

        #endregion
    }
}
