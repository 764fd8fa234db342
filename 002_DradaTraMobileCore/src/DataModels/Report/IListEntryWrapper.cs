/*
 * Pairs a list entry with the command run when it is selected.
 */
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public interface IListEntryWrapper
    {
        IListEntry ListEntry { get; }
        IMvxCommand SelectCommand { get; }
    }
}
