using Android.Content;
using Android.Widget;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    /// <summary>
    /// Base of the question views: a layout holding the question it shows.
    /// </summary>
    public abstract class QuestionControl : LinearLayout
    {
        protected QuestionControl(Context context, Question question)
            : base(context)
        {
            Question = question;
        }

        public Question Question { get; private set; }
    }
}
