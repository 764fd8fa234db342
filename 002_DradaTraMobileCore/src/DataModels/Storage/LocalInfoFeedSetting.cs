/*
 * Storage form of a local information feed setting. It matches the data model except that FeedId
 * is held as text rather than as a Guid.
 */
using System;
using MvvmCross.Core.ViewModels;
using DradaTra.Mobile.Core.DataModels.LocalInformation;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class LocalInfoFeedSetting
    {
        public LocalInfoFeedSetting()
        {
        }

        public LocalInfoFeedSetting(DataModels.LocalInformation.LocalInfoFeedSetting setting)
        {
            AuthorityId = setting.AuthorityId;
            FeedTitle = setting.FeedTitle;
            // The Guid is saved in its default text form, which ToDataModel parses back.
            FeedId = setting.FeedId.ToString();
            Enabled = setting.Enabled;
        }

        public int AuthorityId { get; set; }
        public string FeedTitle { get; set; }

        public string FeedId { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Guid.Parse throws if FeedId is null or not a valid Guid, so a stored row must carry Guid
        /// text like the text the constructor writes.
        /// </summary>
        public DataModels.LocalInformation.LocalInfoFeedSetting ToDataModel()
        {
            return new DataModels.LocalInformation.LocalInfoFeedSetting
            {
                AuthorityId = AuthorityId,
                FeedTitle = FeedTitle,
                FeedId = Guid.Parse(FeedId),
                Enabled = Enabled
            };
        }
    }
}
