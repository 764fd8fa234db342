/*
 * Backs the report details page by exposing fields of a shared progress report, so edits on the
 * page write straight into that report. Setters raise change notifications for every property
 * derived from the changed value. The report's own PropertyChanged events are turned into
 * notifications here too. Category choices are rebuilt from the report's authority categories
 * whenever they change. Other actions check an assignee through profile data, refresh categories
 * or addresses, and move on to the send page. The constructor hooks all of this up, and Init later
 * stores the update details that the category button text falls back on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.EventArguments;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
  public class DetailsViewModel : BaseViewModel
  {
    /// <summary>
    /// This limit is only used to work out the remaining count; nothing here shortens Description.
    /// </summary>
    public readonly int MaxDescriptionCharacters = 500;
    /// <summary>
    /// This limit is only used by TagLength to show how many characters are left.
    /// </summary>
    public readonly int MaxTagsCharacters = 64;

    /// <summary>
    /// Filled once in the constructor from this instance's command methods, so views can bind to
    /// them by name.
    /// </summary>
    public IMvxCommandCollection Commands { get; private set; }

    private readonly IProgressReport _progressReport;
    private readonly IMvxMessenger _messenger;
    private readonly IProfile _profile;
    private readonly IProfileData _profileData;
    private readonly IDevice _device;
    private readonly ICategoryService _categoryService;
    private readonly ILocalAuthorityService _localAuthorityService;
    private readonly IConfiguration _configuration;
    private readonly IAssetService _assetService;
    private readonly IWebBrowserService _webBrowserService;

    /// <summary>
    /// The token is kept in a field because MvvmCross messenger subscriptions are weak by default,
    /// and dropping the token would end the subscription.
    /// </summary>
    private MvxSubscriptionToken _categoryListToken;
    private bool _validationInProgress;
    private IList<ICategorySelection> _categories;
    private bool _refreshingCategories;
    private bool _showCategorySelector;

    public string AssignedTo
    {
      get { return _progressReport.AssignTo; }
      // AssignedToOk and CanValidate both derive from AssignTo, so they are raised along with it.
      set
      {
        _progressReport.AssignTo = value;
        RaisePropertyChanged(() => AssignedTo);
        RaisePropertyChanged(() => AssignedToOk);
        RaisePropertyChanged(() => CanValidate);
      }
    }
    /// <summary>
    /// A blank assignee counts as fine, so an empty field is not flagged; any other value must pass
    /// IsOk.
    /// </summary>
    public bool AssignedToOk => string.IsNullOrWhiteSpace(_progressReport.AssignTo) || _progressReport.AssignTo.IsOk();
    /// <summary>
    /// This is false while a check is running, so the validate button cannot start a second call.
    /// </summary>
    public bool CanValidate => !ValidationInProgress && _progressReport.AssignTo.IsOk();

    /// <summary>
    /// Marking unjustified, closing and assigning all need update mode and the matching profile
    /// permission.
    /// </summary>
    public bool CanMarkReportUnjustified => IsReportUpdate && _profile.CanMarkReportUnjustified;

    public bool CanCloseReports => IsReportUpdate && _profile.CanCloseReports;

    public bool CanAssignFromDevice => IsReportUpdate && _profile.CanAssignFromDevice;

    /// <summary>
    /// Completed and Unjustified write straight through to the report and notify only themselves.
    /// </summary>
    public bool Completed
    {
      get { return _progressReport.Completed; }
      set
      {
        _progressReport.Completed = value;
        RaisePropertyChanged(() => Completed);
      }
    }

    public bool Unjustified
    {
      get { return _progressReport.Unjustified; }

      set
      {
        _progressReport.Unjustified = value;
        RaisePropertyChanged(() => Unjustified);
      }
    }

    /// <summary>
    /// CanValidate is raised here because it reads this flag.
    /// </summary>
    public bool ValidationInProgress
    {
      get { return _validationInProgress; }
      set
      {
        _validationInProgress = value;
        RaisePropertyChanged(() => ValidationInProgress);
        RaisePropertyChanged(() => CanValidate);
      }
    }

    public IList<ICategorySelection> Categories
    {
      get { return _categories; }
      // ReportAuthority and LastUpdated come from the same AuthorityCategories as the list, so
      // they are raised whenever the list is replaced.
      set
      {
        _categories = value; 
        RaisePropertyChanged(() => Categories);
        RaisePropertyChanged(() => CategorySubTitleText);
        RaisePropertyChanged(() => CategoryButtonText);

        RaisePropertyChanged(() => ReportAuthority);
        RaisePropertyChanged(() => LastUpdated);
      }
    }    

    /// <summary>
    /// The setter raises nothing itself. Notifications for Category and the values derived from it
    /// are raised in _progressReport_PropertyChanged when the report signals a Category change.
    /// </summary>
    public Category Category
    {
      get { return _progressReport.Category; }
      set { _progressReport.Category = value; }
    }

    /// <summary>
    /// This is false for a null list and for an empty one; update mode sets an empty list on
    /// purpose.
    /// </summary>
    private bool IsCategoriesLoaded => Categories != null && Categories.Any();

    public string CategorySubTitleText
    {
      // Checks run in a fixed order: update mode wins, then an authority refresh in progress, then
      // whether any categories are loaded.
      get
      {
        if (IsReportUpdate)
        {
          return Language_CategorySubLabel_Update;
        }

        if (_progressReport.RefreshingAuthorityCategories)
          return Language_CategorySubLabel_Loading;

        return IsCategoriesLoaded ? Language_CategorySubLabel_Loaded : Language_CategorySubLabel_NotLoaded;
      }
    }
    public string CategoryButtonText
    {
      get
      {
        // In update mode with no matching category, the name comes from the details passed to
        // Init. If Init has not run yet, the generic update label is used.
        if (IsReportUpdate)
        {
          if (Category == null)
          {
            return (reportUpdateDetails == null) ? Language_CategoryButton_Update : reportUpdateDetails.CategoryName;
          }
          return Category.Name;
        }

        if (IsCategoriesLoaded)
          return Category == null ? Language_CategoryButton_Loaded : Category.Name;
        return Category == null ? Language_CategoryButton_NotLoaded : Category.Name;
      }
    }
    public bool CategoryButtonEnabled
    {
      get
      {
        // The category button is disabled in update mode and while the report is refreshing
        // authority categories.
        if (IsReportUpdate)
        {
          return false;
        }

        return !_progressReport.RefreshingAuthorityCategories;
      }
    }

    /// <summary>
    /// This guard belongs to this view model and stops overlapping RefreshCategoriesCommand calls.
    /// It is separate from the report's RefreshingAuthorityCategories.
    /// </summary>
    public bool RefreshingCategories
    {
      get { return _refreshingCategories; }
      set
      {
        _refreshingCategories = value;
        RaisePropertyChanged(() => RefreshingCategories);
      }
    }

    public bool ShowingCategorySelector
    {
      get { return _showCategorySelector; }
      set
      {
        _showCategorySelector = value;
        RaisePropertyChanged(() => ShowingCategorySelector);
      }
    }

    /// <summary>
    /// This stays null until Init runs.
    /// </summary>
    private ReportUpdateDetails reportUpdateDetails;
    /// <summary>
    /// Both values are read from the report's current AuthorityCategories. They are re-raised when
    /// Categories is set and after a refresh.
    /// </summary>
    public LocalAuthority ReportAuthority => _progressReport.AuthorityCategories.Authority;
    public System.DateTime LastUpdated => _progressReport.AuthorityCategories.Created;

    /// <summary>
    /// With no category or no question list, an empty list is returned so bindings never see null.
    /// </summary>
    public IList<Question> Questions => Category?.Questions ?? new List<Question>(0);

    public IList<Answer> Answers
    {
      get { return _progressReport.Answers; }
      set
      {
        _progressReport.Answers = value;
        RaisePropertyChanged(() => Answers);
      }
    }

    /// <summary>
    /// The Addresses notification is raised from the report's change handler.
    /// </summary>
    public AddressesWrapper Addresses => _progressReport.Addresses;
    public bool IsReportUpdate => _progressReport.IsReportUpdate;

    public string Description
    {
      get { return _progressReport.Description; }
      // DescriptionLength is raised so the character counter follows the text.
      set
      {
        _progressReport.Description = value;
        RaisePropertyChanged(() => Description);
        RaisePropertyChanged(() => DescriptionLength);
      }
    }

    public string Tags
    {
      get { return _progressReport.Tags; }
      set
      {
        _progressReport.Tags = value;
        RaisePropertyChanged(() => Tags);
        RaisePropertyChanged(() => TagLength);
      }
    }

    /// <summary>
    /// This is a plain property with no notification. It is set once in the constructor.
    /// </summary>
    public bool ShowTags { get; set; }

    /// <summary>
    /// For example, a 120-character description gives 500 - 120 = 380. Text longer than 500
    /// characters gives a negative number.
    /// </summary>
    public int CharactersRemaining => MaxDescriptionCharacters - Description.Length;

    /// <summary>
    /// The localized template receives the remaining count as its first format argument.
    /// </summary>
    public string DescriptionLength => string.Format(Language_CharactersLeft, CharactersRemaining);

    public string TagLength => string.Format(Language_CharactersLeft, MaxTagsCharacters - Tags.Length);

    /// <summary>
    /// The label changes with configuration: the optional wording is used when DescriptionOptional
    /// is set.
    /// </summary>
    public string DescriptionExplanation => _configuration.DescriptionOptional ? Language_BriefDescriptionOptional : Language_BriefDescription;

    #region Language

    /// <summary>
    /// Each text is looked up using its own property name as the key, so renaming a property
    /// changes which text is found.
    /// </summary>
    public string Language_AssignTo => TextSource.GetText(nameof(Language_AssignTo));

    public string Language_AssignToWatermark => TextSource.GetText(nameof(Language_AssignToWatermark));

    public string Language_BriefDescription => TextSource.GetText(nameof(Language_BriefDescription));

    public string Language_BriefDescriptionOptional => TextSource.GetText(nameof(Language_BriefDescriptionOptional));

    public string Language_CategoriesRefresh => TextSource.GetText(nameof(Language_CategoriesRefresh));

    public string Language_CategoryMainLabel => TextSource.GetText(nameof(Language_CategoryMainLabel));

    public string Language_CategorySubLabel_Loading => TextSource.GetText(nameof(Language_CategorySubLabel_Loading));

    public string Language_CategorySubLabel_Update => TextSource.GetText(nameof(Language_CategorySubLabel_Update));
    public string Language_CategorySubLabel_Loaded => TextSource.GetText(nameof(Language_CategorySubLabel_Loaded));

    public string Language_CategorySubLabel_NotLoaded => TextSource.GetText(nameof(Language_CategorySubLabel_NotLoaded));

    public string Language_CategoryFor => TextSource.GetText(nameof(Language_CategoryFor));

    public string Language_CharactersLeft => TextSource.GetText(nameof(Language_CharactersLeft));

    public string Language_Completed => TextSource.GetText(nameof(Language_Completed));

    public string Language_DescriptionWatermark => TextSource.GetText(nameof(Language_DescriptionWatermark));

    public string Language_EmailAssignedTo => TextSource.GetText(nameof(Language_EmailAssignedTo));

    public string Language_EmailAssignedToFail => TextSource.GetText(nameof(Language_EmailAssignedToFail));

    public string Language_Hashtags => TextSource.GetText(nameof(Language_Hashtags));

    public string Language_HashtagWatermark => TextSource.GetText(nameof(Language_HashtagWatermark));

    public string Language_CategoryButton_Loaded => TextSource.GetText(nameof(Language_CategoryButton_Loaded));

    public string Language_CategoryButton_NotLoaded => TextSource.GetText(nameof(Language_CategoryButton_NotLoaded));

    public string Language_CategoryButton_Update => TextSource.GetText(nameof(Language_CategoryButton_Update));

    public string Language_Unjustified => TextSource.GetText(nameof(Language_Unjustified));

    public string Language_ValidateButton => TextSource.GetText(nameof(Language_ValidateButton));

    public string Language_ValidateFailure => TextSource.GetText(nameof(Language_ValidateFailure));

    public string Language_ValidateSuccess => TextSource.GetText(nameof(Language_ValidateSuccess));

    public string Language_BadlyFormedEmail => TextSource.GetText(nameof(Language_BadlyFormedEmail));

    #endregion

    /// <summary>
    /// The order matters here. Commands and the subscription are set up first, then the report
    /// handler is attached, and the category list is seeded last.
    /// </summary>
    public DetailsViewModel(IProgressReport progressReport, IMvxMessenger messenger, IProfile profile, IProfileData profileData, IDevice device, ICategoryService categoryService, ILocalAuthorityService localAuthorityService, IConfiguration configuration, IAssetService assetService, IWebBrowserService webBrowserService, IMvxTextProviderBuilder builder)
    {
      _progressReport = progressReport;
      _messenger = messenger;
      _profile = profile;
      _profileData = profileData;
      _device = device;
      _categoryService = categoryService;
      _localAuthorityService = localAuthorityService;
      _configuration = configuration;
      _assetService = assetService;
      _webBrowserService = webBrowserService;

      var cmdBuilder = new MvxCommandCollectionBuilder();
      Commands = cmdBuilder.BuildCollectionFor(this);

      // The handler runs on the main thread, so it can change bound properties safely.
      _categoryListToken = messenger.SubscribeOnMainThread<ShowCategoryList>(ShowCategoryListCommand);

      // These are set through the properties so bound views get an initial notification.
      RefreshingCategories = false;
      ShowingCategorySelector = false;

      // Tags are hidden when the configured AuthorityId is one of the two listed values.
      ShowTags = !new List<int>
      {
        246,
        258
      }.Contains(_configuration.AuthorityId);

      // The handler is attached before the category list is seeded, so later authority refreshes
      // also rebuild it.
      _progressReport.PropertyChanged += _progressReport_PropertyChanged;

      if (IsReportUpdate)
      {
        // In update mode the category is taken from the full category list by the report's
        // NearbyCategoryId.
        Category = categoryService.AllCategories?.FirstOrDefault(c => c.CategoryId == progressReport.NearbyCategoryId).ToCategory();

        // An empty list, not null, leaves IsCategoriesLoaded false in update mode.
        Categories = new List<ICategorySelection>(0);
      }
      else
      {
        // For AuthorityId 629 only, an empty description is filled in with the resolved address,
        // if there is one.
        if (_configuration.AuthorityId == 629 && string.IsNullOrEmpty(_progressReport.Description) && !string.IsNullOrEmpty(_progressReport.ResolvedAddress))
        {
          _progressReport.Description = _progressReport.ResolvedAddress;
        }

        if (_progressReport?.AuthorityCategories?.Categories != null)
        {
          Categories = SetupCategorySelections(_progressReport.AuthorityCategories.Categories);
        }
      }
    }

    /// <summary>
    /// Maps report property names to this view model's notifications, and recomputes Categories
    /// when the authority categories change.
    /// </summary>
    private void _progressReport_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ProgressReport.AuthorityCategories))
      {
        if (_progressReport?.AuthorityCategories?.Categories != null)
        {
          Categories = SetupCategorySelections(_progressReport.AuthorityCategories.Categories);
        }
      }
      else if (e.PropertyName == nameof(ProgressReport.Addresses))
      {
        RaisePropertyChanged(() => Addresses);
      }
      else if (e.PropertyName == nameof(ProgressReport.RefreshingAuthorityCategories))
      {
        // Both values read RefreshingAuthorityCategories, so both must be refreshed when it flips.
        RaisePropertyChanged(() => CategoryButtonEnabled);
        RaisePropertyChanged(() => CategorySubTitleText);
      }
      else if (e.PropertyName == nameof(ProgressReport.Category))
      {
        RaisePropertyChanged(() => Category);
        RaisePropertyChanged(() => CategorySubTitleText);
        RaisePropertyChanged(() => CategoryButtonText);
        RaisePropertyChanged(() => Questions);
      }
    }

    /// <summary>
    /// MvvmCross passes in the navigation parameters here. They are stored for CategoryButtonText
    /// to use in update mode.
    /// </summary>
    public async Task Init(ReportUpdateDetails parameters)
    {
      reportUpdateDetails = parameters;
    }

    /// <summary>
    /// When the report has an asset, the list is narrowed to that asset's categories, in the
    /// asset's order. For example, asset ids [3, 7, 9] against categories {3, 9} give [3, 9]. If
    /// none of them match, all categories are kept.
    /// </summary>
    private IList<ICategorySelection> SetupCategorySelections(IList<Category> categories)
    {
      IList<Category> filteredCategories = new List<Category>();
      if (_progressReport.AssetId != null)
      {
        // First throws if no asset has the report's AssetId, so that asset must be in the asset
        // service.
        var asset = _assetService.Assets.First(a => a.AssetId == _progressReport.AssetId.Value);

        foreach (int categoryId in asset.CategoryIds)
        {
          if (categories.Any(c => c.Id == categoryId))
          {
            filteredCategories.Add(categories.First(c => c.Id == categoryId));
          }
        }

        // An asset that matches no category falls back to the full list, so the selector is never
        // emptied by the filter.
        if (!filteredCategories.Any())
          filteredCategories = categories;
      }
      else
      {
        filteredCategories = categories;
      }

      List<ICategorySelection> result = new List<ICategorySelection>();
      if (filteredCategories != null)
      {
        // Categories with no groups become direct single selections.
        result.AddRange(filteredCategories.Where(c => !c.CategoryGroups.Any()).Select(c => new CategorySelection(c, this)));

        // Each distinct group appears once, holding every filtered category that belongs to it. A
        // category in two groups shows up under both. Distinct uses the group type's own equality.
        result.AddRange(
            filteredCategories.Where(c => c.CategoryGroups.Any())
              .SelectMany(c => c.CategoryGroups)
              .Distinct()
              .Select(
                  group =>
                      new CategoryGroupSelection(group, filteredCategories.Where(c => c.CategoryGroups.Contains(group)))));

        // Single categories and groups are merged by Order. OrderBy is stable, so on a tie an
        // ungrouped category stays ahead of a group.
        result = result.OrderBy(cs => cs.Order).ToList();
      }

      return result;
    }

    /// <summary>
    /// ValidationInProgress is raised around the call so CanValidate disables the button while it
    /// runs, and is cleared even if the call throws.
    /// </summary>
    public async Task ValidateCommand()
    {
      ValidationInProgress = true;

      CanAssignToResult result;
      try
      {
        result = await _profileData.RetrieveCanAssignTo(AssignedTo, _device.DeviceId, _configuration.AppKey);
      }
      finally
      {
        ValidationInProgress = false;
      }

      // Both outcomes show the email returned by the check. Only the title and the template
      // differ, chosen by CanAssign.
      _messenger.Publish(
          result.CanAssign
              ? new MessageBoxMessage(this, Language_ValidateSuccess, string.Format(Language_EmailAssignedTo, result.Email))
              : new MessageBoxMessage(this, Language_ValidateFailure, string.Format(Language_EmailAssignedToFail, result.Email))
      );
    }

    public void NextPageCommand()
    {
      // Navigation is ignored while the report is still refreshing authority categories.
      if (_progressReport.RefreshingAuthorityCategories)
        return;

      ShowViewModel<SendViewModel>();
    }

    public void ShowWebPageCommand(string url)
    {
      _webBrowserService.ShowWebPage(string.Empty, url);
    }

    /// <summary>
    /// If no categories are loaded, a refresh starts instead of the selector. The refresh is not
    /// awaited, so the selector does not open when it ends. With categories loaded, and outside
    /// update mode, the message's Show flag sets whether the selector is visible.
    /// </summary>
    private void ShowCategoryListCommand(ShowCategoryList message)
    {
      if (!IsCategoriesLoaded)
      {
        RefreshCategoriesCommand();
      }
      else
      {
        if (!IsReportUpdate)
          ShowingCategorySelector = message.Show;
      }
    }

    /// <summary>
    /// This public overload always asks for the selector to be shown, through the same logic as
    /// messenger requests.
    /// </summary>
    public void ShowCategoryListCommand()
    {
      ShowCategoryListCommand(new ShowCategoryList(this, true));
    }

    /// <summary>
    /// The flag stops overlapping refreshes. A second call while one runs returns at once without
    /// waiting for it. The flag is cleared even if the refresh throws.
    /// </summary>
    public async Task RefreshCategoriesCommand()
    {
      // The check happens before the await, so a second call made while a refresh is running
      // returns a task that has already completed.
      if (RefreshingCategories)
        return;

      RefreshingCategories = true;

      try
      {
        await _progressReport.RefreshAuthorityCategories();

        // Refreshes the subtext that identifies where the data is from - and refreshes the report authority type
        RaisePropertyChanged(() => CategoryButtonText);
        RaisePropertyChanged(() => CategorySubTitleText);
        RaisePropertyChanged(() => ReportAuthority);
        RaisePropertyChanged(() => LastUpdated);

        // A page refresh message is published after the report has new categories, so listeners
        // can reload.
        _messenger.Publish(new DetailsPage_Refresh(this));
      }
      finally
      {
        RefreshingCategories = false;
      }
    }

    private MvxAsyncCommand<string> _refreshAddressesCommand;
    /// <summary>
    /// The command is created on first use and then cached, so every binding gets the same
    /// instance.
    /// </summary>
    public MvxAsyncCommand<string> RefreshAddressesCommand => _refreshAddressesCommand ??
                                                              (_refreshAddressesCommand = new MvxAsyncCommand<string>(async (postcode) =>
                                                              {
                                                                await _progressReport.RefreshAddresses(postcode);
                                                              }));

    private ReportDetailToShow _reportDetailToShow;
    public ReportDetailToShow ReportDetailToShow
    {
      get { return _reportDetailToShow; }
      set
      {
        _reportDetailToShow = value;
        RaisePropertyChanged(() => ReportDetailToShow);
      }
    }

    private MvxCommand<ReportDetailToShow> _showReportDetailCommand;
    /// <summary>
    /// The command only stores the chosen detail. Views react to the ReportDetailToShow
    /// notification.
    /// </summary>
    public MvxCommand<ReportDetailToShow> ShowReportDetailCommand =>
        _showReportDetailCommand ??
        (_showReportDetailCommand = new MvxCommand<ReportDetailToShow>((reportDetailToShow) =>
        {
          ReportDetailToShow = reportDetailToShow;
        }));
  }
}
