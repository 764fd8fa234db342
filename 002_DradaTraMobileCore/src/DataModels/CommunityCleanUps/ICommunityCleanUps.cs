/*
 * Declares a refreshable list of community clean-up events, grouped as categories and raising
 * property changes, plus a factory that creates the list and builds a clean-up from a category or
 * an update from a numeric id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    public interface ICommunityCleanUps
    {
        IList<Category> Events { get; }

        DateTime? RefreshedAt { get; set; }

        /// <summary>
        /// Refreshing and RefreshedAt have setters, so code outside the implementation can also
        /// mark refresh state.
        /// </summary>
        bool Refreshing { get; set; }

        bool Errored { get; }

        Task RefreshAsync();

        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    public interface ICommunityCleanUpsFactory
    {
        ICommunityCleanUps CreateCommunityCleanUps();

        Task<CommunityCleanUp> CreateCommunityCleanUp(Category category);

        Task<Update> CreateCommunityCleanUpUpdate(int communityCleanUpId);
    }
}
