/*
 * Backs the stock-location report's filter popup: text fields and the description match mode write
 * straight through to the base class's Filter, and a multi-select dialog picks stock area
 * locations whose ids go into Filter.StockAreaLocationIds. InitViewData fills the match modes and
 * starts loading all stock area locations, and SelectSiteLocationCommand does nothing until that
 * list has arrived. The command records which list is being edited, builds one entry per offered
 * location marked with current selections, and raises an interaction request; only a confirmed
 * dialog updates the filter. ClearMultiSelection and CreateDefaultFilter also reset or seed the
 * location ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IStockModuleLocationReportFilterViewModel))]
    public sealed class StockModuleLocationReportFilterViewModel : ReportFilterSearchViewModel<StockReportStockLocationFilterDTO>, IStockModuleLocationReportFilterViewModel
    {
        #region private data members

        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Created once in the constructor and returned by SelectSiteLocationCommand, so bindings
        /// get the same command object each time.
        /// </summary>
        private readonly DelegateCommand _selectSiteLocationCommand;
        /// <summary>
        /// The Confirmation raised here carries a List&lt;SelectedItemViewModel&gt; as Content, and
        /// the confirmed callback casts Content back to that type, so the dialog must return that
        /// type.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Records which list the open dialog edits so the shared response handler can route the
        /// result; ShowSiteLocation sets it before raising.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Null until the asynchronous load started in InitViewData calls back.
        /// </summary>
        private IList<StockAreaLocationHeaderDTO> _siteLocationList;

        #region MultiSelectEnum

        /// <summary>
        /// With SiteLocationIds as the only member, HandleMultiSelectResponse has a single case.
        /// </summary>
        private enum MultiSelectEnum
        {
            SiteLocationIds = 0
        }


        #endregion MultiSelectEnum

        #endregion private data members

        #region constructor

        [ImportingConstructor]
        public StockModuleLocationReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectSiteLocationCommand = new DelegateCommand(ShowSiteLocation);

            _selectedItemRequest = new InteractionRequest<Confirmation>();

           
        }


        #endregion constructor

        #region public properties

        // Icommands
        public ICommand SelectSiteLocationCommand
        {
            get { return _selectSiteLocationCommand; }
        }

        public string Title
        {
            get { return "Stock Location Filter"; }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                // Writing only on change means reassigning the stored value raises no
                // PropertyChanged; the other filter properties follow the same pattern.
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string ProductCode
        {
            get { return Filter.ProductCode; }
            set
            {
                if (Filter.ProductCode != value)
                {
                    Filter.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public string GS1Code
        {
            get { return Filter.GS1Code; }
            set
            {
                if (Filter.GS1Code != value)
                {
                    Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
                }
            }
        }

        #endregion public properties

        #region public lists
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }
        #endregion public lists

        #region private methods

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes; a cancelled dialog leaves the filter
            // untouched.
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            }
            , confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // A value with no case falls through and the response is dropped.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.SiteLocationIds:
                    UpdateSiteLocationFilter(response);
                    break;
                
            }
        }

        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.StockAreaLocationIds = null;
                return;
            }

            if (Filter.StockAreaLocationIds != null && Filter.StockAreaLocationIds.Count == 0)
            {
                Filter.StockAreaLocationIds = null;
            }
        }

        /// <summary>
        /// Builds the location choices from the list loaded in InitViewData, so no dialog opens
        /// until that load has finished.
        /// </summary>
        private void ShowSiteLocation()
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (_siteLocationList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.SiteLocationIds;
            var helper = new List<SelectedItemViewModel>();
            // With IsShowInactive every location is offered; otherwise an inactive one is offered
            // only if its id is already in the filter, so it stays visible and can be unticked.
            // E.g. active A and inactive, selected B both appear, while inactive, unselected C is
            // skipped.
            if (IsShowInactive)
            {
                foreach (var item in _siteLocationList)
                {
                    helper.Add(new SelectedItemViewModel(item.LocationName, item.Id, item.IsActive));
                }
            }
            else
            {
                foreach (var item in _siteLocationList)
                {
                    if (!item.IsActive && (Filter == null || Filter.StockAreaLocationIds == null || !Filter.StockAreaLocationIds.Contains(item.Id)))
                        continue;

                    helper.Add(new SelectedItemViewModel(item.LocationName, item.Id, item.IsActive));
                }
            }

            // check if we need to mark something has selected
            if (Filter != null)
            {
                if (Filter.StockAreaLocationIds != null)
                {
                    // Matching is by Id, so an id in the filter with no location in the list marks
                    // nothing.
                    foreach (var item in helper.Where(x => Filter.StockAreaLocationIds.Contains(x.Id)))
                    {
                        item.IsSelected = true;
                    }
                }
            }

            ShowMultiSelect(helper, "Select Site Location");

        }

       

        /// <summary>
        /// A null response is ignored; otherwise the filter keeps only the ids of ticked entries,
        /// so confirming with nothing ticked stores an empty list rather than null.
        /// </summary>
        private void UpdateSiteLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Only ids present in the response survive, so a filter id that had no entry in
                // the dialog is dropped here.
                Filter.StockAreaLocationIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSiteLocationSelected);
            }
        }

        public bool IsSiteLocationSelected
        {
            // The null-conditional turns a null list into null > 0, which is false, so null and an
            // empty list both give false and one id gives true.
            get { return Filter.StockAreaLocationIds?.Count > 0; }
        }

        #endregion private methods

        #region baseclass methods

        protected override void InitViewData()
        {
            base.InitViewData();
           
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // Each InitViewData call starts a new load, and the callback replaces the whole list
            // with a fresh copy.
            _dataService.GetAllStockAreaLocations(list =>
            {
                _siteLocationList = new List<StockAreaLocationHeaderDTO>(list);

            }, true);

        }

        /// <summary>
        /// Only "SiteLocationIds" is handled: it sets the list to null rather than empty and
        /// refreshes IsSiteLocationSelected; any other id does nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "SiteLocationIds":
                    Filter.StockAreaLocationIds = null;
                    RaisePropertyChanged(() => IsSiteLocationSelected);
                    break;
              
                default:
                    break;
            }
        }


        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockModuleLocationReport;
        }

        protected override void CreateDefaultFilter(Action<StockReportStockLocationFilterDTO> callback)
        {
            // When the authorization service holds a stock area location and Filter's location
            // list is null or empty, that list becomes just that one id, e.g. an empty list
            // becomes one entry; an existing selection is kept. The filter passed to the lambda
            // then goes on to the callback.
            base.CreateDefaultFilter(filter =>
            {
                

                //default location
                if (AuthorizationService.StockAreaLocationId != null)
                {
                    if (Filter.StockAreaLocationIds == null || Filter.StockAreaLocationIds.Count() == 0)
                    {
                        Filter.StockAreaLocationIds = new List<Guid>();
                        Filter.StockAreaLocationIds.Add(AuthorizationService.StockAreaLocationId.Value);
                    }
                }
                callback(filter);
            });
        }


        #endregion baseclass methods


    }
}
