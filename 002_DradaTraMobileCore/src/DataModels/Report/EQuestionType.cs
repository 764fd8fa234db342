/*
 * Classifies report questions by the kind of input they take.
 */
namespace DradaTra.Mobile.Core.DataModels.Report
{
    /// <summary>
    /// Enumeration of report question types.
    /// </summary>
    public enum EQuestionType
    {
        /// <summary>
        /// Zero is the enum default, so an unset type reads as Unknown; the rest number upward from
        /// one.
        /// </summary>
        Unknown = 0,
        List,
        Text,
        YesNo,
        Popup,
        Email,
        Interactive,
        ExactAddress,
        FourPartAddress,
        ThreePartName,
        Telephone,
        Label,
        UrlPopup,
        MandatoryList,
        MandatoryAsset,
        MandatoryStreetAddress
    }
}
