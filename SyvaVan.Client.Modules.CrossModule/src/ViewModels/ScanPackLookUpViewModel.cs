using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Models;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
  #region IScanPackLookUpViewModel

  /// <summary>
  /// Pack search dialog. It hands the chosen pack, and a lot number when one can be read from the
  /// scanned code, back through the event aggregator, or opens the pack's booking schedule. How it
  /// behaves depends on the "FromFunction" value it receives when navigated to.
  /// </summary>
  [Export(typeof(IScanPackLookUpViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class ScanPackLookUpViewModel
    : SearchResultsViewModel<ScanPackLookUpFilterDTO, PackScanLookUpResultDTO>, IScanPackLookUpViewModel
  {
    #region Fields 
    private DelegateCommand _scanPackCommand;
    private DelegateCommand _locateRecordCommand;
    private DelegateCommand _cancelCommand;
    private DelegateCommand _gridSelectCommand;
    private DelegateCommand _showPackBookingScheduleCommand;
    private bool _filterChanged;
    private string _searchedTextValue;
    private ScanPackLookUpFilterDTO scanfilter;
    private bool _isFocused;
    private bool _resetSearchToFirstPage;
    private bool _isHideExcludeNvalneNixableOption;
    private bool _isShowPackBookingScheduleButton;
    private bool _isHideOKButton;
    private string _fromFunction;
    private bool _dontAutoSelectSingleResult;
    private bool _isBookingScheduleSearch;
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ScanPackLookUpViewModel"/> class.
    /// </summary>
    [ImportingConstructor]
    public ScanPackLookUpViewModel()
    {
      // Create Commands
      _scanPackCommand = new DelegateCommand(ScanSelectedPackCommand, CanScanSelectedPack);
      _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
      // Grid selection runs the same action and can-execute check as the scan command.
      _gridSelectCommand = new DelegateCommand(ScanSelectedPackCommand, CanScanSelectedPack);
      _showPackBookingScheduleCommand = new DelegateCommand(ShowPackBookingSchedule, CanShowPackBookingSchedule);
      scanfilter = new ScanPackLookUpFilterDTO();
      _cancelCommand = new DelegateCommand(Cancel);

      ScannedCodeValidated = new InteractionRequest<Notification>();
     
    }
    #endregion
     
    #region Properties

    public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }
    /// <summary>
    /// Gets the view command
    /// </summary>
    public ICommand ScanPackCommand
    {
      get
      {
        return _scanPackCommand;
      }
    }

    public ICommand CancelCommand
    {
      get
      {
        return _cancelCommand;
      }
    }
     
    /// <summary>
    /// Gets the view command
    /// </summary>
    public ICommand LocateRecordCommand
    {
      get
      {
        return _locateRecordCommand;
      }
    }

    public ICommand GridSelectCommand
    {
      get
      {
        return _gridSelectCommand;
      }
    }

    /// <summary>
    /// Gets the view command
    /// </summary>
    public ICommand ShowPackBookingScheduleCommand
    {
      get
      {
        return _showPackBookingScheduleCommand;
      }
    }

    /// <summary>
    /// Gets the view Title
    /// </summary>
    public override string Title
    {
      get
      {
        return "Search Results";
      }
    }

    /// <summary>
    /// Returns true if the service has been hosted in a multi-site environment
    /// and multi-site capability has been enabled at the operator level.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1503:AvoidExcessiveComplexity", Justification = "This is actually more readable this way")]
    public bool IsMultiSite
    {
      get
      {
        return this.AuthorizationService.IsMultiSite && !this.AuthorizationService.IsFilterRestrictedToDefaultSite;
      }
    }

    /// <summary>
    /// Gets or sets the name of the item to search.
    /// </summary>
    public string SearchText
    {
      get
      {
        return this.Filter.SearchText;
      }
      set
      {
        if (this.Filter.SearchText != value)
        {
          this.Filter.SearchText = value;
          this.RaisePropertyChanged(() => SearchText);

          // Update command.
          _locateRecordCommand.RaiseCanExecuteChanged();

          // Editing the text makes the next search restart from page one, so an earlier page
          // number is not applied to the new criteria.
          _resetSearchToFirstPage = true;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether the search text input control is focused.
    /// </summary>
    public bool IsFocused
    {
      get
      {
        return _isFocused;
      }
      set
      {
        if (_isFocused != value)
        {
          _isFocused = value;
          RaisePropertyChanged(() => IsFocused);
        }
      }
    }

    /// <summary>
    /// Gets/sets whether the search should exclude non-trackable items.
    /// </summary>
    public bool ExcludeNvalneNixable
    {
      get
      {
        return this.Filter.ExcludeNvalneNixable.GetValueOrDefault();
      }
      set
      {
        // These flags are only changed once they are non-null. Navigation and searching default
        // them to false, so the checkbox has no effect before then.
        if (this.Filter.ExcludeNvalneNixable != null)
        {
          _filterChanged = true;
          this.Filter.ExcludeNvalneNixable = value;
          this.RaisePropertyChanged(() => ExcludeNvalneNixable);

          // Update command.
          _locateRecordCommand.RaiseCanExecuteChanged();

          _resetSearchToFirstPage = true;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether the search should span all sites when multi-site is enabled.
    /// </summary>
    public bool SearchAllSites
    {
      get
      {
        return this.Filter.SearchAllSites.GetValueOrDefault();
      }
      set
      {
        if (this.Filter.SearchAllSites != null)
        {
          _filterChanged = true;
          this.Filter.SearchAllSites = value;
          this.RaisePropertyChanged(() => SearchAllSites);

          // Update command.
          _locateRecordCommand.RaiseCanExecuteChanged();

          _resetSearchToFirstPage = true;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether ExcludeNvalneNixableOption is hidden.
    /// </summary>
    public bool IsHideExcludeNvalneNixableOption
    {
      get
      {
        return _isHideExcludeNvalneNixableOption;
      }
      set
      {
        if (_isHideExcludeNvalneNixableOption != value)
        {
          _isHideExcludeNvalneNixableOption = value;
          RaisePropertyChanged(() => IsHideExcludeNvalneNixableOption);

        }
      }
    }

    /// <summary>
    /// Gets/sets whether ShowPackBookingScheduleButton is shown.
    /// </summary>
    public bool IsShowPackBookingScheduleButton
    {
      get
      {
        return _isShowPackBookingScheduleButton;
      }
      set
      {
        if (_isShowPackBookingScheduleButton != value)
        {
          _isShowPackBookingScheduleButton = value;
          RaisePropertyChanged(() => IsShowPackBookingScheduleButton);

        }
      }
    }

    /// <summary>
    /// Gets/sets whether OKButton is hidden.
    /// </summary>
    public bool IsHideOKButton
    {
      get
      {
        return _isHideOKButton;
      }
      set
      {
        if (_isHideOKButton != value)
        {
          _isHideOKButton = value;
          RaisePropertyChanged(() => IsHideOKButton);

        }
      }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns true if the filter data is valid and the button can be clicked.
    /// </summary>
    private bool CanLocateRecord()
    {
      // A search is allowed with at least two characters of text, or after a filter option has
      // been changed. For example, "A" alone is rejected, but "A" with ExcludeNvalneNixable toggled
      // is accepted.
      if ((this.Filter != null
        && this.Filter.SearchText != null
        && this.Filter.SearchText.Length > 1)
        || _filterChanged)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Runs the search.
    /// </summary>
    private void LocateRecCommand()
    {
      if (this.CanLocateRecord() == false)
      {
        // Should not happen.
        throw new InvalidOperationException();
      }

      // The page is reset only when the text or a filter option has changed since the last search,
      // so paging through the same results keeps its page.
      if (_resetSearchToFirstPage == true)
      {
        // Reset to 1st result page since the scan has been changed.
        this.Filter.PageNumber = 1;
        RaisePropertyChanged(() => PageNumber);
        _resetSearchToFirstPage = false;
      }

      base.Search();
    }

    private bool CanScanSelectedPack()
    {
      return this.SelectedResult != null;
    }

    /// <summary>
    /// Returns the selected pack to the caller.
    /// </summary>
    private void ScanSelectedPackCommand()
    {
      if (this.CanScanSelectedPack() == false)
      {
        // Should not happen.
        throw new InvalidOperationException();
      }


      // Booking-schedule searches open the schedule instead of returning a pack, and they publish
      // no result.
      if (_isBookingScheduleSearch)
      {
        ShowPackBookingSchedule();
        return;
      }

      var returnDTO = new ScanPackLookUpResultDTO() { Id = this.SelectedResult.Id };
      // Precedence for the returned code is GIAI first, then UniqueCode, then UserCode.
      if (string.IsNullOrWhiteSpace(SelectedResult.GIAI))
      {
        // Not an SPD SET so use the pack GIAI or user code
        if (string.IsNullOrWhiteSpace(SelectedResult.UniqueCode))
        {
          returnDTO.UniqueCode = SelectedResult.UserCode;
        }
        else
        {
          returnDTO.UniqueCode = SelectedResult.UniqueCode;
        }
      }
      else
      {
        returnDTO.UniqueCode = SelectedResult.GIAI;
      }

      // The text captured when the search was sent is split into a code and a trailing five-digit
      // lot. For example, "ABC123" + "00042" gives the code "ABC123" and lot 42. The lot is only
      // taken if the code part matches the selected pack and the last five characters parse as an
      // integer. Otherwise LotNumber keeps its default value.
      if (_searchedTextValue != null && _searchedTextValue.Length > 5)
      {
        // This may a combination of GIAI + 5-digit LotNumber
        int len = _searchedTextValue.Length;
        string giai = _searchedTextValue.Substring(0, len - 5);

        if (giai == SelectedResult.UniqueCode || giai == SelectedResult.GIAI)
        {
          int lotNumber = 0;

          if (Int32.TryParse(_searchedTextValue.Substring(len - 5, 5), out lotNumber))
            returnDTO.LotNumber = lotNumber;
        }
      }

      // Close the view.
      this.GoBack();

      // The result is published after GoBack, so subscribers get it once the dialog has been
      // navigated away from.
      EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Publish(returnDTO);
    }

    private bool CanShowPackBookingSchedule()
    {
      return this.SelectedResult != null;
    }
     
    /// <summary>
    /// Navigates to the booking pack schedule view.
    /// </summary>
    private void ShowPackBookingSchedule()
    {
      if (this.CanShowPackBookingSchedule() == false)
      {
        throw new InvalidOperationException();
      }

      UriQuery query = new UriQuery();
      query.Add("id", this.SelectedResult.Id.ToString());
      NavigateToView("PopupRegion", "BookingPackScheduleView", query, null);

    }

    /// <summary>
    /// Method called when the cancel button has been pressed.
    /// </summary>
    private void Cancel()
    {
      // Notify that the dialog should be cancelled
      if (!_isBookingScheduleSearch)
      {
        this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Publish(null);
      }
      this.GoBack();
    }

    /// <summary>
    /// Check if the search return nothing
    /// </summary>
    private void CheckSearchResults()
    {
      // When there are no results, focus returns to the search box once the message is closed,
      // ready for a rescan.
      if (Results == null || Results.Count == 0)
      {
        // Present a message
        RaiseNotificationRequest(@"Search Results", string.Format("No items with search criteria {0} found in the correct position for this process", SearchText), () =>
        {
          IsFocused = true;  
        } );
      }
      else if (Results.Count == 1 && !_dontAutoSelectSingleResult && Filter.PageNumber <= 1)
      {
        SelectedResult = Results.First();
        this.ScanSelectedPackCommand();
      }
      // This is raised after every search, including empty or auto-selected ones.
      ScannedCodeValidated.Raise(new Notification());
    }

    #endregion

    #region SearchResultsViewModel Overrides 

    /// <summary>
    /// Gets a value indicating initial search should be performed
    /// </summary>
    public override bool PerformInitialSearch
    {
      get { return false; }
    }

    /// <summary>
    /// Method invoked to retrieve search results using the specified filter information.
    /// </summary>
    /// <param name="callback">Method to invoke upon search completion</param>
    protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<PackScanLookUpResultDTO>> callback)
    {

      // The fixed criteria from the caller's region context are copied in before every request.
      // They survive filter resets this way, but a null context makes this throw.
      this.Filter.PackStatus = this.scanfilter.PackStatus;
      this.Filter.IsTrackable = this.scanfilter.IsTrackable;
      this.Filter.AddedPackIds = this.scanfilter.AddedPackIds;
      this.Filter.IsScopeOnly = this.scanfilter.IsScopeOnly;
      // The text is captured here so the lot number split works on exactly what was searched, even
      // if the box is edited later.
      _searchedTextValue = this.Filter.SearchText;

      if (this.Filter.ExcludeNvalneNixable == null)
      {
        // by default the search will include non-trackable items
        this.Filter.ExcludeNvalneNixable = false;
      }

      if (this.Filter.SearchAllSites == null)
      {
        // by default the search will not span multiple sites
        this.Filter.SearchAllSites = false;
      }

      this.DataService.DispatchRequest<Common.Requests.Inventory.ScanPackLookUpViewRequest, Common.Responses.Inventory.PackScanLookupResponse>(
        new Common.Requests.Inventory.ScanPackLookUpViewRequest { EntityFilter = this.Filter },
        response =>
        {

          // The base class gets the results first, so Results is already filled when
          // CheckSearchResults reads it.
          callback(response);
          
          // Check if the scanned GIAI is found in the list of records returned by search          
          CheckSearchResults();
        });
    }
    #endregion
     
    #region IViewModel

    /// <summary>
    /// Method invoked when navigation to the view model is requested.
    /// </summary>
    /// <param name="navigationContext">Navigation context</param>
    /// <param name="callback">Method to invoke once initialization is complete</param>
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      // The text is cleared first. This also sets the first-page reset flag, so the first search
      // starts at page one.
      SearchText = string.Empty;
      IsFocused = true;
      // This is a null when the region context is not a ScanPackLookUpFilterDTO, and
      // DispatchSearchRequest then fails.
      scanfilter = navigationContext.NavigationService.Region.Context as ScanPackLookUpFilterDTO;
      _fromFunction = GetValueFromContext("FromFunction");

      // Every flag is reset before the switch, so an unknown or missing "FromFunction" gives the
      // plain selection mode.
      IsHideExcludeNvalneNixableOption = false;
      IsShowPackBookingScheduleButton = false;
      _dontAutoSelectSingleResult = false;
      IsHideOKButton = false;
      _isBookingScheduleSearch = false;
      
      switch (_fromFunction)
      {
        case "MultiLabel":
          IsHideExcludeNvalneNixableOption = true;
          break;
        // Booking module mode is browse-only: there is no OK button, no auto-selection, and
        // choosing a pack opens its schedule.
        case "BookingModule":
          IsHideExcludeNvalneNixableOption = true;
          IsShowPackBookingScheduleButton = true;
          _dontAutoSelectSingleResult = true;
          IsHideOKButton = true;
          _isBookingScheduleSearch = true;
          break;
        // Booking details mode still returns the selected pack, but it also offers the schedule
        // button and requires an explicit choice.
        case "BookingDetails":
          IsShowPackBookingScheduleButton = true;
          IsHideExcludeNvalneNixableOption = true;
          _dontAutoSelectSingleResult = true;
          break;        
      }

      // Null flags are defaulted here so the ExcludeNvalneNixable and SearchAllSites setters, which
      // ignore null, work from the start.
      if (this.Filter.ExcludeNvalneNixable == null)
      {
        this.Filter.ExcludeNvalneNixable = false;
      }

      if (this.Filter.SearchAllSites == null)
      {
        this.Filter.SearchAllSites = false;
      }


      base.OnNavigatedToView(navigationContext, () =>
      {
        callback();
      });
    }

    /// <summary>
    /// Creates the default search filter.
    /// </summary>
    /// <param name="callback">The method to invoke when the search filter has been created.</param>
    protected override void CreateDefaultFilter(Action<ScanPackLookUpFilterDTO> callback)
    {
      base.CreateDefaultFilter((ScanPackLookUpFilterDTO filter) =>
      {
        // Filter has been created.
        callback(filter);
      });
    }
    #endregion

    /// <summary>
    /// Method called when the selected result changes, this can be overriden to manipulate
    /// the command states etc
    /// </summary>
    protected override void OnSelectedResultChanged()
    {
      base.OnSelectedResultChanged();

      // Update commands.
      _scanPackCommand.RaiseCanExecuteChanged();
      _gridSelectCommand.RaiseCanExecuteChanged();
      _showPackBookingScheduleCommand.RaiseCanExecuteChanged();
    }
  }
  #endregion
}
