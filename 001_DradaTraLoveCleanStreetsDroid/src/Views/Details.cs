using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The report's category (picked from the place's categories and their groups), its extra
    /// questions, street address, description and tags, and the staff options.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Details : LcsActionBarActivity<DetailsViewModel>
    {
        private LinearLayout _categories;
        private LinearLayout _questions;
        private View _addresses;
        private MvxSubscriptionToken _showReportDetailToken;

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_PageTitle;
            SetContentView(Resource.Layout.details);

            _categories = FindViewById<LinearLayout>(Resource.Id.llCategories);
            _questions = FindViewById<LinearLayout>(Resource.Id.llQuestions);
            _addresses = FindViewById<View>(Resource.Id.llAddresses);
            var postcode = FindViewById<EditText>(Resource.Id.txtPostcode);
            FindViewById<Button>(Resource.Id.btnAddresses).Click += (s, e) => ViewModel.RefreshAddressesCommand.Execute(postcode.Text);

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // A validation error's Resolve comes back here through the presenter, which names the
            // detail to show.
            _showReportDetailToken = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<ShowReportDetailMessage>(m => ViewModel.ShowReportDetailCommand.Execute(m.ReportDetailToShow));

            ShowCategories();
            ShowQuestions();
        }

        protected override void OnDestroy()
        {
            _showReportDetailToken?.Dispose();
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.OnDestroy();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(DetailsViewModel.Categories):
                    ShowCategories();
                    break;
                case nameof(DetailsViewModel.Questions):
                case nameof(DetailsViewModel.Addresses):
                    ShowQuestions();
                    break;
                case nameof(DetailsViewModel.ReportDetailToShow):
                    if (ViewModel.ReportDetailToShow?.ReportDetail == EReportDetail.Category)
                    {
                        ViewModel.ShowCategoryListCommand();
                    }
                    ShowQuestions();
                    break;
            }
        }

        /// <summary>
        /// One button per category; a group's button opens or closes the categories it holds.
        /// </summary>
        private void ShowCategories()
        {
            _categories.RemoveAllViews();
            foreach (var selection in ViewModel.Categories ?? new List<ICategorySelection>(0))
            {
                var category = selection as CategorySelection;
                if (category != null)
                {
                    _categories.AddView(NewButton(category.Name, () => category.SelectMeCommand.Execute(null)));
                    continue;
                }

                var group = (CategoryGroupSelection)selection;
                _categories.AddView(NewButton($"{group.Name} ({group.Count})", () =>
                {
                    group.Toggle.Execute(null);
                    ShowCategories();
                }));
                var members = new LinearLayout(this) { Orientation = Orientation.Vertical };
                foreach (var member in group.Categories)
                {
                    members.AddView(NewButton(member.Name, () =>
                    {
                        ViewModel.Category = member;
                        ViewModel.ShowingCategorySelector = false;
                    }));
                }
                _categories.AddView(members);
            }
        }

        /// <summary>
        /// The category's questions that have choices; a street address question offers the
        /// addresses found for the place or the postcode typed.
        /// </summary>
        private void ShowQuestions()
        {
            _questions.RemoveAllViews();
            var streetAddress = false;
            foreach (var question in ViewModel.Questions.OrderBy(q => q.Order))
            {
                var shown = question;
                var answer = ViewModel.Answers.FirstOrDefault(a => a.QuestionId == question.Id);
                if (question.Type == EQuestionType.MandatoryStreetAddress)
                {
                    streetAddress = true;
                    var choices = (ViewModel.Addresses?.Addresses ?? new List<Choice>(0)).ToList();
                    // An address chosen before another postcode was looked up stays the answer.
                    if (answer != null && choices.All(c => c.Title != answer.Text))
                    {
                        choices.Add(new Choice { Id = choices.Count + 1, Order = choices.Count + 1, Title = answer.Text });
                    }
                    shown = new Question { Id = question.Id, Title = question.Title, Type = question.Type, Choices = choices };
                    answer = answer == null ? null : new Answer { QuestionId = question.Id, ChoiceId = choices.First(c => c.Title == answer.Text).Id };
                }
                else if (question.Choices == null || !question.Choices.Any())
                {
                    continue;
                }

                var highlight = ViewModel.ReportDetailToShow?.Question?.Id == question.Id;
                var view = new ListQuestionView(this, shown, answer, highlight, true);
                view.ChoiceSelected += (s, e) => Answer(shown, e.ChoiceId);
                _questions.AddView(view);

                if (!string.IsNullOrEmpty(question.ExternalLink))
                {
                    _questions.AddView(NewButton(question.ExternalLink, () => ViewModel.ShowWebPageCommand(question.ExternalLink)));
                }
            }
            _addresses.Visibility = streetAddress ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Replaces the question's answer: a choice by its id, a street address by its text; no
        /// choice removes it.
        /// </summary>
        private void Answer(Question question, int? choiceId)
        {
            var answers = ViewModel.Answers.Where(a => a.QuestionId != question.Id).ToList();
            if (choiceId.HasValue)
            {
                answers.Add(question.Type == EQuestionType.MandatoryStreetAddress
                    ? new Answer { QuestionId = question.Id, Text = question.Choices.First(c => c.Id == choiceId.Value).Title }
                    : new Answer { QuestionId = question.Id, ChoiceId = choiceId.Value });
            }
            ViewModel.Answers = answers;
        }

        private Button NewButton(string text, Action click)
        {
            var button = new Button(this) { Text = text };
            button.Click += (s, e) => click();
            return button;
        }
    }
}
