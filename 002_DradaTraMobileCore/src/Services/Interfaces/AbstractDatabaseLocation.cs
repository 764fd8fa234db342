using System.IO;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    ///     Location of the database for the platform.
    /// </summary>
    public abstract class AbstractDatabaseLocation : IDatabaseLocation
    {
        #region Public Properties

        /// <summary>
        ///     Gets the location of the database.
        /// </summary>
        /// <value>
        ///     The location.
        /// </value>
        public string Location => Path.Combine(this.PersonalFolder, "lcs.sqlite");

        #endregion

        #region Abstract Properties

        /// <summary>
        ///     Gets the name of the personal folder.
        /// </summary>
        /// <value>
        ///     The name of the personal folder.
        /// </value>
        public abstract string PersonalFolder { get; }

        #endregion
    }
}
