/*
 * Backs the filter screen of the pack alert report by keeping a ReportPackAlertFilterDTO, the
 * inherited Filter, in step with bound date, time, text and flag properties and with five
 * multi-select pickers. Four pickers draw their choices from lookups that InitViewData requests
 * from the injected ILookupsDataService, and the fifth offers a fixed set of scanned areas. Each
 * picker records in _selectedItemEnum which list it is editing, raises one shared interaction
 * request, and on confirmation writes the ticked ids back into Filter. Before a filter is saved,
 * its dates are dropped and its times become ticks; after a load, the dates held beforehand are
 * put back and the ticks turned back into picker times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using System.Collections.ObjectModel;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under IPackAlertReportFilterViewModel, with the lookup service supplied
    /// through the importing constructor.
    /// </summary>
    [Export(typeof(IPackAlertReportFilterViewModel))]
    public sealed class PackAlertReportFilterViewModel : ReportFilterSearchViewModel<ReportPackAlertFilterDTO>, IPackAlertReportFilterViewModel
    {
        /// <summary>
        /// Source of the four lookup lists; it is called only in InitViewData, and its results come
        /// back through callbacks that fill the list fields below.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Commands for the five pickers; only the operator command has a CanExecute check, and
        /// that check tracks whether _operatorList has arrived.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectTriggerPointCommand;
        /// <summary>
        /// Which picker last opened the shared dialog; HandleMultiSelectResponse reads it to decide
        /// which filter list the confirmed ticks belong to, so each Show method sets it before
        /// calling ShowMultiSelect.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request serves every picker; the view listens to it through SelectedItemRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup results, null until their InitViewData callbacks run; the Show methods read them
        /// to build the dialog content.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _ownerSiteList;
        /// <summary>
        /// Choices for how Description is matched, built once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Values bound to the time pickers; the setters mirror them into Filter.TimeFrom and
        /// Filter.TimeTo, and CheckFilterSettingsBeforeLoad briefly reuses these two fields to hold
        /// the creation dates across a load.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        /// <summary>
        /// Used only between CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad, to
        /// carry the expiry dates across a load.
        /// </summary>
        private DateTime? _expiryDateFrom;
        private DateTime? _expiryDateTo;

        /// <summary>
        /// Builds the commands and the interaction request only; lookups start in InitViewData, so
        /// every list field is still null when this returns.
        /// </summary>
        [ImportingConstructor]
        public PackAlertReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            // CanExecute is false until the operator lookup returns; the callback in InitViewData
            // raises RaiseCanExecuteChanged so the button turns on then.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectTriggerPointCommand = new DelegateCommand(ShowTriggerPoint);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands / Relays

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand 
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
        }

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public ICommand SelectTriggerPointCommand
        {
            get { return _selectTriggerPointCommand; }
        }
        #endregion

        #region Settings Properties

        public string Title
        {
            get { return "Item Alert Report Filter"; }
        }

        /// <summary>
        /// True only once the site lookup has returned more than one site; with a single site, or
        /// none yet, the owner site picker stays hidden. The site callback raises the change for
        /// it.
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        /// <summary>
        /// The date properties pass straight through to Filter and raise a change only when the
        /// value differs, so setting the same date again notifies nothing.
        /// </summary>
        public DateTime? CreateDateFrom
        {
            get { return Filter.CreateDateFrom; }
            set
            {
                if (Filter.CreateDateFrom != value)
                {
                    Filter.CreateDateFrom = value;
                    RaisePropertyChanged(() => CreateDateFrom);
                }
            }
        }

        public DateTime? CreateDateTo
        {
            get { return Filter.CreateDateTo; }
            set
            {
                if (Filter.CreateDateTo != value)
                {
                    Filter.CreateDateTo = value;
                    RaisePropertyChanged(() => CreateDateTo);
                }
            }
        }

        /// <summary>
        /// Unlike the date properties, the picker value lives in _timeFrom, and Filter holds a copy
        /// made by ConvertDateToTimeSpan; a null value is handed to that conversion as well.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        public DateTime? ExpiryDateFrom
        {
            get { return Filter.ExpiryDateFrom; }
            set
            {
                if (Filter.ExpiryDateFrom != value)
                {
                    Filter.ExpiryDateFrom = value;
                    RaisePropertyChanged(() => ExpiryDateFrom);
                }
            }
        }

        public DateTime? ExpiryDateTo
        {
            get { return Filter.ExpiryDateTo; }
            set
            {
                if (Filter.ExpiryDateTo != value)
                {
                    Filter.ExpiryDateTo = value;
                    RaisePropertyChanged(() => ExpiryDateTo);
                }
            }
        }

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
        /// Selects how Description is matched; the bound options come from DescriptionFilterList.
        /// </summary>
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

        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string GIAI
        {
            get { return Filter.GIAI; }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        /// <summary>
        /// The nullable flags pass null through to Filter alongside true and false, giving the
        /// bound control three states.
        /// </summary>
        public bool? IsActiveAlert
        {
            get { return Filter.IsActiveAlert; }
            set
            {
                if (Filter.IsActiveAlert != value)
                {
                    Filter.IsActiveAlert = value;
                    RaisePropertyChanged(() => IsActiveAlert);
                }
            }
        } 

        public bool? IsRecurring
        {
            get { return Filter.IsRecurring; }
            set
            {
                if (Filter.IsRecurring != value)
                {
                    Filter.IsRecurring = value;
                    RaisePropertyChanged(() => IsRecurring);
                }
            }
        }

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
        #endregion

        #region Behaviours and Relays

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Opens the shared dialog with the prepared items; the callback runs when it closes, and
        /// only a confirmed dialog updates the filter. Content is cast back to a list; if it is not
        /// one, the cast gives null, which each Update method ignores.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse(confirmation.Content as List<SelectedItemViewModel>);
                    }
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // The confirmed items go to the list named by _selectedItemEnum, as set by whichever
            // Show method opened the dialog.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;

                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;

                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;

                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;

                case MultiSelectEnum.TriggerPoint:
                    UpdateTriggerPointFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, every picker list is cleared and owner sites go back to the user's
        /// default site. With false, an empty list becomes null, so a picker whose every box was
        /// unticked reaches the search in the same state as one never opened.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                // A new list is built rather than cleared, since OwnerSiteIds may be null at this
                // point.
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.TriggerPointEnums = null;
            }
            else
            {
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                {
                    Filter.OwnerSiteIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
                if (Filter.TriggerPointEnums != null && Filter.TriggerPointEnums.Count == 0)
                {
                    Filter.TriggerPointEnums = null;
                }
            }
        }

        #region Transfer Point selection

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                // Opens no dialog if the transfer point lookup has not returned yet, because the
                // list stays null until then. Unlike the operator command, this command has no
                // CanExecute guard.
                foreach (var item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Inactive items are left out unless already chosen; for example, an inactive
                // point saved in the filter still appears, ticked, so the user can remove it.
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Ticks every offered item whose id is already in the filter, so the dialog opens
            // showing the current selection.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var x in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
	            {
                    x.IsSelected = true;
	            }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the list with the ids still ticked; unticking every box gives an empty list,
        /// which makes IsTransferPointSelected false and which Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Reads Filter without a null check, so Filter must exist whenever the view reads this
        /// flag; the same holds for the other IsXSelected flags.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return (Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0); }
        }

        #endregion

        #region Speciality Selection

        /// <summary>
        /// Like transfer points, this returns without opening a dialog while its lookup is pending.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Same rule as transfer points: inactive specialities appear only if already
                // chosen.
                foreach (var item in _specialityList)
                {
                    if (item.IsActive || 
                        (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var x in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every box leaves an empty list, not null, until Search normalises it.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }


        public bool IsSpecialitySelected
        {
            get { return (Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0); }
        }

        #endregion

        #region OwnerSite selection

        /// <summary>
        /// Opens no dialog until the site lookup returns.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;
            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _ownerSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _ownerSiteList)
                {
                    // The default site placed in the filter by CreateDefaultFilter is always
                    // offered, and preselected below, whether or not it is active.
                    if (item.IsActive ||
                        (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (var x in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every site leaves an empty list, which drops the default site set by
                // CreateDefaultFilter.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get { return (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0); }
        }

        #endregion

        #region Operator selection

        /// <summary>
        /// CanExecute for the operator command; false while the operator lookup is pending.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Reads _operatorList without a null check, so it depends on ShowOperatorEnabled keeping
        /// the command off until the list arrives.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var x in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Same rebuild as the other id pickers: only ticked ids are kept, and an empty
                // result stays empty until Search.
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return (Filter.OperatorIds != null && Filter.OperatorIds.Count > 0); }
        }

        #endregion

        #region Trigger Point selection

        /// <summary>
        /// Offers a fixed list of twelve scanned areas rather than a lookup, so this picker opens
        /// at once and ignores IsShowInactive. The code later matches and parses each item's Name
        /// as enum text, for example WasherLoad for ScannedAreaEnum.WasherLoad.
        /// </summary>
        private void ShowTriggerPoint()
        {
            _selectedItemEnum = MultiSelectEnum.TriggerPoint;
            var content = new List<SelectedItemViewModel>();

            content.Add(new SelectedItemViewModel("Washer Returns", ScannedAreaEnum.WasherReturns.ToString(), true));
            content.Add(new SelectedItemViewModel("Washer Load", ScannedAreaEnum.WasherLoad.ToString(), true));
            content.Add(new SelectedItemViewModel("Washer Unload", ScannedAreaEnum.WasherUnload.ToString(), true));
            content.Add(new SelectedItemViewModel("Wash Inspection", ScannedAreaEnum.WashInspection.ToString(), true));
            content.Add(new SelectedItemViewModel("Manual Wash", ScannedAreaEnum.ManualWash.ToString(), true));
            content.Add(new SelectedItemViewModel("IAP", ScannedAreaEnum.IAP.ToString(), true));
            content.Add(new SelectedItemViewModel("IAP Pack Timer", ScannedAreaEnum.IAPPackTimer.ToString(), true));
            content.Add(new SelectedItemViewModel("IAP Inspection", ScannedAreaEnum.IAPInspection.ToString(), true));
            content.Add(new SelectedItemViewModel("Autoclave Load", ScannedAreaEnum.AutoclaveLoad.ToString(), true));
            content.Add(new SelectedItemViewModel("Autoclave Unload", ScannedAreaEnum.AutoclaveUnload.ToString(), true));
            content.Add(new SelectedItemViewModel("Despatch", ScannedAreaEnum.Despatch.ToString(), true));
            content.Add(new SelectedItemViewModel("Theatre Patient", ScannedAreaEnum.TheatrePatient.ToString(), true));

            // Preselects the saved trigger points by matching each enum's text to an item's Name.
            if (Filter != null && Filter.TriggerPointEnums != null)
            {
                foreach (var tp in Filter.TriggerPointEnums)
                {
                    content.FirstOrDefault(x => x.Name == tp.ToString()).IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Trigger Point");
        }

        /// <summary>
        /// Rebuilds the list from the ticked items, parsing each Name back into ScannedAreaEnum;
        /// for example, a ticked item named IAPPackTimer becomes ScannedAreaEnum.IAPPackTimer.
        /// Unticking every box leaves an empty list.
        /// </summary>
        private void UpdateTriggerPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TriggerPointEnums = new List<ScannedAreaEnum>();
                foreach (var item in response.Where(x => x.IsSelected))
                {
                    Filter.TriggerPointEnums.Add((ScannedAreaEnum) Enum.Parse(typeof (ScannedAreaEnum), item.Name));
                }
                RaisePropertyChanged(() => IsTriggerPointSelected);
            }
        }

        public bool IsTriggerPointSelected
        {
            get { return (Filter.TriggerPointEnums != null && Filter.TriggerPointEnums.Count > 0); }
        }

        #endregion

        #endregion

        #region Initialisation

        /// <summary>
        /// Calls the base setup first, then rebuilds the time pickers from the times held in Filter
        /// and requests the lookups.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The conversion hands its result to a callback that sets TimeFrom, and that setter
            // writes Filter.TimeFrom again through ConvertDateToTimeSpan.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

            // The null check stops the three match options from being added a second time if
            // InitViewData runs again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();

                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndWith);       
            }

            // Lookups fill asynchronously. Until each callback runs, its list is null, and the
            // matching picker either opens no dialog or is disabled.
            _dataService.GetAllTransferPoints(list =>
            {
                // Transfer points, operators and sites are sorted by Description, while
                // specialities keep the order in which the service returns them.
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Epr20, list =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Needed so the operator button turns on; the other pickers have no CanExecute and
                // simply return while their list is null.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));

                // Lets the view show or hide the owner site picker now that the site count is
                // known.
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);
        }

        #endregion

        #region Setup and initialise parameters

        /// <summary>
        /// Turns empty picker lists into null before the base search runs; see ResetMultiSiteLists.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportPackAlertFilterDTO> callback)
        {
            // The callback clears the time pickers, and with them Filter.TimeFrom and TimeTo, and
            // starts the creation range at the start of today.
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.CreateDateFrom = DateTime.Today;

                callback(filter);
            });

            // Runs after the base call returns: owner sites default to the user's default site, so
            // IsOwnerSiteSelected is true straight after a reset.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            RaisePropertyChanged(() => IsOwnerSiteSelected);

            ResetSavedFilter();
        }
       
        /// <summary>
        /// Identifies this screen's saved filters as PackAlert.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackAlert;
        }

        /// <summary>
        /// A saved filter carries no creation or expiry range; its times are kept as tick counts in
        /// TimeFromTicks and TimeToTicks, which UpdateFilterSettingsAfterLoad turns back into
        /// times.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.CreateDateFrom = null;
            Filter.CreateDateTo = null;
            Filter.ExpiryDateFrom = null;
            Filter.ExpiryDateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Stashes the creation and expiry dates before a load replaces Filter's values; here
        /// _timeFrom and _timeTo hold creation dates, not times.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.CreateDateFrom;
            _timeTo = Filter.CreateDateTo;
            _expiryDateFrom = Filter.ExpiryDateFrom;
            _expiryDateTo = Filter.ExpiryDateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Puts the stashed dates back before restoring times. The order matters because setting
        /// TimeFrom below overwrites _timeFrom, which until then holds CreateDateFrom. For example,
        /// a creation start of today, stashed before the load, is still today afterwards even
        /// though the saved filter had no date.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            CreateDateFrom = _timeFrom;
            CreateDateTo = _timeTo;
            ExpiryDateFrom = _expiryDateFrom;
            ExpiryDateTo = _expiryDateTo;
            // Ticks become Filter times, then picker values; going through the TimeFrom setter
            // also writes Filter.TimeFrom again through ConvertDateToTimeSpan.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// fieldId names a Filter property, and each case nulls that list and refreshes its flag;
        /// any other name does nothing. Clearing OwnerSiteIds leaves it null rather than restoring
        /// the default site.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "TriggerPointEnums":
                    Filter.TriggerPointEnums = null;
                    RaisePropertyChanged(() => IsTriggerPointSelected);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Tags the picker that opened the shared dialog; only HandleMultiSelectResponse reads it.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint = 0,
            Speciality = 1,
            OwnerSite = 2,
            Operator = 3,
            TriggerPoint = 4,
        }
    }
}
