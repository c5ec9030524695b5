/*
 * Backs a filter screen for consultant preferences by reading and writing an inherited Filter DTO.
 * The text and flag properties pass straight through to Filter and raise a change notification
 * only when the value really differs. Four lookup lists (chapters, specialities, procedures,
 * hospitals) are loaded by asynchronous callbacks in InitViewData. Each select command builds
 * checkable items from one list, pre-checks the ids already in Filter and raises
 * SelectedItemRequest so the view can show a multi-select dialog. The shared _selectedItemEnum,
 * set just before the request is raised, tells the confirmation callback which id list on Filter
 * to overwrite.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.BookingsManagement.Services;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// MEF exports the class under its interface, so consumers import
    /// IConsultantPreferencesFilterViewModel; the constructor marked ImportingConstructor receives
    /// the two data services.
    /// </summary>
    [Export(typeof(IConsultantPreferencesFilterViewModel))]
    public class ConsultantPreferencesFilterViewModel : EditFilterSearchViewModel<ConsultantPreferenceFilterDTO>, IConsultantPreferencesFilterViewModel
    {
        /// <summary>
        /// Both services are used only in InitViewData, to fetch the four lookup lists.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        private readonly IBookingsManagementDataService _bookingsManagementDataService;

        /// <summary>
        /// These are created with an execute delegate only, so the commands can always run; each
        /// Show method guards itself by returning early while its list is still null.
        /// </summary>
        private readonly DelegateCommand _selectSpecialityCommand;
        private readonly DelegateCommand _selectChapterCommand;
        private readonly DelegateCommand _selectProcedureCommand;
        private readonly DelegateCommand _selectHospitalCommand;


        /// <summary>
        /// Each list stays null until its load callback assigns it, and the Show methods treat null
        /// as "not loaded yet".
        /// </summary>
        private IEnumerable<LookupHeaderDTO> _specialityList;
        private IEnumerable<LookupHeaderDTO> _chapterList;
        private IEnumerable<ProcedureListDTO> _procedureList;

        private IEnumerable<ForeignKeyItem> _hospitalList;

        /// <summary>
        /// Records which dialog is open. A Show method must set it before ShowMultiSelect raises
        /// the request, because HandleMultiSelectResponse reads it when the dialog closes to choose
        /// the id list to replace.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        private enum MultiSelectEnum
        {
            Chapter,
            Speciality,
            Procedure,
            Hospital,
        }

        /// <summary>
        /// The view binds to this request through SelectedItemRequest and shows the dialog; the
        /// callback passed to Raise runs when the dialog closes.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;



        [ImportingConstructor]
        public ConsultantPreferencesFilterViewModel(ILookupsDataService lookupsDataService, IBookingsManagementDataService bookingsManagementDataService)
        {   
            _lookupsDataService = lookupsDataService;
            _bookingsManagementDataService = bookingsManagementDataService;

            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectChapterCommand = new DelegateCommand(ShowChapter);
            _selectProcedureCommand = new DelegateCommand(ShowProcedure);
            _selectHospitalCommand = new DelegateCommand(ShowHospital);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Command Properties
        public ICommand SelectChapterCommand
        {
            get { return _selectChapterCommand; }
        }
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }
        public ICommand SelectProcedureCommand
        {
            get { return _selectProcedureCommand; }
        }
        public ICommand SelectHospitalCommand
        {
            get { return _selectHospitalCommand; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// view title
        /// </summary>
        public string Title
        {
            // Fixed text; there is no setter and no change notification because the title never
            // changes.
            get { return "Consultant Preference Filter"; }
        }
        /// <summary>
        /// Gets or sets the maximum records per page for the underlying filter.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            // Maps to Filter.PageSize. The setter raises MaximumRecordsPerPage only when the size
            // actually changes, so bindings are not refreshed for the value they already hold.
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }
        /// <summary>
        /// This and each string property below keep no field of their own: the state lives in
        /// Filter, and a change is raised only when the new value differs from the one stored.
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }

            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }
        public string ConsultantReference
        {
            get { return Filter.ConsultantReference; }

            set
            {
                if (Filter.ConsultantReference != value)
                {
                    Filter.ConsultantReference = value;
                    RaisePropertyChanged(() => ConsultantReference);
                }
            }
        }
        public string ConsultantLastName
        {
            get { return Filter.ConsultantLastName; }

            set
            {
                if (Filter.ConsultantLastName != value)
                {
                    Filter.ConsultantLastName = value;
                    RaisePropertyChanged(() => ConsultantLastName);
                }
            }
        }
        public string ProcedureDescription
        {
            get { return Filter.ProcedureDescription; }

            set
            {
                if (Filter.ProcedureDescription != value)
                {
                    Filter.ProcedureDescription = value;
                    RaisePropertyChanged(() => ProcedureDescription);
                }
            }
        }
        public string PreferredPackCode
        {
            get { return Filter.PreferredPackCode; }

            set
            {
                if (Filter.PreferredPackCode != value)
                {
                    Filter.PreferredPackCode = value;
                    RaisePropertyChanged(() => PreferredPackCode);
                }
            }
        }
        public string AlternativePackCode
        {
            get { return Filter.AlternativePackCode; }

            set
            {
                if (Filter.AlternativePackCode != value)
                {
                    Filter.AlternativePackCode = value;
                    RaisePropertyChanged(() => AlternativePackCode);
                }
            }
        }


        /// <summary>
        /// Gets the selected item request.
        /// </summary>
        /// <value>
        /// The selected item request.
        /// </value>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }
        #endregion

        /// <summary>
        /// The item list travels to the dialog as Content and comes back through the same property.
        /// The callback casts it back to List&lt;SelectedItemViewModel&gt;, so the dialog must
        /// leave a value of that type there. A cancelled dialog (Confirmed false) leaves Filter
        /// untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                                       confirmation =>
                                       {
                                           if (confirmation.Confirmed)
                                           {
                                               HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                                           }
                                       });
        }

        /// <summary>
        /// Sends the confirmed items to the Update method of the list named by _selectedItemEnum;
        /// every enum member has a case.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Chapter:
                    UpdateChapterFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.Procedure:
                    UpdateProcedureFilter(response);
                    break;
                case MultiSelectEnum.Hospital:
                    UpdateHospitalFilter(response);
                    break;
            }

        }

        /// <summary>
        /// A full reset sets all four id lists to null. Otherwise only empty lists become null:
        /// ChapterIds [] turns into null while [3, 7] stays. Afterwards each list is either null or
        /// non-empty. Nothing is done while Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
                return;

            if (fullReset)
            {
                Filter.ChapterIds = null;
                Filter.SpecialityIds = null;
                Filter.ProcedureIds = null;
                Filter.HospitalIds = null;
            }
            else
            {
                if (Filter.ChapterIds != null && Filter.ChapterIds.Count == 0)
                    Filter.ChapterIds = null;
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                    Filter.SpecialityIds = null;
                if (Filter.ProcedureIds != null && Filter.ProcedureIds.Count == 0)
                    Filter.ProcedureIds = null;
                if (Filter.HospitalIds != null && Filter.HospitalIds.Count == 0)
                    Filter.HospitalIds = null;
            }
        }

        private void ShowChapter()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_chapterList == null)
            {
                return;
            }
            //Multiselect
            _selectedItemEnum = MultiSelectEnum.Chapter;

            // A new item set is built on every open, so a cancelled dialog leaves nothing behind
            // for the next one.
            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();

            foreach (var h in _chapterList)
            {
                items.Add(new SelectedItemViewModel(h));

            }

            // if filter is not null and chapters are not null  - selected chapters need to be checked
            if (Filter != null && Filter.ChapterIds != null)
            {
                // Checks the items whose Id is already in the filter. For example, ChapterIds [2,
                // 5] over chapters 1 to 6 opens with items 2 and 5 checked.
                foreach (var selectedhospital in items.Where(x => Filter.ChapterIds.Contains(x.Id)))
                {
                    selectedhospital.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Chapter");
        }

        private void UpdateChapterFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the ids of the checked items. Unchecking everything
                // stores an empty list rather than null, and IsChapterSelected then reads false. A
                // null response changes nothing.
                Filter.ChapterIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => this.IsChapterSelected);
            }
        }

        /// <summary>
        /// True only when at least one id is stored; a null list and an empty list both read false.
        /// It is raised after every update or clear, so a bound indicator refreshes.
        /// </summary>
        public bool IsChapterSelected
        {
            get { return Filter.ChapterIds != null && Filter.ChapterIds.Count > 0; }
        }
        private void ShowSpeciality()
        {
            // Works the same way as ShowChapter, over the speciality list and
            // Filter.SpecialityIds.
            if (_specialityList == null)
            {
                return;
            }
            //Multiselect
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();

            foreach (var h in _specialityList)
            {
                items.Add(new SelectedItemViewModel(h));

            }

            // if filter is not null and specialities are not null  - selected specialities need to be checked
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var selectedhospital in items.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    selectedhospital.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Like UpdateChapterFilter, the old selection is discarded and rebuilt from the
                // checked items alone.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => this.IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        private void ShowProcedure()
        {
            if (_procedureList == null)
            {
                return;
            }
            //Multiselect

            _selectedItemEnum = MultiSelectEnum.Procedure;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();

            // A procedure id already in the filter that now belongs to an inactive procedure has
            // no item, so it cannot be shown as checked. Confirming the dialog then drops that id,
            // because UpdateProcedureFilter keeps only checked items.
            foreach (var h in _procedureList.Where(x => x.IsActive))
            {
                items.Add(new SelectedItemViewModel(h.CodeAndDescription, h.Id, true));

            }

            // if filter is not null and procedures are not null  - selected procedures need to be checked
            if (Filter != null && Filter.ProcedureIds != null)
            {
                foreach (var selectedhospital in items.Where(x => Filter.ProcedureIds.Contains(x.Id)))
                {
                    selectedhospital.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Procedure");
        }

        private void UpdateProcedureFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Overwrites ProcedureIds with the checked active procedures, in list order
                // (sorted by Code).
                Filter.ProcedureIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => this.IsProcedureSelected);
            }
        }

        public bool IsProcedureSelected
        {
            get { return Filter.ProcedureIds != null && Filter.ProcedureIds.Count > 0; }
        }

        private void ShowHospital()
        {
            // The hospital list comes from GetAllHospitals as ForeignKeyItem values, so its items
            // are built from a different type than chapters and specialities.
            if (_hospitalList == null)
            {
                return;
            }
            //Multiselect

            _selectedItemEnum = MultiSelectEnum.Hospital;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();

            foreach (var h in _hospitalList)
            {
                items.Add(new SelectedItemViewModel(h));

            }

            // if filter is not null and hospital is not null  - selected hospitals needs to be checked
            if (Filter != null && Filter.HospitalIds != null)
            {
                foreach (var selectedhospital in items.Where(x => Filter.HospitalIds.Contains(x.Id)))
                {
                    selectedhospital.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Hospital");
        }

        private void UpdateHospitalFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the hospital ids checked in the dialog; an empty list means none were
                // chosen.
                Filter.HospitalIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => this.IsHospitalSelected);
            }
        }

        public bool IsHospitalSelected
        {
            get { return Filter.HospitalIds != null && Filter.HospitalIds.Count > 0; }
        }
        /// <summary>
        /// fieldId is matched against the Filter property names. The matching list is set to null,
        /// not emptied, and its Is...Selected property is raised. Any other name is ignored.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ChapterIds":
                    Filter.ChapterIds = null;
                    RaisePropertyChanged(() => this.IsChapterSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => this.IsSpecialitySelected);
                    break;
                case "ProcedureIds":
                    Filter.ProcedureIds = null;
                    RaisePropertyChanged(() => this.IsProcedureSelected);
                    break;
                case "HospitalIds":
                    Filter.HospitalIds = null;
                    RaisePropertyChanged(() => this.IsHospitalSelected);
                    break;
            }
        }

        /// <summary>
        /// Each list is loaded by callback and sorted for display: chapters, specialities and
        /// hospitals by Description, procedures by Code. The Show methods read these fields, so
        /// they open no dialog before the matching callback has filled them.
        /// </summary>
        protected override void InitViewData()
        {
            // The base initialisation runs first, before the four lookup requests start.
            base.InitViewData();
            // Copying the ordered sequence into a new List sorts it once. Later enumerations in
            // ShowChapter then reuse the stored order instead of sorting again.
            _lookupsDataService.GetBookingProcedureChapterList(list =>
            {
                _chapterList =
                   new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, false);

            _lookupsDataService.GetBookingProcedureSpecialityList(list =>
            {
                _specialityList =
                   new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, false);

            // All procedures are stored, inactive ones included, sorted by Code; ShowProcedure
            // filters by IsActive when it builds the dialog items.
            _bookingsManagementDataService.GetAllProcedures(list =>
            {
                _procedureList =
                   new List<ProcedureListDTO>(list.OrderBy(x => x.Code));
            });

            // Hospitals are sorted by Description, matching the display order of chapters and
            // specialities.
            _lookupsDataService.GetAllHospitals(list =>
            {
                _hospitalList =
                   new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);
        }
    }
}
