namespace DradaTra.Mobile.Core.DataModels.Report
{
    /// <summary>
    /// Items that can be bound to a list of selectable report categories
    /// </summary>
    public interface ICategorySelection
    {
        /// <summary>
        /// Type is the type to show for this category; Order sets its place in the list.
        /// </summary>
        string Name { get; }
        string Description { get; }
        System.Type Type { get; }
        int Count { get; }
        int Order { get; }
    }
}
