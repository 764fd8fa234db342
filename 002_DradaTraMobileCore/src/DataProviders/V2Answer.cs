namespace DradaTra.Mobile.Core.DataProviders
{
    /// <summary>
    /// In V2 each question has a questionId and ether a textual answer or a choice answer:
    /// </summary>
    public class V2Answer
    {
        /// <summary>
        /// An answer fills in either Text or ChoiceId for its question.
        /// </summary>
        public int QuestionId { get; set; }
        public string Text { get; set; }
        public int ChoiceId { get; set; }
    }
}
