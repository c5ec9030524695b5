/*
 * Lets a user search packs by quick-find text and pick one or more results to add as consultant
 * preferences. Navigation supplies the add type and the ids of packs already held, and those ids
 * are excluded from every search request. Changing the text marks the next locate to restart at
 * page one. The locate command then runs the inherited Search, whose request is built in
 * DispatchSearchRequest. Picking results turns each into a ConsultantPreferencePackDTO carrying
 * the current standby flag, publishes the list through PackConsultantPreferenceSearchEvent and
 * navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false has Prism remove the view from its region once it is deactivated.
    /// </summary>
    [Export(typeof(IConsultantPreferencesSearchPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ConsultantPreferencesSearchPackViewModel : SearchResultsViewModel<LocatePackFilterDTO, LocatePackResultDTO>,
                            IConsultantPreferencesSearchPackViewModel
    {
        private DelegateCommand _selectPackCommand;
        private DelegateCommand _doubleClickCommand;
        private DelegateCommand _locateRecordCommand;
        /// <summary>
        /// Set when the search text changes and cleared by the next locate after it has put the
        /// filter back on page 1.
        /// </summary>
        private bool _resetSearchToFirstPage;
        private bool _isStandby;
        /// <summary>
        /// Pack ids read from the navigation context and copied into the filter's exclusion list on
        /// each request, so packs already added are not offered again.
        /// </summary>
        IList<Guid> _existingPackIds;
        /// <summary>
        /// Parsed from the "AddType" navigation parameter; only IsPreferred reads it.
        /// </summary>
        private ConsultantPreferenceRequestTypeEnum _addType;
        [ImportingConstructor]
        public ConsultantPreferencesSearchPackViewModel(IEventAggregator eventAggregator)
        { 
            // The locate command is enabled only when CanLocateRecord sees at least two characters
            // of search text.
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Re-evaluated whenever the selection changes, through OnSelectedResultChanged.
            _selectPackCommand = new DelegateCommand(SelectPack, CanSelectPack); 
            // Double-click adds only the row under the cursor, and is ignored when nothing is
            // selected.
            _doubleClickCommand = new DelegateCommand(SelectSinglePack);

            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #region IDisplayerViewModel Members
        public override string Title
        {
            get { return "Search Results"; }
        }

        public System.Windows.Input.ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand; }
        }

        public System.Windows.Input.ICommand SelectPackCommand
        {
            get { return _selectPackCommand; }
        }

        public bool IsMultiSite { get { return AuthorizationService.IsMultiSite; } }

        public string SearchText
        {
            get 
            {
                return Filter.QuickFind;
            }
            set
            {
                // Assigning the same text again neither resets paging nor raises notifications.
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    // Locate availability depends on the length of QuickFind, so it must be
                    // re-queried after every text change.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        public bool IsStandby 
        {
            get{ return _isStandby; }
            set 
            {
                if (_isStandby != value)
                {
                    _isStandby = value;
                    RaisePropertyChanged(() => IsStandby);
                }
            }
        }

        public bool IsPreferred 
        {
            // True only for the Preference add type; any other value reads false.
            get { return _addType == ConsultantPreferenceRequestTypeEnum.Preference; }
        }
        #endregion
        #region ISearchPackViewModel Members
        public int MaximumRecordsPerPage
        {
            get
            { 
               // Stored on the filter itself, so the page size travels with each search request.
               return Filter.PageSize;
            }
            set
            {
                if(Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// Public so the command and the publish path share one check; a null selection counts as
        /// nothing selected.
        /// </summary>
        public bool CanSelectPack()
        {
            return SelectedResults != null &&
                   SelectedResults.Count() > 0;
        }

        private void SelectPack()
        {
            if (!CanSelectPack())
            {
                // SelectPackCommand's can-execute uses the same check, so this throw is reached
                // only when the command is executed directly.
                throw new InvalidOperationException();
            }
            
            SelectPackPublish(SelectedResults.ToList());
        }

        private void SelectSinglePack()
        {
            if (SelectedResult == null || !CanSelectPack())
            {
                return;
            }
            var packResults = new List<LocatePackResultDTO> { SelectedResult };
            SelectPackPublish(packResults);
        }

        private void SelectPackPublish(IList<LocatePackResultDTO> packs)
        {
            if (!CanSelectPack())
            {
                throw new InvalidOperationException();
            }

            // Each selected result becomes one DTO. UniqueCode maps to Code and PackItemType to
            // TrayType, and the single IsStandby toggle applies to the whole batch: two rows
            // picked with standby ticked yield two DTOs, both standby.
            IList<ConsultantPreferencePackDTO> consultantPreferencePacks = new List<ConsultantPreferencePackDTO>();

            foreach (var packResult in packs)
            {
                consultantPreferencePacks.Add(new ConsultantPreferencePackDTO
                {
                    Id = packResult.pack.Id,
                    UserCode = packResult.pack.UserCode,
                    Code = packResult.pack.UniqueCode,
                    GIAI = packResult.pack.GIAI,
                    Description = packResult.pack.Description,
                    TrayType = packResult.pack.PackItemType,
                    Speciality = packResult.pack.Speciality,
                    DefaultTransferPoint = packResult.pack.DefaultTransferPoint,
                    IsStandby = IsStandby
                });
            }

            // The list goes to subscribers of the event and the view then navigates back, so no
            // further selection happens here after a publish.
            EventAggregator.GetEvent<PackConsultantPreferenceSearchEvent>().Publish(consultantPreferencePacks);

            GoBack();
        }
        #endregion 
        #region ILocatePackViewModel Members
        public InteractionRequest<Notification> ScannedCodeValidated
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }


        private bool CanLocateRecord()
        {
            // A null filter or null text gives false. For example, "a" gives false and "ab" gives
            // true.
            if (Filter != null && 
                Filter.QuickFind != null &&
                Filter.QuickFind.Length > 1)
            {
                return true;
            }
            return false;
        }


        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }
            // For example, on page 3, typing new text and locating searches page 1. Paging between
            // pages leaves the flag clear, so the page is kept.
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                // PageNumber is changed on the filter directly, so the change must be announced by
                // hand.
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            Search();
        }

        private void NoSearchResultMsg()
        {
            // Results has already been cleared by DispatchSearchRequest, so after an empty
            // response this always shows the message.
            if ( Results == null || Results.Count == 0)
            {
                RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any trackable items at the correct position", Filter.QuickFind));
            }
        }
        private void UpdateOffsitePositionDescription(IList<LocatePackResultDTO> packs)
        {
            foreach(LocatePackResultDTO iPackDTO in packs)
            {
                // Overwrites each result's Position in place with the off-site description before
                // the results are handed on.
                iPackDTO.pack.Position = iPackDTO.pack.OffSitePositionDesc;
            }
        }
        #endregion  
        /// <summary>
        /// Nothing is searched on arrival; the user must enter text and locate.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Enum.Parse throws if the parameter is not a member name of the enum.
            _addType = (ConsultantPreferenceRequestTypeEnum)Enum.Parse(typeof(ConsultantPreferenceRequestTypeEnum), navigationContext.Parameters["AddType"]);
            RaisePropertyChanged(() => IsPreferred);
            _existingPackIds = GetMultipleIdsFromContext(navigationContext);
            // Going through the property clears any earlier text and, when the text was non-empty,
            // arms the page-one reset.
            SearchText = string.Empty;
            IsStandby = false;
            RaisePropertyChanged(() => IsStandby);
            
            // The base call comes last so the add type, exclusions and cleared inputs are in place
            // before it runs.
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LocatePackResultDTO>> callback)
        {
            // Cleared before the request so stale rows never outlive a new search, even one that
            // finds nothing.
            if (Results != null)
            {
                Results.Clear();
            }

            // A fresh list on each request keeps exclusions from piling up across repeated
            // searches.
            Filter.ExcludedPackIds = new List<Guid>();
            if (_existingPackIds != null)
            {
                Filter.ExcludedPackIds.AddRange(_existingPackIds);
            }
            Filter.IsMultisite = IsMultiSite;
            Filter.IsSearchFromOffiteModule = AuthorizationService.IsOffsiteModule;

            DataService.DispatchRequest<LocatePackRequest, PackLocateResponse>(
                new LocatePackRequest { EntityFilter = Filter },
                response =>
                {
                    // With zero entities the callback is never invoked; the user gets the
                    // no-results message instead.
                    if (response.Entities.Count == 0)
                    {
                        NoSearchResultMsg();
                        return;
                    }
                    else
                    {
                        if (AuthorizationService.IsOffsiteModule)
                        {
                            UpdateOffsitePositionDescription(response.Entities);
                        }

                        callback(response);
                    }
                });
        }

        protected override void CreateDefaultFilter(Action<LocatePackFilterDTO> callback)
        {
            
            // Starts from the base default filter, then limits the search to the current site
            // while covering all transfer points.
            base.CreateDefaultFilter(filter =>
            {
                filter.ExcludeNvalneNixable = true;
                filter.SearchAllSites = false;
                filter.SearchAllTransferPoints = true;

                callback(filter);
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Keeps SelectPackCommand's enabled state in step with the new selection.
            _selectPackCommand.RaiseCanExecuteChanged();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Filter can still be null when the view activates before a filter has been created,
            // so the page size is only set once paging applies.
            if(Filter != null && Filter.IsPagingRequired) 
            {
                MaximumRecordsPerPage = SettingService.GetSystemSetting<int>(SystemSettingEnum.FilterMaximumRecordsPerPage);
            }

        }
    }
}
