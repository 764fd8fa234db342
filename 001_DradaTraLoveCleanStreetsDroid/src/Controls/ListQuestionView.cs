/*
 * Question control for a single-choice answer: a title, and a button showing the current choice
 * that opens a dialog listing the question's choices plus a clear button. The starting choice is
 * looked up from the given answer by choice id. Picking or clearing updates the button text and
 * raises ChoiceSelected with the question id and the chosen choice id, or with null when cleared.
 * ChoiceSelectedEventArgs carries those two values.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class ListQuestionView : QuestionControl
    {
        private Answer _answer;
        private readonly bool _highlight;
        private readonly bool _enabled;
        private Button _questionButton;
        private Choice _selectedChoice;

        public event EventHandler<ChoiceSelectedEventArgs> ChoiceSelected;

        public ListQuestionView(Context context, Question question, Answer answer, bool highlight, bool enabled)
            : base(context, question)
        {
            _answer = answer;
            _highlight = highlight;
            _enabled = enabled;
            _selectedChoice = null;

            ConstructViews();
        }

        private void ConstructViews()
        {
            var inflator = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var view = inflator.Inflate(Resource.Layout.Question_List, null);
            view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            var questionTitle = view.FindViewById<TextView>(Resource.Id.listQuestion_title);
            // Mandatory questions get a required marker appended to the title.
            questionTitle.Text = string.Format("{0}{1}", Question.Title, Question.Mandatory ? " (required)" : "");

            if (_answer != null)
            {
                // An answer whose choice id matches no choice leaves the selection empty, the same
                // as having no answer.
                _selectedChoice = Question.Choices.FirstOrDefault(c => c.Id == _answer.ChoiceId);
            }

            _questionButton = view.FindViewById<Button>(Resource.Id.listQuestion_button);
            // A disabled view still shows the current choice but cannot open the dialog.
            _questionButton.Enabled = _enabled;
            _questionButton.Text = _selectedChoice == null ? "Please select an answer" : _selectedChoice.Title;
            _questionButton.Click += (s, e) =>
            {
                CreateDialog();
            };

            this.AddView(view);

            // Highlighting paints the whole control in the primary colour and turns the title
            // white.
            if (_highlight)
            {
                this.SetBackgroundColor(new Color(Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.primary)));
                questionTitle.SetTextColor(Color.White);
            }
        }

        private void CreateDialog()
        {
            var builder = new AlertDialog.Builder(Context);
            // IndexOf gives -1 when nothing is selected, which opens the dialog with no item
            // checked. Dialog positions match Choices indexes because the titles are built in list
            // order.
            builder
                .SetSingleChoiceItems(Question.Choices.Select(c => c.Title).ToArray(), Question.Choices.IndexOf(_selectedChoice), DialogChoiceSelected)
                .SetNeutralButton("clear", DialogClear);
            builder.Show();
        }

        private void DialogChoiceSelected(object sender, DialogClickEventArgs args)
        {
            // args.Which is the tapped position, used here as an index into Choices.
            var selectedChoice = Question.Choices[args.Which];
            _selectedChoice = selectedChoice;
            _questionButton.Text = selectedChoice.Title;

            OnChoiceSelected(selectedChoice.Id);

            ((AlertDialog)sender).Dismiss();
        }

        private void DialogClear(object sender, DialogClickEventArgs args)
        {
            _selectedChoice = null;
            _questionButton.Text = "Please select an answer";

            // Null tells listeners that the answer was removed.
            OnChoiceSelected(null);

            ((AlertDialog)sender).Dismiss();
        }

        private void OnChoiceSelected(int? choiceId)
        {
            // Copying the handler first keeps the null check and the call on the same delegate.
            var handler = ChoiceSelected;

            if (handler != null)
            {
                handler(this, new ChoiceSelectedEventArgs(Question.Id, choiceId));
            }
        }
    }

    public class ChoiceSelectedEventArgs : EventArgs
    {
        public ChoiceSelectedEventArgs(int questionId, int? choiceId)
        {
            this.QuestionId = questionId;
            this.ChoiceId = choiceId;
        }

        public int? ChoiceId { get; private set; }
        public int QuestionId { get; private set; }
    }
}
