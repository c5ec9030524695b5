/*
 * Backs a loan-kit search filter screen. Each bound filter property reads and writes a field of
 * the base class's Filter object, and raises a change notice only when the value differs. When the
 * view data is initialised, asynchronous lookups fill private lists of suppliers, operators,
 * reasons, consultants and procedures. A workstation request then either fixes a default transfer
 * point or loads transfer points to choose from. Each Select...Command builds a tick-list from one
 * of those lists, pre-ticks the ids already in Filter, records which list is open in
 * _selectedItemEnum and raises SelectedItemRequest; a confirmed reply is routed back by that enum
 * into the matching id list on Filter, and empty id lists are turned into null before each search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.LoanKit.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Loan;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// Registered with MEF under its interface, so consumers resolve it as
    /// ILoanKitModuleFilterViewModel; the constructor marked ImportingConstructor is the one MEF
    /// uses to supply both data services.
    /// </summary>
    [Export(typeof(ILoanKitModuleFilterViewModel))]
    public class LoanKitModuleFilterViewModel : EditFilterSearchViewModel<LoanKitFilterDTO>, ILoanKitModuleFilterViewModel
    {
        /// <summary>
        /// Supplies suppliers and active operators, and, only when the workstation has no transfer
        /// point, the transfer locations of the default site.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Supplies the consultant and procedure lists used by two of the pickers.
        /// </summary>
        private readonly ILoanKitDataService _loanKitDataService;
        /// <summary>
        /// Each of the five commands is wired to one Show...Selection method in the constructor and
        /// is never replaced afterwards.
        /// </summary>
        private readonly DelegateCommand _selectReasonForLoanCommand;
        private readonly DelegateCommand _selectSuppliersCommand;
        private readonly DelegateCommand _selectOrderedByCommand;
        private readonly DelegateCommand _selectConsultantCommand;
        private readonly DelegateCommand _selectProcedureCommand;
        /// <summary>
        /// Starts true and becomes false only when the workstation reply carries a non-empty
        /// transfer point id.
        /// </summary>
        private bool _isTransferPointNotSet;
        /// <summary>
        /// Remembers the workstation's transfer point so CreateDefaultFilter can write it back onto
        /// every new default filter; null means none was found or the reply has not arrived yet.
        /// </summary>
        private Guid? _defaultWorkstationTransferPoint;
        /// <summary>
        /// Stays null unless InitViewData takes the branch where the workstation has no transfer
        /// point.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _transferPoints;
        /// <summary>
        /// The five lookup lists stay null until their asynchronous callback runs, and each
        /// Show...Selection method returns early while its list is null, so a picker opened too
        /// soon simply does nothing.
        /// </summary>
        private List<ForeignKeyItem> _suppliers;
        private List<ForeignKeyItem> _operators;
        private List<LookupHeaderDTO> _reasonsForLoan;
        private List<ConsultantListDTO> _consultants;
        private List<ProcedureListDTO> _procedures;
        /// <summary>
        /// Records which picker was opened last so HandleMultiSelectResponse knows which Filter id
        /// list a reply belongs to; opening another picker before the first reply returns would
        /// overwrite it.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Raised by ShowMultiSelect; whatever the view attaches to its Raised event shows the
        /// dialog, and the callback given to Raise receives the resulting Confirmation.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        [ImportingConstructor]
        public LoanKitModuleFilterViewModel(ILookupsDataService lookupsDataService, ILoanKitDataService loanKitDataService)
        {
            _lookupsDataService = lookupsDataService;
            _loanKitDataService = loanKitDataService;
            // The not-set state is the starting state until InitViewData learns otherwise.
            _isTransferPointNotSet = true;

            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _selectSuppliersCommand = new DelegateCommand(ShowSupplierSelection);
            _selectReasonForLoanCommand = new DelegateCommand(ShowReasonSelection);
            _selectOrderedByCommand = new DelegateCommand(ShowOrderedByOperatorSelection);
            _selectConsultantCommand = new DelegateCommand(ShowConsultantSelection);
            _selectProcedureCommand = new DelegateCommand(ShowProcedureSelection);

            // Twelve statuses are offered, and they are sorted by Description before being
            // exposed, so the list is ordered by its text rather than by enum order.
            var loanKitStatuses = new List<LoanKitStatus>
            {
                new LoanKitStatus(LoanKitStatusEnum.PendingBooking),
                new LoanKitStatus(LoanKitStatusEnum.PendingDelivery),
                new LoanKitStatus(LoanKitStatusEnum.OnLoan),
                new LoanKitStatus(LoanKitStatusEnum.Overdue),
                new LoanKitStatus(LoanKitStatusEnum.PendingSterilisation),
                new LoanKitStatus(LoanKitStatusEnum.PendingOff),
                new LoanKitStatus(LoanKitStatusEnum.Decontamination),
                new LoanKitStatus(LoanKitStatusEnum.Cleaning),
                new LoanKitStatus(LoanKitStatusEnum.Boxing),
                new LoanKitStatus(LoanKitStatusEnum.BeingBuilt),
                new LoanKitStatus(LoanKitStatusEnum.ToSteriliser),
                new LoanKitStatus(LoanKitStatusEnum.Sterilisation)
            };

            LoanKitStatuses = new ObservableCollection<LoanKitStatus>(loanKitStatuses.OrderBy(x => x.Description));

            // All four date pickers start selectable; each ...DateFilterType setter turns its flag
            // off when PolicyNone is chosen.
            CanSelectOrderDate = true;
            CanSelectRequiredByDate = true;
            CanSelectTheatreDate = true;
            CanSelectReturnDate = true;

            // Already null by default; stays null until the workstation callback supplies a
            // transfer point.
            _defaultWorkstationTransferPoint = default(Guid?);
        }

        public ICommand SelectReasonForLoanCommand
        {
            get { return _selectReasonForLoanCommand; }
        }

        public ICommand SelectSuppliersCommand
        {
            get { return _selectSuppliersCommand; }
        }

        public ICommand SelectOrderedByCommand
        {
            get { return _selectOrderedByCommand; }
        }

        public ICommand SelectConsultantCommand
        {
            get { return _selectConsultantCommand; }
        }

        public ICommand SelectProcedureCommand
        {
            get { return _selectProcedureCommand; }
        }

        /// <summary>
        /// Set from the workstation callback in InitViewData; the setter notifies only on a real
        /// change.
        /// </summary>
        public bool IsTransferPointNotSet
        {
            get
            {

                return _isTransferPointNotSet;
            }

            set
            {
                if (_isTransferPointNotSet != value)
                {
                    _isTransferPointNotSet = value;
                    RaisePropertyChanged(() => IsTransferPointNotSet);
                }
            }
        }

        /// <summary>
        /// These four flags are plain auto-properties with no notification of their own, so the
        /// ...DateFilterType setters raise their change notices explicitly.
        /// </summary>
        public bool CanSelectOrderDate { get; set; }


        public bool CanSelectRequiredByDate { get; set; } 

        public bool CanSelectTheatreDate { get; set; } 

        public bool CanSelectReturnDate { get; set; }

        #region Filter Properties
        /// <summary>
        /// None of the filter properties holds a value locally: each reads and writes the matching
        /// field of Filter and notifies only when the new value differs, so setting the same value
        /// again raises no event.
        /// </summary>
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

        public string PatientReference
        {
            get { return Filter.PatientReference; }

            set
            {
                if (Filter.PatientReference != value)
                {
                    Filter.PatientReference = value;
                    RaisePropertyChanged(() => PatientReference);
                }
            }
        }

        public string ExternalReference
        {
            get { return Filter.ExternalReference; }

            set
            {
                if (Filter.ExternalReference != value)
                {
                    Filter.ExternalReference = value;
                    RaisePropertyChanged(() => ExternalReference);
                }
            }
        }

        public string PONumber
        {
            get { return Filter.PONumber; }

            set
            {
                if (Filter.PONumber != value)
                {
                    Filter.PONumber = value;
                    RaisePropertyChanged(() => PONumber);
                }
            }
        }

        public LoanKitStatusEnum? LoanKitStatus
        {
            get { return Filter.LoanKitStatus; }

            set
            {
                if (Filter.LoanKitStatus != value)
                {
                    Filter.LoanKitStatus = value;
                    RaisePropertyChanged(() => LoanKitStatus);
                }
            }
        }

        public Guid? TransferPointId
        {
            get { return Filter.TransferPointId; }

            set
            {
                if (Filter.TransferPointId != value)
                {
                    Filter.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                }
            }
        }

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

        public bool OverdueOnly
        {
            get { return Filter.OverdueOnly; }

            set
            {
                if (Filter.OverdueOnly != value)
                {
                    Filter.OverdueOnly = value;
                    RaisePropertyChanged(() => OverdueOnly);
                }
            }
        }

        public ReportNumericFilterTypeEnum CreatedDateFilterType
        {
            get { return Filter.CreatedDateFilterType; }

            set
            {
                if (Filter.CreatedDateFilterType != value)
                {
                    Filter.CreatedDateFilterType = value;
                    RaisePropertyChanged(() => CreatedDateFilterType);
                }
            }
        }

        public DateTime? CreatedDate
        {
            get { return Filter.CreatedDate; }

            set
            {
                if (Filter.CreatedDate != value)
                {
                    Filter.CreatedDate = value;
                    RaisePropertyChanged(() => CreatedDate);
                }
            }
        }

        /// <summary>
        /// Choosing PolicyNone clears OrderDate on Filter and turns CanSelectOrderDate off,
        /// notifying both; any other type turns it back on. For example, switching from PolicyNone
        /// to another type makes the date selectable again but leaves OrderDate null until the user
        /// picks one.
        /// </summary>
        public ReportNumericFilterTypeEnum OrderDateFilterType
        {
            get { return Filter.OrderDateFilterType; }

            set
            {
                if (Filter.OrderDateFilterType != value)
                {
                    Filter.OrderDateFilterType = value;
                    RaisePropertyChanged(() => OrderDateFilterType);

                    if (Filter.OrderDateFilterType == ReportNumericFilterTypeEnum.PolicyNone)
                    {
                        // Writes straight to Filter rather than through the OrderDate property,
                        // which is why the OrderDate notice is raised by hand two lines below.
                        Filter.OrderDate = null;
                        CanSelectOrderDate = false;

                        RaisePropertyChanged(() => OrderDate);
                        RaisePropertyChanged(() => CanSelectOrderDate);
                    }
                    else
                    {
                        CanSelectOrderDate = true;
                        RaisePropertyChanged(() => CanSelectOrderDate);
                    }
                }
            }
        }

        public DateTime? OrderDate
        {
            get { return Filter.OrderDate; }

            set
            {
                if (Filter.OrderDate != value)
                {
                    Filter.OrderDate = value;
                    RaisePropertyChanged(() => OrderDate);
                }
            }
        }

        /// <summary>
        /// Same rule as OrderDateFilterType, applied to RequiredDate and CanSelectRequiredByDate:
        /// PolicyNone clears the date and disables it, any other type re-enables it.
        /// </summary>
        public ReportNumericFilterTypeEnum RequiredDateFilterType
        {
            get { return Filter.RequiredDateFilterType; }

            set
            {
                if (Filter.RequiredDateFilterType != value)
                {
                    Filter.RequiredDateFilterType = value;
                    RaisePropertyChanged(() => RequiredDateFilterType);

                    if (Filter.RequiredDateFilterType == ReportNumericFilterTypeEnum.PolicyNone)
                    {
                        Filter.RequiredDate = null;
                        CanSelectRequiredByDate = false;

                        RaisePropertyChanged(() => RequiredDate);
                        RaisePropertyChanged(() => CanSelectRequiredByDate);
                    }
                    else
                    {
                        CanSelectRequiredByDate = true;
                        RaisePropertyChanged(() => CanSelectRequiredByDate);
                    }
                }
            }
        }

        public DateTime? RequiredDate
        {
            get { return Filter.RequiredDate; }

            set
            {
                if (Filter.RequiredDate != value)
                {
                    Filter.RequiredDate = value;
                    RaisePropertyChanged(() => RequiredDate);
                }
            }
        }

        /// <summary>
        /// Same rule as OrderDateFilterType, applied to TheatreDate and CanSelectTheatreDate.
        /// </summary>
        public ReportNumericFilterTypeEnum TheatreDateFilterType
        {
            get { return Filter.TheatreDateFilterType; }

            set
            {
                if (Filter.TheatreDateFilterType != value)
                {
                    Filter.TheatreDateFilterType = value;
                    RaisePropertyChanged(() => TheatreDateFilterType);

                    if (Filter.TheatreDateFilterType == ReportNumericFilterTypeEnum.PolicyNone)
                    {
                        Filter.TheatreDate = null;
                        CanSelectTheatreDate = false;

                        RaisePropertyChanged(() => TheatreDate);
                        RaisePropertyChanged(() => CanSelectTheatreDate);
                    }
                    else
                    {
                        CanSelectTheatreDate = true;
                        RaisePropertyChanged(() => CanSelectTheatreDate);
                    }
                }
            }
        }

        public DateTime? TheatreDate
        {
            get { return Filter.TheatreDate; }

            set
            {
                if (Filter.TheatreDate != value)
                {
                    Filter.TheatreDate = value;
                    RaisePropertyChanged(() => TheatreDate);
                }
            }
        }

        /// <summary>
        /// Same rule as OrderDateFilterType, applied to ReturnDate and CanSelectReturnDate.
        /// </summary>
        public ReportNumericFilterTypeEnum ReturnDateFilterType
        {
            get { return Filter.ReturnDateFilterType; }

            set
            {
                if (Filter.ReturnDateFilterType != value)
                {
                    Filter.ReturnDateFilterType = value;
                    RaisePropertyChanged(() => ReturnDateFilterType);

                    if (Filter.ReturnDateFilterType == ReportNumericFilterTypeEnum.PolicyNone)
                    {
                        Filter.ReturnDate = null;
                        CanSelectReturnDate = false;

                        RaisePropertyChanged(() => ReturnDate);
                        RaisePropertyChanged(() => CanSelectReturnDate);
                    }
                    else
                    {
                        CanSelectReturnDate = true;
                        RaisePropertyChanged(() => CanSelectReturnDate);
                    }
                }
            }
        }

        public DateTime? ReturnDate
        {
            get { return Filter.ReturnDate; }

            set
            {
                if (Filter.ReturnDate != value)
                {
                    Filter.ReturnDate = value;
                    RaisePropertyChanged(() => ReturnDate);
                }
            }
        }

        #endregion

        /// <summary>
        /// Null until InitViewData finds no workstation transfer point and the default-site
        /// transfer locations arrive; assigning a new collection notifies, mutating the existing
        /// one is left to the collection itself.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get
            {
                return _transferPoints;
            }

            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }

        /// <summary>
        /// Filled once in the constructor and not replaced anywhere in this class.
        /// </summary>
        public ObservableCollection<LoanKitStatus> LoanKitStatuses { get; set; }

        //Edit Filter

        public string Title
        {
            get { return "Loan Kit Filter"; }
        }

        /// <summary>
        /// Calls the base first, then starts six asynchronous requests without waiting for any of
        /// them, so each list becomes usable whenever its own reply arrives.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The lookup lists are filled by asynchronous callbacks and start out as null. The
            // Show...Selection methods open no picker while its list is still null.
            DataService.DispatchRequest<GetLoanKitReasonLookupListRequest, LookupListResponse>(
                new GetLoanKitReasonLookupListRequest(),
                response => _reasonsForLoan = new List<LookupHeaderDTO>(response.Entities.OrderBy(x => x.Description)));

            // Lists are re-sorted on arrival: suppliers and operators by Description, consultants
            // by LastName and procedures by Code.
            _lookupsDataService.GetSuppliers(
                list =>
                    {
                        _suppliers = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    },
                    false);

            _lookupsDataService.GetAllActiveOperators(
                list =>
                {
                    _operators = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                });

            _loanKitDataService.GetAllConsultants(
                list =>
                {
                    _consultants = new List<ConsultantListDTO>(list.OrderBy(x => x.LastName));
                });

            _loanKitDataService.GetAllProcedures(
                list =>
                {
                    _procedures = new List<ProcedureListDTO>(list.OrderBy(x => x.Code));
                });

            // The workstation reply decides the transfer point mode. A non-null entity with a
            // non-empty id is written straight into Filter and remembered as the default;
            // otherwise the default-site transfer locations are fetched for the user to choose
            // from.
            DataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(
            new GetTransferWorkstationRequest(),
            response =>
            {
                if (response.Entity != null && response.Entity.TransferPointId != Guid.Empty)
                {
                    // Assigns Filter directly, so no TransferPointId change notice is raised by
                    // this assignment.
                    Filter.TransferPointId = response.Entity.TransferPointId;

                    _defaultWorkstationTransferPoint = response.Entity.TransferPointId;

                    IsTransferPointNotSet = false;
                    RaisePropertyChanged(() => IsTransferPointNotSet);
                }
                else
                {
                    // Loaded only on this branch, so TransferPoints stays null whenever a
                    // workstation transfer point exists.
                    _lookupsDataService.GetAllTransferLocationsByDefaultSite(
                        list =>
                        {
                            this.TransferPoints = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
                        }, false);

                    IsTransferPointNotSet = true;
                    RaisePropertyChanged(() => IsTransferPointNotSet);
                }
            });
             
        }

        /// <summary>
        /// Wraps the base default-filter creation. When the base hands back a new filter, the four
        /// date flags are reset to selectable, the caller's callback runs, and only then is the
        /// remembered workstation transfer point written onto Filter.
        /// </summary>
        protected override void CreateDefaultFilter(Action<LoanKitFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                CanSelectOrderDate = true;
                CanSelectRequiredByDate = true;
                CanSelectTheatreDate = true;
                CanSelectReturnDate = true;

                callback(filter);

                 // Placed after the callback so the value lands on whichever Filter is current
                 // once the callback has run; with no remembered transfer point, TransferPointId
                 // is left as the new filter has it.
                 if (_defaultWorkstationTransferPoint != null)
                 {
                     Filter.TransferPointId = _defaultWorkstationTransferPoint.Value;
                 }
            });
        }

        /// <summary>
        /// Normalises the multi-select id lists before the base search runs: empty lists become
        /// null and non-empty ones are kept as they are.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            base.Search();
        }

        /// <summary>
        /// Publishes the LoanKitFilter session event after the base activation work has run.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<SessionUserControlEvent>()
                .Publish(SessionUserControlEnum.LoanKitFilter);
        }

        /// <summary>
        /// Publishes the deactivated event first and calls the base afterwards, the reverse of the
        /// order used on activation.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>()
                .Publish(SessionUserControlEnum.LoanKitFilterDeactivated);

            base.OnViewDeactivated();
        }

        #region Multiselect

        /// <summary>
        /// Exposed through the interface so the view can subscribe to the request's Raised event;
        /// raising stays inside this class through the private field.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Sends the tick-list as the Confirmation's Content, and the callback casts that Content
        /// back to a List&lt;SelectedItemViewModel&gt;, so the dialog must return a list of that
        /// type there. When the dialog is cancelled, Confirmed is false and Filter is left
        /// untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation
                {
                    Title = title,
                    Content = content,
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
        /// Routes the reply by _selectedItemEnum, which the last Show...Selection call set just
        /// before raising the dialog; each value has exactly one case here.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch(_selectedItemEnum)
            {
                case MultiSelectEnum.Suppliers:
                    UpdateSuppliersFilter(response);
                    break;
                case MultiSelectEnum.ReasonForLoan:
                    UpdateReasonForLoanFilter(response);
                    break;
                case MultiSelectEnum.OrderedBy:
                    UpdateOrderedByOpeartorFilter(response);
                    break;
                case MultiSelectEnum.Consultant:
                    UpdateConsultantFilter(response);
                    break;
                case MultiSelectEnum.Procedure:
                    UpdateProcedureFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset true every id list is set to null; with false only lists that exist and
        /// hold zero items are nulled. For example, SupplierIds [] and ConsultantIds [id1] become
        /// null and [id1]. Returns at once when there is no Filter yet.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.SupplierIds = null;
                Filter.ReasonForLoanLookupIds = null;
                Filter.OrderedByOperatorIds = null;
                Filter.ConsultantIds = null;
                Filter.ProcedureIds = null;
            }
            else
            {
                if (Filter.SupplierIds != null && Filter.SupplierIds.Count == 0)
                {
                    Filter.SupplierIds = null;
                }

                if (Filter.ReasonForLoanLookupIds != null && Filter.ReasonForLoanLookupIds.Count == 0)
                {
                    Filter.ReasonForLoanLookupIds = null;
                }

                if (Filter.OrderedByOperatorIds != null && Filter.OrderedByOperatorIds.Count == 0)
                {
                    Filter.OrderedByOperatorIds = null;
                }

                if (Filter.ConsultantIds != null && Filter.ConsultantIds.Count == 0)
                {
                    Filter.ConsultantIds = null;
                }

                if (Filter.ProcedureIds != null && Filter.ProcedureIds.Count == 0)
                {
                    Filter.ProcedureIds = null;
                }
            }
        }

        #region Suppliers
        /// <summary>
        /// Returns early until the supplier lookup has arrived. Otherwise it builds one item per
        /// supplier, pre-ticks those whose Id is already in Filter.SupplierIds, and opens the
        /// dialog. For example, suppliers A, B and C with SupplierIds [B] open with only B ticked.
        /// </summary>
        private void ShowSupplierSelection()
        {
            if (_suppliers == null)
            {
                return;
            }

            // Set before the dialog is raised so the reply is routed to the supplier list.
            _selectedItemEnum = MultiSelectEnum.Suppliers;

            var selectedItemList = new List<SelectedItemViewModel>();
            foreach (var item in _suppliers)
            {
                selectedItemList.Add(new SelectedItemViewModel(item));
            }

            if (Filter != null && Filter.SupplierIds != null)
            {
                foreach (var selectedItem in selectedItemList.Where(x => Filter.SupplierIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItemList, "Select Supplier");
        }

        /// <summary>
        /// Replaces SupplierIds with the ids of every ticked item, in list order. Continuing the
        /// example, also ticking C gives [B, C]. Unticking everything gives an empty list, which
        /// IsSupplierSelected reports as false and Search later turns into null. A null response
        /// leaves the filter as it was.
        /// </summary>
        private void UpdateSuppliersFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SupplierIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsSupplierSelected);
            }
        }

        /// <summary>
        /// True only when SupplierIds holds at least one id; its notice is raised after each
        /// confirmed supplier pick.
        /// </summary>
        public bool IsSupplierSelected
        {
            get
            {
                return Filter.SupplierIds != null && Filter.SupplierIds.Count > 0; ;
            }
        }
        #endregion

        #region Reason For Loan
        /// <summary>
        /// Same flow as the supplier picker, over the reason lookup list and
        /// ReasonForLoanLookupIds, with all reasons offered.
        /// </summary>
        private void ShowReasonSelection()
        {
            if (_reasonsForLoan == null)
            {
                return;
            }

            _selectedItemEnum = MultiSelectEnum.ReasonForLoan;

            var selectedItemList = new List<SelectedItemViewModel>();
            foreach (var item in _reasonsForLoan)
            {
                selectedItemList.Add(new SelectedItemViewModel(item));
            }

            if (Filter != null && Filter.ReasonForLoanLookupIds != null)
            {
                foreach (var selectedItem in selectedItemList.Where(x => Filter.ReasonForLoanLookupIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItemList, "Select Reason For Loan");
        }

        /// <summary>
        /// Overwrites ReasonForLoanLookupIds with the ticked ids and notifies
        /// IsReasonForLoanSelected; a null response changes nothing.
        /// </summary>
        private void UpdateReasonForLoanFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ReasonForLoanLookupIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsReasonForLoanSelected);
            }
        }

        /// <summary>
        /// True only when at least one reason id is held.
        /// </summary>
        public bool IsReasonForLoanSelected
        {
            get
            {
                return Filter.ReasonForLoanLookupIds != null && Filter.ReasonForLoanLookupIds.Count > 0; ;
            }
        }

        #endregion

        #region Ordered By

        /// <summary>
        /// Same flow as the supplier picker, over the operator list and OrderedByOperatorIds.
        /// </summary>
        private void ShowOrderedByOperatorSelection()
        {
            if (_operators == null)
            {
                return;
            }

            _selectedItemEnum = MultiSelectEnum.OrderedBy;

            var selectedItemList = new List<SelectedItemViewModel>();
            foreach (var item in _operators)
            {
                selectedItemList.Add(new SelectedItemViewModel(item));
            }

            if (Filter != null && Filter.OrderedByOperatorIds != null)
            {
                foreach (var selectedItem in selectedItemList.Where(x => Filter.OrderedByOperatorIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItemList, "Select Ordered By Opeartor");
        }

        /// <summary>
        /// Overwrites OrderedByOperatorIds with the ticked ids; a null response changes nothing.
        /// </summary>
        private void UpdateOrderedByOpeartorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OrderedByOperatorIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsOrderedByOperatorSelected);
            }
        }

        /// <summary>
        /// True only when at least one operator id is held.
        /// </summary>
        public bool IsOrderedByOperatorSelected
        {
            get
            {
                return Filter.OrderedByOperatorIds != null && Filter.OrderedByOperatorIds.Count > 0; ;
            }
        }
        #endregion
        #region Consultant
        /// <summary>
        /// Unlike suppliers, reasons and operators, only consultants with IsActive true are
        /// offered, labelled by DisplayName. A consultant id already in ConsultantIds that is now
        /// inactive gets no item, so it cannot be shown ticked and is dropped from ConsultantIds on
        /// the next confirmed pick.
        /// </summary>
        private void ShowConsultantSelection()
        {
            if (_consultants == null)
            {
                return;
            }

            _selectedItemEnum = MultiSelectEnum.Consultant;

            var selectedItemList = new List<SelectedItemViewModel>();
            foreach (var item in _consultants.Where(x => x.IsActive == true))
            {
                selectedItemList.Add(new SelectedItemViewModel(item.DisplayName, item.Id, true));
            }

            if (Filter != null && Filter.ConsultantIds != null)
            {
                foreach (var selectedItem in selectedItemList.Where(x => Filter.ConsultantIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItemList, "Select Consultant");
        }

        /// <summary>
        /// Overwrites ConsultantIds with the ticked ids and notifies IsConsultantSelected; a null
        /// response changes nothing.
        /// </summary>
        private void UpdateConsultantFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ConsultantIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsConsultantSelected);
            }
        }

        public bool IsConsultantSelected
        {
            get
            {
                return Filter.ConsultantIds != null && Filter.ConsultantIds.Count > 0; ;
            }
        }

        #endregion
        #region Procedure
        /// <summary>
        /// Offers only procedures with IsActive true, labelled by CodeAndDescription; as with
        /// consultants, an inactive id already in ProcedureIds is dropped on the next confirmed
        /// pick.
        /// </summary>
        private void ShowProcedureSelection()
        {
            if (_procedures == null)
            {
                return;
            }

            _selectedItemEnum = MultiSelectEnum.Procedure;

            var selectedItemList = new List<SelectedItemViewModel>();
            foreach (var item in _procedures.Where(x => x.IsActive == true))
            {
                selectedItemList.Add(new SelectedItemViewModel(item.CodeAndDescription, item.Id, true));
            }

            if (Filter != null && Filter.ProcedureIds != null)
            {
                foreach (var selectedItem in selectedItemList.Where(x => Filter.ProcedureIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItemList, "Select Procedure");
        }

        /// <summary>
        /// Overwrites ProcedureIds with the ticked ids and notifies IsProcedureSelected; a null
        /// response changes nothing.
        /// </summary>
        private void UpdateProcedureFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcedureIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsProcedureSelected);
            }
        }

        /// <summary>
        /// True only when at least one procedure id is held.
        /// </summary>
        public bool IsProcedureSelected
        {
            get
            {
                return Filter.ProcedureIds != null && Filter.ProcedureIds.Count > 0;
            }
        }
        #endregion

        #region private types and methods

        /// <summary>
        /// One value per picker. HandleMultiSelectResponse has a case for each, so adding a picker
        /// needs a value here and a matching case there; a value without a case would drop its
        /// reply silently.
        /// </summary>
        private enum MultiSelectEnum
        {
            Suppliers,
            ReasonForLoan,
            OrderedBy,
            Consultant,
            Procedure
        }

        #endregion

        #endregion
    }
}
