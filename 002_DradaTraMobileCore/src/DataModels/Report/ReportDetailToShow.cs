/*
 * Describes one report detail a view should show: a description, a category, or an extra question
 * paired with its Question.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ReportDetailToShow
    {
        public EReportDetail ReportDetail { get; private set; }

        public Question Question { get; private set; }

        /// <summary>
        /// The constructors are private, so only the factory methods create instances. Each
        /// constructor keeps a rule: an extra question always has a non-null Question, and the
        /// other kinds never have one.
        /// </summary>
        ReportDetailToShow(EReportDetail reportDetail)
        {
            if (reportDetail == EReportDetail.ExtraQuestion)
            {
                throw new InvalidOperationException("Use Question constructor for extra questions.");
            }
            ReportDetail = reportDetail;
        }

        ReportDetailToShow(Question question)
        {
            if (question == null)
            {
                throw new ArgumentNullException(nameof(question), "Question must not be null.");
            }
            ReportDetail = EReportDetail.ExtraQuestion;
            Question = question;
        }

        public static ReportDetailToShow CreateForDescription()
        {
            return new ReportDetailToShow(EReportDetail.Description);
        }

        public static ReportDetailToShow CreateForCategory()
        {
            return new ReportDetailToShow(EReportDetail.Category);
        }

        public static ReportDetailToShow CreateForExtraQuestion(Question question)
        {
            return new ReportDetailToShow(question);
        }
    }
}
