/*
 * Backs the procedure filter popup, whose Code, Description, IncludeInactive and page-size
 * properties read and write straight through to the ProcedureFilterDTO held in Filter, raising
 * change notifications only when a value really changes. Chapter and speciality choices share one
 * multi-select dialog. ShowChapter or ShowSpeciality builds SelectedItemViewModel rows from lookup
 * lists loaded in InitViewData, ticks the ids already in the filter, records which field is open
 * in _selectedItemEnum and raises SelectedItemRequest. On confirmation the ticked ids are written
 * back to the filter. Before a search, empty id lists are turned into null, and
 * ClearMultiSelection nulls one list by its field name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Procedure filter view model
    /// </summary>
    [Export(typeof(IProcedureFilterViewModel))]
    public class ProcedureFilterViewModel : EditFilterSearchViewModel<ProcedureFilterDTO>, IProcedureFilterViewModel
    {
        /// <summary>
        /// Used only in InitViewData, to fetch the chapter and speciality lookup lists.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Both commands are created with no can-execute delegate, so they are always enabled;
        /// ShowChapter and ShowSpeciality guard themselves by returning early until their lookup
        /// list has loaded.
        /// </summary>
        private DelegateCommand _selectChapterCommand;
        private DelegateCommand _selectSpecialityCommand;
        /// <summary>
        /// Copies of the lookup lists sorted by Description, assigned asynchronously by the
        /// data-service callbacks started in InitViewData; they stay null until their callback
        /// runs.
        /// </summary>
        private IEnumerable<LookupHeaderDTO> _chapterList;
        private IEnumerable<LookupHeaderDTO> _specialityList;
        /// <summary>
        /// Enumeration for multi selects
        /// </summary>
        private enum MultiSelectEnum
        {
            /// <summary>
            /// Chapter is the first member and so the default value, which means _selectedItemEnum
            /// reads as Chapter before any dialog has been opened.
            /// </summary>
            Chapter,
            Speciality,
        }

        /// <summary>
        /// Written just before a dialog is raised and read only when it is confirmed, so the value
        /// held at confirmation time decides which filter field receives the response.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// A single request object serves both dialogs; the view binds to it through
        /// SelectedItemRequest, and the dialog title tells the two uses apart.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Set from navigation in OnNavigatedToView; InitViewData reads it to decide whether to
        /// request the lookup lists.
        /// </summary>
        private bool _isLoanKitView;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public ProcedureFilterViewModel(ILookupsDataService dataService)
            : base()
        {
            _dataService = dataService;
            _selectChapterCommand = new DelegateCommand(ShowChapter);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        /// <summary>
        /// Select Chapter command
        /// </summary>
        public ICommand SelectChapterCommand
        {
            get { return _selectChapterCommand; }
        }


        /// <summary>
        /// Select Speciality command
        /// </summary>
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        /// <summary>
        /// View title
        /// </summary>
        public string Title
        {
            get { return "Procedure Filter"; }

        }

        /// <summary>
        /// Include Inactive
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // State lives in the Filter DTO itself rather than in a field; the equality guard
                // keeps PropertyChanged from firing when a binding writes back the value it
                // already holds.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }
        /// <summary>
        /// Code
        /// </summary>
        public string Code
        {
            get { return Filter.Code; }
            set
            {
                if (Filter.Code != value)
                {
                    Filter.Code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }
        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Backed by the filter's PageSize, so the page size chosen here travels with the filter
        /// DTO.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return base.Filter.PageSize; }
            set
            {
                if (base.Filter.PageSize != value)
                {
                    base.Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// Kept on the view model, not on the filter; it is true only when navigation supplied
        /// FromFunction equal to "LoanKit".
        /// </summary>
        public bool IsLoanKitView
        {
            get { return _isLoanKitView; }
            set
            {
                if (_isLoanKitView != value)
                {
                    _isLoanKitView = value;
                    RaisePropertyChanged(() => IsLoanKitView);
                }
            }
        }

        /// <summary>
        /// Interaction request for multi etc selects
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Show multi select dialog
        /// </summary>
        /// <param name="content"></param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // Content carries the row list to the dialog and back, and the callback casts it to
            // List<SelectedItemViewModel>, so the dialog must return that type in Content. If the
            // user cancels, nothing is written and the filter stays as it was.
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Handle multi select response
        /// </summary>
        /// <param name="response"></param>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes the response to the field recorded by ShowChapter or ShowSpeciality when the
            // dialog was opened.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Chapter:
                    UpdateChapterFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Reset any multi site selection lists - either null the lists or null those that have no selected values
        /// </summary>
        /// <param name="fullReset"></param>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // With no filter there is nothing to reset.
            if (Filter == null)
            {
                return;
            }
            // A full reset nulls both lists; otherwise only lists that exist but are empty are
            // nulled, so lists holding ids survive.
            if (fullReset)
            {
                Filter.ChapterIds = null;
                Filter.SpecialityIds = null;
            }
            else
            {
                // Example: ChapterIds empty and SpecialityIds {3} end as ChapterIds null and
                // SpecialityIds {3}.
                if (Filter.ChapterIds != null && Filter.ChapterIds.Count == 0)
                    Filter.ChapterIds = null;
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                    Filter.SpecialityIds = null;
            }
        }

        /// <summary>
        /// Show Chapter multi select dialog
        /// </summary>
        private void ShowChapter()
        {
            // Until the list has arrived (and never in the loan-kit view) no dialog is shown.
            if (_chapterList == null)
            {
                return;
            }
            // Recorded before raising the dialog, so the confirmation callback knows to update
            // ChapterIds.
            _selectedItemEnum = MultiSelectEnum.Chapter;
            // A fresh row list is built on every open, so ticks made in a cancelled dialog are
            // lost and the rows always reflect the filter.
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            foreach (LookupHeaderDTO item in _chapterList)
            {
                list.Add(new SelectedItemViewModel(item));
            }
            // Rows whose Id is already in ChapterIds start ticked. An id in the filter with no
            // matching lookup row gets no row, and it is dropped on confirmation, because only
            // ticked rows are written back.
            if (Filter != null && Filter.ChapterIds != null)
                foreach (SelectedItemViewModel item in list.Where(x => Filter.ChapterIds.Contains(x.Id)))
                    item.IsSelected = true;
            ShowMultiSelect(list, "Select Chapter");
        }

        /// <summary>
        /// Update the Chapter filter
        /// </summary>
        /// <param name="response"></param>
        private void UpdateChapterFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the ticked ids in lookup (Description) order. With
                // nothing ticked this gives an empty list rather than null; IsChapterSelected
                // reads that as no selection, and Search later turns it into null.
                Filter.ChapterIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsChapterSelected);
            }
        }

        /// <summary>
        /// Is Chapter selected - used to determine whether to display Chapter Some or All button
        /// </summary>
        public Boolean IsChapterSelected
        {
            get
            {
                // Null and empty both count as no selection.
                return Filter.ChapterIds != null && Filter.ChapterIds.Count > 0;
            }
        }

        /// <summary>
        /// Show Speciality multi select dialog
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            // Mirrors the chapter path: record the field, build fresh rows, pre-tick the ids held
            // in SpecialityIds.
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            foreach (LookupHeaderDTO item in _specialityList)
            {
                list.Add(new SelectedItemViewModel(item));
            }
            if (Filter != null && Filter.SpecialityIds != null)
                foreach (SelectedItemViewModel item in list.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                    item.IsSelected = true;
            ShowMultiSelect(list, "Select Speciality");
        }

        /// <summary>
        /// Update the Speciality filter
        /// </summary>
        /// <param name="response"></param>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // As with chapters, an all-unticked confirmation stores an empty list, which
                // Search later turns into null.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// Is Speciality selected - used to determine whether to display Speciality Some or All button
        /// </summary>
        public Boolean IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0;
            }
        }

        /// <summary>
        /// Clear multi selection fields for one field id
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId must match the DTO property names exactly; any other value is ignored and
            // nothing is raised.
            switch (fieldId)
            {
                case "ChapterIds":
                    Filter.ChapterIds = null;
                    RaisePropertyChanged(()=>IsChapterSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;

            }
        }

        /// <summary>
        /// Navigated to view
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Set before the base call, so the flag is already in place for whatever the base
            // navigation handling triggers; InitViewData depends on it.
            string fromFunction = GetValueFromContext("FromFunction");
            IsLoanKitView = fromFunction == "LoanKit";
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Init view data
        /// </summary>
        protected override void InitViewData()
        {
            // Base initialisation runs first; the lookup requests follow.
            base.InitViewData();
            if (!_isLoanKitView)
            {
                // In the loan-kit view these lists are never loaded, so _chapterList and
                // _specialityList stay null and ShowChapter or ShowSpeciality open no dialog.
                _dataService.GetBookingProcedureChapterList(list => _chapterList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description)), false);
                _dataService.GetBookingProcedureSpecialityList(list => _specialityList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description)), false);
            }
        }

        /// <summary>
        /// Perform search
        /// </summary>
        protected override void Search()
        {
            // Empty id lists become null before the base search runs, so confirming a dialog with
            // nothing ticked leaves the filter the same as never opening it.
            ResetMultiSiteLists(false);
            base.Search();
        }
    }
}
