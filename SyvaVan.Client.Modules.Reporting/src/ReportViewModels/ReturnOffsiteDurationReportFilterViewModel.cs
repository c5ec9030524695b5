/*
 * Backs a report filter screen with bindable properties that read and write straight through to
 * the inherited Filter object, raising change notification only when a value actually changes.
 * Five commands open one shared multi-select dialog through a single interaction request. Each
 * Show method first records which list is being edited in _selectedItemEnum, and the confirmation
 * callback uses that value to write the ticked ids back into the matching filter list. Lookup
 * lists for the dialogs are fetched asynchronously in InitViewData, and any list left empty by the
 * user becomes null before each search. Time pickers are held as DateTime? fields and mirrored
 * into the filter as TimeSpans, which become ticks on save and are converted back after load.
 */
#region Using Directives

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

#endregion // Using Directives

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers resolve it through
    /// IReturnOffsiteDurationReportFilterViewModel; the generic base argument fixes the type of
    /// Filter used throughout the class.
    /// </summary>
    [Export(typeof(IReturnOffsiteDurationReportFilterViewModel))]
    public sealed class ReturnOffsiteDurationReportFilterViewModel : ReportFilterSearchViewModel<ReportReturnOffsiteDurationFilterDTO>, IReturnOffsiteDurationReportFilterViewModel
    {
        #region MultiSelect Enum

        /// <summary>
        /// Names the multi-select dialog that is currently open, so one shared callback can route
        /// its result; each member pairs with one Show and one Update method below.
        /// </summary>
        enum MultiSelectEnum
        {
            Speciality,
            ProcessingSite,
            DespatchLocation,
            ItemType,
            Priority
        }

        #endregion // MultiSelect Enum

        #region Constructors

        /// <summary>
        /// MEF calls this with the lookup data service. No lookup data is requested here; the
        /// fetches start in InitViewData.
        /// </summary>
        [ImportingConstructor]
        public ReturnOffsiteDurationReportFilterViewModel(ILookupsDataService dataService)
        {
            // The service is used only in InitViewData, to fetch the four lookup lists.
            _dataService = dataService;

            // Create the commands
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            // The commands get only an execute delegate, so Prism's DelegateCommand always reports
            // them as executable; four of the five Show methods return early if their lookup list
            // has not arrived yet.
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectDespatchLocationCommand = new DelegateCommand(ShowDespatchLocation);
            _selectPackItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectPriorityCommand = new DelegateCommand(ShowPriority);

            // Init the request objects.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion // Constructors

        #region MultiSelect Commands

        public ICommand SelectSpecialityCommand 
        { 
            get 
            { 
                return this._selectSpecialityCommand; 
            } 
        }

        public ICommand SelectProcessingSiteCommand 
        { 
            get 
            { 
                return this._selectProcessingSiteCommand; 
            } 
        }

        public ICommand SelectDespatchLocationCommand 
        { 
            get 
            { 
                return this._selectDespatchLocationCommand; 
            } 
        }

        /// <summary>
        /// Opens the ItemType dialog through ShowItemType.
        /// </summary>
        public ICommand SelectPackItemTypeCommand 
        { 
            get 
            { 
                return this._selectPackItemTypeCommand; 
            } 
        }

        public ICommand SelectPriorityCommand 
        { 
            get 
            { 
                return this._selectPriorityCommand; 
            } 
        }

        #endregion // MultiSelect Commands

        #region Data Properties
    
        /// <summary>
        /// A fixed caption, so it needs no change notification.
        /// </summary>
        public String Title 
        { 
            get 
            { 
                return "Returns Off-Site Duration Report Filter"; 
            } 
        }

        /// <summary>
        /// Date properties pass straight through to the filter. The guard keeps a no-op assignment,
        /// such as setting a null date to null again, from raising PropertyChanged.
        /// </summary>
        public DateTime? DespatchDateFrom
        {
            get
            {
                return this.Filter.DespatchDateFrom;
            }
            set
            {
                if (this.Filter.DespatchDateFrom != value)
                {
                    this.Filter.DespatchDateFrom = value;
                    RaisePropertyChanged(() => DespatchDateFrom);
                }
            }
        }

        public DateTime? DespatchDateTo
        {
            get
            {
                return this.Filter.DespatchDateTo;
            }
            set
            {
                if (this.Filter.DespatchDateTo != value)
                {
                    this.Filter.DespatchDateTo = value;
                    RaisePropertyChanged(() => DespatchDateTo);
                }
            }
        }

        /// <summary>
        /// Start times are the despatch side. The picker's DateTime? stays in _startTimeFrom for
        /// binding, and ConvertDateToTimeSpan's result goes into Filter.DespatchTimeFrom, so the
        /// two match only when the value is set through this setter.
        /// </summary>
        public DateTime? StartTimeFrom
        {
            get
            {
                return this._startTimeFrom;
            }
            set
            {
                if (this._startTimeFrom != value)
                {
                    this._startTimeFrom = value;
                    this.Filter.DespatchTimeFrom = this.ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeFrom);
                }
            }
        }

        public DateTime? StartTimeTo
        {
            get
            {
                return this._startTimeTo;
            }
            set
            {
                if (this._startTimeTo != value)
                {
                    this._startTimeTo = value;
                    this.Filter.DespatchTimeTo = this.ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeTo);
                }
            }
        }

        public DateTime? ReturnDateFrom
        {
            get
            {
                return this.Filter.ReturnDateFrom;
            }
            set
            {
                if (this.Filter.ReturnDateFrom != value)
                {
                    this.Filter.ReturnDateFrom = value;
                    RaisePropertyChanged(() => ReturnDateFrom);
                }
            }
        }

        public DateTime? ReturnDateTo
        {
            get
            {
                return this.Filter.ReturnDateTo;
            }
            set
            {
                if (this.Filter.ReturnDateTo != value)
                {
                    this.Filter.ReturnDateTo = value;
                    RaisePropertyChanged(() => ReturnDateTo);
                }
            }
        }

        /// <summary>
        /// End times are the return side and mirror into Filter.ReturnTimeFrom and ReturnTimeTo,
        /// just as start times mirror into the despatch fields.
        /// </summary>
        public DateTime? EndTimeFrom
        {
            get
            {
                return this._endTimeFrom;
            }
            set
            {
                if (this._endTimeFrom != value)
                {
                    this._endTimeFrom = value;
                    this.Filter.ReturnTimeFrom = this.ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeFrom);
                }
            }
        }

        public DateTime? EndTimeTo
        {
            get
            {
                return this._endTimeTo;
            }
            set
            {
                if (this._endTimeTo != value)
                {
                    this._endTimeTo = value;
                    this.Filter.ReturnTimeTo = this.ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeTo);
                }
            }
        }

        public String Description
        {
            get
            {
                return this.Filter.Description;
            }
            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// DescriptionFilterList holds the choices for this value: EqualTo, Contains and
        /// StartsWith.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                return this.Filter.DescriptionFilterType;
            }
            set
            {
                if (this.Filter.DescriptionFilterType != value)
                {
                    this.Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public String UniqueCode
        {
            get
            {
                return this.Filter.UniqueCode;
            }
            set
            {
                if (this.Filter.UniqueCode != value)
                {
                    this.Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public String UserCode
        {
            get
            {
                return this.Filter.UserCode;
            }
            set
            {
                if (this.Filter.UserCode != value)
                {
                    this.Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public String GIAI
        {
            get
            {
                return this.Filter.GIAI;
            }
            set
            {
                if (this.Filter.GIAI != value)
                {
                    this.Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        /// <summary>
        /// Each duration part is stored separately on the filter; nothing here combines days, hours
        /// and minutes or checks them against the To parts.
        /// </summary>
        public int? DurationFromDays
        {
            get
            {
                return this.Filter.DurationFromDays;
            }
            set
            {
                if (this.Filter.DurationFromDays != value)
                {
                    this.Filter.DurationFromDays = value;
                    RaisePropertyChanged(() => DurationFromDays);
                }
            }
        }

        public int? DurationFromHours
        {
            get
            {
                return this.Filter.DurationFromHours;
            }
            set
            {
                if (this.Filter.DurationFromHours != value)
                {
                    this.Filter.DurationFromHours = value;
                    RaisePropertyChanged(() => DurationFromHours);
                }
            }
        }

        public int? DurationFromMins
        {
            get
            {
                return this.Filter.DurationFromMins;
            }
            set
            {
                if (this.Filter.DurationFromMins != value)
                {
                    this.Filter.DurationFromMins = value;
                    RaisePropertyChanged(() => DurationFromMins);
                }
            }
        }

        public int? DurationToDays
        {
            get
            {
                return this.Filter.DurationToDays;
            }
            set
            {
                if (this.Filter.DurationToDays != value)
                {
                    this.Filter.DurationToDays = value;
                    RaisePropertyChanged(() => DurationToDays);
                }
            }
        }

        public int? DurationToHours
        {
            get
            {
                return this.Filter.DurationToHours;
            }
            set
            {
                if (this.Filter.DurationToHours != value)
                {
                    this.Filter.DurationToHours = value;
                    RaisePropertyChanged(() => DurationToHours);
                }
            }
        }

        public int? DurationToMins
        {
            get
            {
                return this.Filter.DurationToMins;
            }
            set
            {
                if (this.Filter.DurationToMins != value)
                {
                    this.Filter.DurationToMins = value;
                    RaisePropertyChanged(() => DurationToMins);
                }
            }
        }

        public ReportNumericFilterTypeEnum DurationFilterType
        {
            get
            {
                return this.Filter.DurationFilterType;
            }
            set
            {
                if (this.Filter.DurationFilterType != value)
                {
                    this.Filter.DurationFilterType = value;
                    RaisePropertyChanged(() => DurationFilterType);
                }
            }
        }

        /// <summary>
        /// Passed to the filter unchanged; no other code in this class reads it.
        /// </summary>
        public bool UseLegacyProcess
        {
            get
            {
                return this.Filter.UseLegacyProcess;
            }
            set
            {
                if (this.Filter.UseLegacyProcess != value)
                {
                    this.Filter.UseLegacyProcess = value;
                    RaisePropertyChanged(() => UseLegacyProcess);
                }
            }
        }

        #endregion // Data Properties
    
        #region MultiSelect Dynamic Data Properties

        /// <summary>
        /// InitViewData fills the field directly, once. Replacing the collection through this
        /// setter raises notification.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return this._descriptionFilterList;
            }
            set
            {
                if (this._descriptionFilterList != value)
                {
                    this._descriptionFilterList = value;
                    base.RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        /// <summary>
        /// The view listens to this request to show the multi-select dialog; in this class only
        /// ShowMultiSelect raises it.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return this._selectedItemRequest;
            }
        }

        /// <summary>
        /// Raises the dialog with the prepared rows as Content. On confirm, the callback casts
        /// Content back to List&lt;SelectedItemViewModel&gt;, so the dialog must return that type.
        /// On cancel, the filter is left as it was.
        /// </summary>
        void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
            confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    this.HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Routes the confirmed rows using _selectedItemEnum, which the matching Show method set
        /// just before it raised the dialog.
        /// </summary>
        void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.DespatchLocation:
                    UpdateDespatchLocationFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Priority:
                    UpdatePriorityFilter(response);
                    break;

                // An unmatched value changes nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// With reset true, the processing-site list gets exactly one entry and every other list
        /// becomes null. With reset false, only lists that exist but are empty become null:
        /// SpecialityIds = [] becomes null, while [id1] is kept. When Filter is null, nothing is
        /// done.
        /// </summary>
        void ResetMultiSiteLists(Boolean reset)
        {
            if (this.Filter == null)
            {
                return;
            }

            if (reset)
            {
                // Reset the lists
                this.Filter.SpecialityIds = null;
                // Set a mandatory default variation
                this.Filter.ProcessingSiteIds = new List<Guid>();
                // The single default entry is DefaultSiteLocationId from the inherited
                // AuthorizationService.
                this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                this.Filter.DespatchLocationIds = null;
                this.Filter.ItemTypeIds = null;
                this.Filter.PriorityList = null;
            }
            else
            {
                // Ensure any selected but empty lists are reset to null
                if (this.Filter.SpecialityIds != null)
                {
                    if (this.Filter.SpecialityIds.Count == 0)
                    {
                        this.Filter.SpecialityIds = null;
                    }
                }
                if (this.Filter.ProcessingSiteIds != null)
                {
                    if (this.Filter.ProcessingSiteIds.Count == 0)
                    {
                        this.Filter.ProcessingSiteIds = null;
                    }
                }
                if (this.Filter.DespatchLocationIds != null)
                {
                    if (this.Filter.DespatchLocationIds.Count == 0)
                    {
                        this.Filter.DespatchLocationIds = null;
                    }
                }
                if (this.Filter.ItemTypeIds != null)
                {
                    if (this.Filter.ItemTypeIds.Count == 0)
                    {
                        this.Filter.ItemTypeIds = null;
                    }
                }
                if (this.Filter.PriorityList != null)
                {
                    if (this.Filter.PriorityList.Count == 0)
                    {
                        this.Filter.PriorityList = null;
                    }
                }
            }
        }

        /// <summary>
        /// fieldId is compared against the filter property names with separate ifs. Each match
        /// nulls that list and refreshes its IsXSelected flag; an unknown id changes nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            if (fieldId == "SpecialityIds")
            {
                this.Filter.SpecialityIds = null;
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
            if (fieldId == "ProcessingSiteIds")
            {
                this.Filter.ProcessingSiteIds = null;
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
            if (fieldId == "DespatchLocationIds")
            {
                this.Filter.DespatchLocationIds = null;
                RaisePropertyChanged(() => IsDespatchLocationSelected);
            }
            if (fieldId == "ItemTypeIds")
            {
                this.Filter.ItemTypeIds = null;
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
            if (fieldId == "PriorityList")
            {
                this.Filter.PriorityList = null;
                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        #endregion // MultiSelect Dynamic Data Properties

        #region SpecialityIds

        /// <summary>
        /// Builds the dialog rows from the speciality lookup: every entry when IsShowInactive is
        /// set, otherwise active entries plus inactive ones already selected. Rows whose Id is in
        /// the current filter are then ticked.
        /// </summary>
        void ShowSpeciality()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (this._specialityList == null)
            {
                return;
            }
            // Set before the dialog opens, because HandleMultiSelectResponse reads it inside the
            // confirmation callback.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (LookupHeaderDTO x in this._specialityList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                // && binds tighter than ||, so an entry passes if it is active, or if the filter
                // exists and already holds its Id. An inactive speciality chosen earlier therefore
                // still appears and can be unticked.
                foreach (LookupHeaderDTO x in this._specialityList)
                {
                    // Only list active sets or selected sets not yet included
                    if (x.IsActive || this.Filter != null && this.Filter.SpecialityIds != null && this.Filter.SpecialityIds.Contains(x.Id))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }

            // Set any previous selections
            if (this.Filter != null && this.Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel x in content.Where(x => this.Filter.SpecialityIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }


            ShowMultiSelect(content, "Select Speciality");
        }

        /// <summary>
        /// A confirmed dialog replaces the whole list with the ticked Ids. Unticking every row
        /// leaves [] rather than null, so IsSpecialitySelected reads false and Search later turns
        /// [] into null.
        /// </summary>
        void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            // Update the filter lists according to selections
            if (response != null)
            {
                this.Filter.SpecialityIds = response.Where(x=> x.IsSelected==true).Select(x=> x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// True only for a non-null list with at least one Id, so null and [] both read as nothing
        /// selected.
        /// </summary>
        public Boolean IsSpecialitySelected
        {
            get
            {
                return this.Filter.SpecialityIds != null && this.Filter.SpecialityIds.Count > 0;
            }
        }

        #endregion // SpecialityIds

        #region ProcessingSites

        /// <summary>
        /// Same steps as ShowSpeciality, over the processing sites that InitViewData sorted by
        /// Description, so the rows appear in name order.
        /// </summary>
        void ShowProcessingSite()
        {
            if (this._processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (ForeignKeyItem x in this._processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (ForeignKeyItem x in this._processingSiteList)
                {
                    // Only list active or selected entries not yet included
                    if (x.IsActive || this.Filter != null && this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Contains(x.Id))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }

            // Set any previous selections
            if (this.Filter != null && this.Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel x in content.Where(x => this.Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            // Update the filter lists according to selections
            if (response != null)
            {
                // Unticking every site replaces the one-site default with [], which Search then
                // turns into null.
                this.Filter.ProcessingSiteIds = response.Where(x=> x.IsSelected==true).Select(x=> x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public Boolean IsProcessingSiteSelected
        {
            get
            {
                return this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count > 0;
            }
        }

        #endregion // ProcessingSites

        #region DespatchLocations

        /// <summary>
        /// Despatch locations come from _transferPointList, the transfer points fetched in
        /// InitViewData and sorted by Description.
        /// </summary>
        void ShowDespatchLocation()
        {
            if (this._transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DespatchLocation;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (ForeignKeyItem x in this._transferPointList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (ForeignKeyItem x in this._transferPointList)
                {
                    // Only list active or selected entries still to be included.
                    if (x.IsActive || this.Filter != null && this.Filter.DespatchLocationIds != null && this.Filter.DespatchLocationIds.Contains(x.Id))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }

            // Set any previous selections
            if (this.Filter != null && this.Filter.DespatchLocationIds != null)
            {
                foreach (SelectedItemViewModel x in content.Where(x => this.Filter.DespatchLocationIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Despatch Location");
        }

        void UpdateDespatchLocationFilter(List<SelectedItemViewModel> response)
        {
            // Update the filter lists according to selections
            if (response != null)
            {
                this.Filter.DespatchLocationIds = response.Where(x=> x.IsSelected==true).Select(x=> x.Id).ToList();
                RaisePropertyChanged(() => IsDespatchLocationSelected);
            }
        }

        public Boolean IsDespatchLocationSelected
        {
            get
            {
                return this.Filter.DespatchLocationIds != null && this.Filter.DespatchLocationIds.Count > 0;
            }
        }

        #endregion // DespatchLocations

        #region ItemTypes

        /// <summary>
        /// Item types come from the combined pack item type lookup, and the rows are built the same
        /// way as for specialities.
        /// </summary>
        void ShowItemType()
        {
            if (this._itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (LookupHeaderDTO x in this._itemTypeList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (LookupHeaderDTO x in this._itemTypeList)
                {
                    // Only list active or selected entries still to be included.
                    if (x.IsActive || this.Filter != null && this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Contains(x.Id))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }

            // Set any previous selections
            if (this.Filter != null && this.Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel x in content.Where(x => this.Filter.ItemTypeIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Item Type");
        }

        void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            // Update the filter lists according to selections
            if (response != null)
            {
                this.Filter.ItemTypeIds = response.Where(x=> x.IsSelected==true).Select(x=> x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public Boolean IsItemTypeSelected
        {
            get
            {
                return this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Count > 0;
            }
        }

        #endregion // ItemTypes

        #region Priority List

        /// <summary>
        /// This method reads _priorityList, which InitViewData fills with Standard, Expedite and
        /// Urgent. It lists all of them regardless of IsShowInactive.
        /// </summary>
        void ShowPriority()
        {
            _selectedItemEnum = MultiSelectEnum.Priority;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            foreach (PackPriorityEnum x in this._priorityList)
            {
                // Each row is built from the enum's name, such as "Expedite", which
                // UpdatePriorityFilter later parses back into the enum.
                content.Add(new SelectedItemViewModel(x.ToString(), x.ToString(), true));
            }

            // Set any previous selections
            if (this.Filter != null && this.Filter.PriorityList != null)
            {
                foreach (PackPriorityEnum y in this.Filter.PriorityList)
                {
                    // Rows are matched to the saved priorities by comparing Name with each enum
                    // value's string form.
                    content.FirstOrDefault(x => x.Name == y.ToString()).IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Priority");
        }

        void UpdatePriorityFilter(List<SelectedItemViewModel> response)
        {
            // Update the filter lists according to selections
            if (response != null)
            {
                // The list is rebuilt from scratch. Each ticked row's Name goes through
                // Enum.Parse, so "Urgent" becomes PackPriorityEnum.Urgent.
                this.Filter.PriorityList = new List<PackPriorityEnum>();
                foreach (SelectedItemViewModel x in response.Where(x => x.IsSelected == true))
                {
                    this.Filter.PriorityList.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), x.Name));
                }
                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        public Boolean IsPrioritySelected
        {
            get
            {
                return this.Filter.PriorityList != null && this.Filter.PriorityList.Count > 0;
            }
        }

        #endregion // Priority List

        #region Overrides

        /// <summary>
        /// Calls the base first, then uses Filter to rebuild the time pickers from its TimeSpans,
        /// fills the two fixed option lists and starts the four lookup fetches.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Convert timespans to dates for display.
            base.ConvertFilterTimeSpanToDate(this.Filter.DespatchTimeFrom, (value) => {this.StartTimeFrom = value; });
            // Each callback assigns through a time property setter, which also writes
            // ConvertDateToTimeSpan's result back into the matching filter TimeSpan and raises
            // notification.
            base.ConvertFilterTimeSpanToDate(this.Filter.DespatchTimeTo, (value) => {this.StartTimeTo = value; });
            base.ConvertFilterTimeSpanToDate(this.Filter.ReturnTimeFrom, (value) => {this.EndTimeFrom = value; });
            base.ConvertFilterTimeSpanToDate(this.Filter.ReturnTimeTo, (value) => {this.EndTimeTo = value; });

            // Init the local lists
            if (this._descriptionFilterList == null)
            {
                // Created only when null, so repeated InitViewData calls keep the same collection
                // instance and any binding to it.
                this._descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum> 
                                                { 
                                                    ReportFilterTypeEnum.EqualTo, 
                                                    ReportFilterTypeEnum.Contains, 
                                                    ReportFilterTypeEnum.StartsWith 
                                                };
            }

            // Init the local lists
            if (this._priorityList == null)
            {
                // These are the three priorities ShowPriority offers, in this order.
                this._priorityList = new List<PackPriorityEnum> 
                                                { 
                                                    PackPriorityEnum.Standard, 
                                                    PackPriorityEnum.Expedite, 
                                                    PackPriorityEnum.Urgent
                };
            }

            // The lookup lists are assigned only inside these callbacks, and the Show methods loop
            // over them. A Show method that runs before its callback has delivered opens no dialog.
            this._dataService.GetAllCombinedPackItemTypes(list =>
            {
                // Copied into a new list. Unlike sites and transfer points, item types keep the
                // order the service returns.
                this._itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

            // Each fetch replaces its whole list, so a later InitViewData call swaps in fresh data
            // rather than adding to the old list.
            this._dataService.GetAllProcessingSiteLocations(list =>
            {
                // Ensure list is sorted by description (name)
                this._processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x=>x.Description));
            }, true);

            this._dataService.GetAllTransferPoints(list =>
            {
                // Ensure list is sorted by description (name)
                this._transferPointList = new List<ForeignKeyItem>(list.OrderBy(x=>x.Description));
            }, true);

            this._dataService.GetAllPackSpecialities(list =>
            {
                this._specialityList = new List<LookupHeaderDTO>(list);
            }, true);
        }

        /// <summary>
        /// Present but empty lists are nulled first, so the base search gets null rather than []
        /// for any list the user emptied in a dialog.
        /// </summary>
        protected override void Search()
        {
            // Update the Lists
            ResetMultiSiteLists(false);

            // Carry on with the normal search
            base.Search();
        }

        /// <summary>
        /// The time-backing fields are cleared directly rather than through their setters, so no
        /// change notification fires and the filter's TimeSpan fields are left as the base default
        /// set them. The return-from date defaults to the start of today.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportReturnOffsiteDurationFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                if (this._startTimeFrom != null)
                    this._startTimeFrom = null;
                if (this._startTimeTo != null)
                    this._startTimeTo = null;
                if (this._endTimeFrom != null)
                    this._endTimeFrom = null;
                if (this._endTimeTo != null)
                    this._endTimeTo = null;
                filter.ReturnDateFrom = DateTime.Today;

                // The caller's callback receives the filter only after the time fields are cleared
                // and the return date is set.
                callback(filter);
            });

            // Set a mandatory default variation
            this.Filter.ProcessingSiteIds = new List<Guid>();
            // Runs on this.Filter after base.CreateDefaultFilter returns, replacing any
            // processing-site list with just the default site, then refreshes
            // IsProcessingSiteSelected.
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            base.ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReturnOffsiteDuration;
        }

        /// <summary>
        /// Works on the live Filter through its fields rather than through the setters. After a
        /// save, DespatchDateFrom and the other date properties read null, and no change
        /// notification is raised.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Date not required - just for UI display
            this.Filter.DespatchDateFrom = null;
            this.Filter.DespatchDateTo = null;
            this.Filter.ReturnDateFrom = null;
            this.Filter.ReturnDateTo = null;

            // Convert timespans to ticks for db search.
            this.Filter.DespatchTimeFromTicks = base.ConvertTimeSpanToTicks(this.Filter.DespatchTimeFrom);
            // Ticks come from base.ConvertTimeSpanToTicks; UpdateFilterSettingsAfterLoad reverses
            // this with ConvertTicksToTimeSpan.
            this.Filter.DespatchTimeToTicks = base.ConvertTimeSpanToTicks(this.Filter.DespatchTimeTo);
            this.Filter.ReturnTimeFromTicks = base.ConvertTimeSpanToTicks(this.Filter.ReturnTimeFrom);
            this.Filter.ReturnTimeToTicks = base.ConvertTimeSpanToTicks(this.Filter.ReturnTimeTo);

            // The base is called last, after the dates are cleared and the ticks are set.
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The four time-backing fields are borrowed to hold the current dates, not times.
        /// UpdateFilterSettingsAfterLoad reads them back, so it must come after this call with no
        /// time setter running in between.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Keep the current dates for restoring after load
            this._startTimeFrom = this.Filter.DespatchDateFrom;
            this._startTimeTo = this.Filter.DespatchDateTo;
            this._endTimeFrom = this.Filter.ReturnDateFrom;
            this._endTimeTo = this.Filter.ReturnDateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// The dates are restored through the setters, which raise notification when they differ
        /// from the loaded filter. Each time field is then overwritten: ticks become TimeSpans,
        /// TimeSpans become picker DateTimes, and the setter writes the TimeSpan back into the
        /// filter. A time setter raises notification whenever the converted time differs from the
        /// date the field still holds.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Restore the kept dates.
            this.DespatchDateFrom = this._startTimeFrom;
            this.DespatchDateTo = this._startTimeTo;
            this.ReturnDateFrom = this._endTimeFrom;
            this.ReturnDateTo = this._endTimeTo;

            // Convert ticks to timespans and dates
            this.Filter.DespatchTimeFrom = this.ConvertTicksToTimeSpan(this.Filter.DespatchTimeFromTicks);
            this.Filter.DespatchTimeTo = this.ConvertTicksToTimeSpan(this.Filter.DespatchTimeToTicks);
            this.StartTimeFrom = this.ConvertTimeSpanToDate(this.Filter.DespatchTimeFrom);
            this.StartTimeTo = this.ConvertTimeSpanToDate(this.Filter.DespatchTimeTo);

            // Convert ticks to timespans and dates
            this.Filter.ReturnTimeFrom = this.ConvertTicksToTimeSpan(this.Filter.ReturnTimeFromTicks);
            this.Filter.ReturnTimeTo = this.ConvertTicksToTimeSpan(this.Filter.ReturnTimeToTicks);
            this.EndTimeFrom = this.ConvertTimeSpanToDate(this.Filter.ReturnTimeFrom);
            this.EndTimeTo = this.ConvertTimeSpanToDate(this.Filter.ReturnTimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion // Overrides

        #region Fields

        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectDespatchLocationCommand;
        private DelegateCommand _selectPackItemTypeCommand;
        private DelegateCommand _selectPriorityCommand;

        /// <summary>
        /// Starts as Speciality, and every Show method overwrites it before opening its dialog.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum = MultiSelectEnum.Speciality;

        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup lists filled by the InitViewData callbacks; each stays null until its fetch
        /// delivers.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<PackPriorityEnum> _priorityList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Picker values for despatch (start) and return (end) times. Between
        /// CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad they hold dates instead.
        /// </summary>
        private DateTime? _startTimeFrom;
        private DateTime? _startTimeTo;
        private DateTime? _endTimeFrom;
        private DateTime? _endTimeTo;

        #endregion // Fields
    }
}
