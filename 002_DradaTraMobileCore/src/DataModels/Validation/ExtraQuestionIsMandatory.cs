/*
 * Validation rule that reports an error when a given extra question has no answer.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ExtraQuestionIsMandatory : MvxNavigatingObject, IReportValidationRule
    {
        public ExtraQuestionIsMandatory(Question question, IList<Answer> answers, string message)
        {
            _question = question;
            _answers = answers;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            // Any answer whose QuestionId matches counts, whatever its content.
            if (_answers.Any(a => a.QuestionId == _question.Id))
            {
                return null;
            }

            // The message is joined directly to the question title with no separator. Resolving
            // navigates back to the details view focused on that question.
            return new ReportError(_message + _question.Title, () => ChangePresentation(new BackToDetailsView(ReportDetailToShow.CreateForExtraQuestion(_question))));
        }

        private readonly Question _question;
        private readonly IList<Answer> _answers;
        private readonly string _message;
    }
}
