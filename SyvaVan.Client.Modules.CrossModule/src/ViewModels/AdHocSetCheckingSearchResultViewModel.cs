using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
  /// <summary>
  /// view model for the AdHocSetCheckingSearchResultView.
  /// </summary>
  [Export(typeof(IAdHocSetCheckingSearchResultViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  internal class AdHocSetCheckingSearchResultViewModel : SearchResultsViewModel<SetCheckingPackFilterDTO, PackHeaderDTO>, IAdHocSetCheckingSearchResultViewModel
  {
    /// <summary>
    /// The ad hoc set check command
    /// </summary>
    private DelegateCommand _adHocSetCheckCommand;

    /// <summary>
    /// The locate record search command
    /// </summary>
    private DelegateCommand _locateRecordCommand;

    /// <summary>
    /// The grid select command
    /// </summary>
    private DelegateCommand _gridSelectCommand;

    /// <summary>
    /// The reset search to first page
    /// </summary>
    private bool _resetSearchToFirstPage;

    /// <summary>
    /// The filter changed.
    /// </summary>
    private bool _filterChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdHocSetCheckingSearchResultViewModel" /> class.
    /// </summary>
    /// <param name="eventAggregator">The event aggregator.</param>
    [ImportingConstructor]
    public AdHocSetCheckingSearchResultViewModel(IEventAggregator eventAggregator)
    {
      this._locateRecordCommand = new DelegateCommand(this.LocateRecCommand, this.CanLocateRecord);
      this._adHocSetCheckCommand = new DelegateCommand(this.OnAdHocSetCheckCommand, this.CanAdHocSetCheck);
      // Grid selection runs the check command and needs a selected row, as that command does.
      this._gridSelectCommand = new DelegateCommand(this.OnAdHocSetCheckCommand, this.CanAdHocSetCheck);
    }

    /// <summary>Gets the title of the view.</summary>
    /// <value><see cref="string" />.</value>
    public override string Title => "Search Results";

    /// <summary>
    /// Gets the ad hoc set check command.
    /// </summary>
    /// <value>The ad hoc set check command.</value>
    public ICommand AdHocSetCheckCommand => this._adHocSetCheckCommand;

    /// <summary>
    /// Gets the locate record command.
    /// </summary>
    /// <value>The locate record command.</value>
    public ICommand LocateRecordCommand => this._locateRecordCommand;

    /// <summary>
    /// Gets the grid select command.
    /// </summary>
    /// <value>The grid select command.</value>
    public ICommand GridSelectCommand => this._gridSelectCommand;

    /// <summary>
    /// Gets a value indicating whether this instance is multi site.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is multi site; otherwise, <c>false</c>.
    /// </value>
    public bool IsMultiSite => this.AuthorizationService.IsMultiSite;

    /// <summary>
    /// Gets or sets the search text.
    /// </summary>
    /// <value>The search text.</value>
    public string SearchText
    {
      get
      {
        return this.Filter.QuickFind;
      }

      set
      {
        if (this.Filter.QuickFind != value)
        {
          this.Filter.QuickFind = value;
          this.RaisePropertyChanged(() => this.SearchText);

          this._locateRecordCommand.RaiseCanExecuteChanged();
          // A changed quick-find text sends the next search back to page 1, so old paging does not
          // apply to new text.
          this._resetSearchToFirstPage = true;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to exclude non trackable.
    /// </summary>
    /// <value>A value indicating whether to exclude non trackable.</value>
    public bool ExcludeNvalneNixable
    {
      get
      {
        return this.Filter.ExcludeNvalneNixable.GetValueOrDefault();
      }

      set
      {
        // The flag is only stored once the default filter has set it, which CreateDefaultFilter
        // does by starting it as false.
        if (this.Filter.ExcludeNvalneNixable.HasValue)
        {
          // Marks the filter as changed so searching is allowed even without quick-find text.
          this._filterChanged = true;
          this.Filter.ExcludeNvalneNixable = value;
          this.RaisePropertyChanged(() => this.ExcludeNvalneNixable);
          this._locateRecordCommand.RaiseCanExecuteChanged();
          this._resetSearchToFirstPage = true;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [search all sites].
    /// </summary>
    /// <value><c>true</c> if [search all sites]; otherwise, <c>false</c>.</value>
    public bool SearchAllSites
    {
      get
      {
        return this.Filter.SearchAllSites.GetValueOrDefault();
      }

      set
      {
        if (this.Filter.SearchAllSites.HasValue)
        {
          this._filterChanged = true;
          this.Filter.SearchAllSites = value;
          this.RaisePropertyChanged(() => this.SearchAllSites);
          this._locateRecordCommand.RaiseCanExecuteChanged();
          this._resetSearchToFirstPage = true;
        }
      }
    }

    /// <summary>
    /// Determines whether this instance [can ad hoc set check].
    /// </summary>
    /// <returns>
    /// true if this instance [can ad hoc set check]; otherwise, false.
    /// </returns>
    private bool CanAdHocSetCheck()
    {
      return this.SelectedResult != null;
    }

    /// <summary>
    /// Handler for Ad hoc set check command
    /// </summary>
    private void OnAdHocSetCheckCommand()
    {
      if (!this.CanAdHocSetCheck())
      {
        throw new InvalidOperationException();
      }

      // This view is closed before the check view opens in the popup region. SelectedResult is
      // read after GoBack, so it must still be valid at that point.
      this.GoBack();

      UriQuery uriQuery = new UriQuery();
      uriQuery.Add("id", this.SelectedResult.Id.ToString());
      this.NavigateToView("PopupRegion", "AdHocSetCheckView", uriQuery);
    }

    /// <summary>
    /// determines whether this instance [can locate record].
    /// </summary>
    /// <returns>
    /// true if this instance [can locate record]; otherwise, false.
    /// </returns>
    private bool CanLocateRecord()
    {
      // Searching needs at least 2 characters of quick-find text, e.g. "ab" but not "a", unless a
      // checkbox filter has been changed.
      if ((this.Filter != null && this.Filter.QuickFind != null && this.Filter.QuickFind.Length > 1) || this._filterChanged == true)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Locates the rec command
    /// </summary>
    private void LocateRecCommand()
    {
      if (!this.CanLocateRecord())
      {
        throw new InvalidOperationException();
      }

      ////Reset the page number if the quick find has been changed by the search this should not happen if it name property change has not fired.
      if (this._resetSearchToFirstPage)
      {
        this.Filter.PageNumber = 1;
        this.RaisePropertyChanged(() => this.PageNumber);
        this._resetSearchToFirstPage = false;
      }

      this.Search();
    }

    /// <summary>
    /// Checks the results of a search, if only one result exists the even is called as if the user has double clicked on the record
    /// </summary>
    private void CheckResults()
    {
      if (this.Results == null || this.Results.Count == 0)
      {
        // No result raises a notification that quotes the search text. Exactly one result is
        // opened directly, as if it had been double-clicked.
        this.RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any items at the correct position", this.Filter.QuickFind));
      }
      else if (this.Results.Count == 1 && this.Filter.PageNumber <= 1)
      {
        this.SelectedResult = this.Results.First();
        this.OnAdHocSetCheckCommand();
      }
    }

    /// <summary>
    /// Gets a value indicating whether perform initial search.
    /// </summary>
    public override bool PerformInitialSearch => false;

    /// <inheritdoc />
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      base.OnNavigatedToView(navigationContext, callback);
    }

    /// <summary>
    /// Creates the default filter.
    /// </summary>
    /// <param name="callback">The call back.</param>
    protected override void CreateDefaultFilter(Action<SetCheckingPackFilterDTO> callback)
    {
      base.CreateDefaultFilter((filter) =>
      {
        // Both flags start as false rather than null, so their setters will accept later changes.
        filter.ExcludeNvalneNixable = false;
        filter.SearchAllSites = false;
        callback(filter);
      });
    }

    /// <summary>
    /// Dispatches the search request.
    /// </summary>
    /// <param name="callback">The call back.</param>
    protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
    {
      var request = new SearchSetCheckingPackRequest { EntityFilter = this.Filter };
      this.DataService.DispatchRequest<SearchSetCheckingPackRequest, PackSearchResponse>(request, (response) =>
      {
        callback(response);
        // This runs after the base callback has filled Results, so the check sees the new page.
        this.CheckResults();
      });
    }

    /// <summary>
    /// Called when [selected result changed].
    /// </summary>
    protected override void OnSelectedResultChanged()
    {
      base.OnSelectedResultChanged();
      this._adHocSetCheckCommand.RaiseCanExecuteChanged();
      this._gridSelectCommand.RaiseCanExecuteChanged();
    }
  }
}
