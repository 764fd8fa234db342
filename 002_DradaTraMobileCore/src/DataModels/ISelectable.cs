using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// Enumerated items that can be bound to a list of selectable buttons
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// Untyped form; the command takes no argument.
        /// </summary>
        IMvxCommand SelectedCommand { get; }
    }

    /// <summary>
    /// Enumerated items that can be bound to a list of selectable buttons
    /// </summary>
    public interface ISelectable<T>
    {
        /// <summary>
        /// Typed form; the command receives the selected item as a T.
        /// </summary>
        MvxCommand<T> SelectedCommand { get; }
    }

}
