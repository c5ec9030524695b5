/*
 * Builds and holds the filter for the item non-conformance details report, reading and writing the
 * ReportNonConformanceFilterDTO that the base class exposes as Filter. Text, code, number and date
 * fields pass straight through to Filter, while the four time pickers are kept as DateTime values
 * and converted to TimeSpan on each change. InitViewData requests the lookup lists through
 * callbacks. Each Select command builds a checklist or tree from its list, ticks what Filter
 * already holds and raises an interaction request. A shared tag routes the confirmed response to
 * the Update method that rebuilds that Filter list, and Search and the save/load overrides reshape
 * Filter around the base class calls.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers import
    /// IPackNonConformanceReportFilterViewModel and receive this sealed class. The generic argument
    /// fixes Filter to ReportNonConformanceFilterDTO everywhere below.
    /// </summary>
    [Export(typeof(IPackNonConformanceReportFilterViewModel))]
    public sealed class PackNonConformanceReportFilterViewModel : ReportFilterSearchViewModel<ReportNonConformanceFilterDTO>, IPackNonConformanceReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Source of every lookup list. Each call in InitViewData hands its list back through a
        /// callback rather than a return value, so the fields it fills stay null until that
        /// callback has run.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// The concrete DelegateCommand fields are kept alongside the ICommand properties so that
        /// InitViewData can call RaiseCanExecuteChanged on the three operator commands when their
        /// lists arrive.
        /// </summary>
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectModuleCommand;
        private DelegateCommand _selectTheatreCommand;

        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectCreationOperatorCommand;
        private DelegateCommand _selectSignOffOperatorCommand;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectProcessTreeCommand;
        private DelegateCommand _selectNewProcessTreeCommand;
        private DelegateCommand _selectNonConformanceReasonCommand;

        private DelegateCommand _selectNonConformanceRootCauseCommand;
        private DelegateCommand _selectCategoryCommand;
        private DelegateCommand _selectPatientImpactCommand;
        private DelegateCommand _selectAccountableOperatorCommand;

        /// <summary>
        /// Shared between each Show method and the dialog callbacks. A Show method writes the
        /// selector it is about to open, and HandleMultiSelectResponse or HandleTreeViewResponse
        /// reads it to pick the Update method. It holds only the most recently opened selector, so
        /// the routing assumes one dialog is answered before another is raised.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Raised for the flat checklist selectors. Prism invokes the callback given to Raise when
        /// the view closes the dialog, and the Confirmation carries the content both ways.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Separate request for the two process selectors, whose content is a two-level tree of
        /// SelectedItemTreeViewModel rather than a flat list.
        /// </summary>
        private InteractionRequest<Confirmation> _treeViewRequest;

        /// <summary>
        /// Lookup caches, each null until its data service callback in InitViewData has run. The
        /// Show methods and the CanExecute delegates test for null to tell whether the data has
        /// arrived. Each callback replaces its list wholesale, and no code here edits one in place.
        /// </summary>
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<ModuleDTO> _moduleList;
        private IList<ForeignKeyItem> _theatreList;
        private IList<ForeignKeyItem> _creationOperatorList;
        private IList<ForeignKeyItem> _signOffOperatorList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _nonConformanceReasonList;
        /// <summary>
        /// Area rows for the Process tree. Each carries an AreaDescription and a StatusDescList,
        /// which ShowProcessTree turns into a parent node with one child per description.
        /// </summary>
        private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;

        /// <summary>
        /// Same shape as _packStatusArea, but filled from GetNCTrackingStatusAreaList and used for
        /// the Sent To Process tree, whose selection is kept apart in NewProcessDescriptions.
        /// </summary>
        private IEnumerable<TrackingStatusAreaDTO> _packNewStatusArea;
        private IList<LookupHeaderDTO> _nonConformanceRootCauseList;
        /// <summary>
        /// Categories and patient impacts keep the order the service returns. Their selectors list
        /// every entry, active or not.
        /// </summary>
        private IEnumerable<LookupHeaderDTO> _packCategories;
        private IEnumerable<LookupHeaderDTO> _patientImpacts;
        private IEnumerable<ForeignKeyItem> _accountableOperatorList;

        // Observable Collections
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Choice lists for the match-type and option combos. InitViewData builds each one only
        /// while it is still null, so later initialisation keeps the same collection instances.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _stockDescriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _commentFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _machineFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _ncUniqueCodeFilterList;
        private ObservableCollection<FilterExclusionTypeEnum> _adHocFilterList;
        private ObservableCollection<ConcessionStatusEnum> _concessionStatusList;
        /// <summary>
        /// Backing values for the four time pickers, kept as DateTime? because the pickers bind to
        /// dates while Filter stores TimeSpan. During loading they also serve as temporary storage:
        /// CheckFilterSettingsBeforeLoad puts the Filter dates in them, and
        /// UpdateFilterSettingsAfterLoad reads them back before the time setters overwrite them.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        private DateTime? _actionTimeFrom;
        private DateTime? _actionTimeTo;
        /// <summary>
        /// Set in the constructor. No Filter field backs the title, so it is never written into the
        /// DTO.
        /// </summary>
        private String _title;        

        #endregion Fields

        #region Constructors

        /// <summary>
        /// MEF calls this constructor and supplies the lookups service. Only the commands, the
        /// interaction requests and the title are set up here; no lookup data is requested until
        /// InitViewData runs.
        /// </summary>
        [ImportingConstructor]
        public PackNonConformanceReportFilterViewModel(ILookupsDataService dataService)
        {
            // Dependency injected through the constructor.
            _dataService = dataService;

            // Each command runs its Show method directly. A DelegateCommand built without a
            // CanExecute delegate is always enabled, so these Show methods return early themselves
            // while their list is still null.
            _selectSpecialityCommand = new DelegateCommand(this.ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(this.ShowItemType);
            _selectModuleCommand = new DelegateCommand(this.ShowModule);
            _selectTheatreCommand = new DelegateCommand(this.ShowTheatre);
            _selectOwnerSiteCommand = new DelegateCommand(this.ShowOwnerSite);
            _selectProcessingSiteCommand = new DelegateCommand(this.ShowProcessingSite);
            // The operator commands use a CanExecute delegate instead of a null check in their
            // Show methods. The button stays disabled until the list is non-null, and InitViewData
            // calls RaiseCanExecuteChanged when each operator list arrives so the UI asks again.
            _selectCreationOperatorCommand = new DelegateCommand(this.ShowCreationOperator, this.ShowCreationOperatorEnabled);
            _selectSignOffOperatorCommand = new DelegateCommand(this.ShowSignOffOperator, this.ShowSignOffOperatorEnabled);
            _selectTransferPointCommand = new DelegateCommand(this.ShowTransferPoint);
            _selectProcessTreeCommand = new DelegateCommand(this.ShowProcessTree);
            _selectNewProcessTreeCommand = new DelegateCommand(this.ShowNewProcessTree);
            _selectNonConformanceReasonCommand = new DelegateCommand(this.ShowNonConformanceReason);

            _selectNonConformanceRootCauseCommand = new DelegateCommand(this.ShowNonConformanceRootCause);
            _selectCategoryCommand = new DelegateCommand(this.ShowCategory);
            _selectPatientImpactCommand = new DelegateCommand(this.ShowPatientImpact);
            _selectAccountableOperatorCommand = new DelegateCommand(this.ShowAccountableOperator,this.ShowAccountableOperatorEnabled);

            // Both requests are created once and live as long as the view model.
            // SelectedItemRequest and TreeViewRequest expose them as IInteractionRequest.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _treeViewRequest = new InteractionRequest<Confirmation>();
            _title = "Item Non Conformance Details Report Filter";
        }

        #endregion Constructors

        #region Commands

        /// <summary>
        /// Exposed as ICommand for binding. The concrete DelegateCommand stays private, so only
        /// this class can raise CanExecuteChanged.
        /// </summary>
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectModuleCommand
        {
            get { return _selectModuleCommand; }
        }

        public ICommand SelectTheatreCommand
        {
            get { return _selectTheatreCommand; }
        }

        public ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectCreationOperatorCommand
        {
            get { return _selectCreationOperatorCommand; }
        }

        public ICommand SelectSignOffOperatorCommand
        {
            get { return _selectSignOffOperatorCommand; }
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }
        
        public ICommand SelectNonConformanceReasonCommand
        {
            get { return _selectNonConformanceReasonCommand; }
        }

        public ICommand SelectNonConformanceRootCauseCommand
        {
            get { return _selectNonConformanceRootCauseCommand; }
        }

        public ICommand SelectProcessTreeCommand
        {
            get { return _selectProcessTreeCommand; }
        }
        public ICommand SelectNewProcessTreeCommand
        {
            get { return _selectNewProcessTreeCommand; }
        }

        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }
        public ICommand SelectPatientImpactCommand
        {
            get { return _selectPatientImpactCommand; }
        }

        public ICommand SelectAccountableOperatorCommand
        {
            get { return _selectAccountableOperatorCommand; }
        }

        #endregion Commands

        #region Properties

        /// <summary>
        /// Gets/sets the title of the filter.
        /// </summary>
        public String Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                }
            }
        }

        /// <summary>
        /// True only when the site lookup holds two or more entries: one site gives false, three
        /// give true, and a list that has not arrived yet gives false. The site callback in
        /// InitViewData raises the change, because this value is computed and has no setter.
        /// </summary>
        public Boolean IsDisplayOwnerSite
        {
            get
            {
                return _ownerSiteList != null && _ownerSiteList.Count > 1 ? true : false;
            }
        }

        /// <summary>
        /// Gets/sets the filter date from.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
            // Like most properties here, the value lives in Filter rather than in a field, so the
            // DTO always holds what the screen shows. PropertyChanged fires only when the new
            // value differs from the stored one.
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        /// <summary>
        /// Gets/sets the filter date to.
        /// </summary>
        public DateTime? DateTo
        {
            get
            {
                return Filter.DateTo;
            }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// Unlike DateFrom, the picker value is kept in _timeFrom and Filter receives only the
        /// TimeSpan made by ConvertDateToTimeSpan. The getter returns the stored DateTime, not a
        /// value rebuilt from Filter.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }

            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Filter.TimeFrom is written only inside the inequality check, so setting the
                    // same DateTime again leaves Filter untouched. For that reason
                    // UpdateFilterSettingsAfterLoad writes Filter.TimeFrom itself before calling
                    // this setter.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get
            {
                return _timeTo;
            }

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
        
        /// <summary>
        /// The action dates and times follow the same split as DateFrom and TimeFrom, but target
        /// the Action fields of Filter. CreateDefaultFilter clears the action times and leaves
        /// these dates as the base class creates them.
        /// </summary>
        public DateTime? ActionDateFrom
        {
            get
            {
                return Filter.ActionDateFrom;
            }
            set
            {
                if (Filter.ActionDateFrom != value)
                {
                    Filter.ActionDateFrom = value;
                    RaisePropertyChanged(() => ActionDateFrom);
                }
            }
        }

        public DateTime? ActionDateTo
        {
            get
            {
                return Filter.ActionDateTo;
            }
            set
            {
                if (Filter.ActionDateTo != value)
                {
                    Filter.ActionDateTo = value;
                    RaisePropertyChanged(() => ActionDateTo);
                }
            }
        }

        public DateTime? ActionTimeFrom
        {
            get { return _actionTimeFrom; }

            set
            {
                if (_actionTimeFrom != value)
                {
                    _actionTimeFrom = value;
                    // Apart from the load path, this setter is the only code here that writes
                    // Filter.ActionTimeFrom. InitViewData reads that field back to seed the
                    // picker.
                    Filter.ActionTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => ActionTimeFrom);
                }
            }
        }

        public DateTime? ActionTimeTo
        {
            get
            {
                return _actionTimeTo;
            }

            set
            {
                if (_actionTimeTo != value)
                {
                    _actionTimeTo = value;
                    Filter.ActionTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => ActionTimeTo);
                }
            }
        }

        /// <summary>
        /// Free text paired with DescriptionFilterType. The text and its match type are stored in
        /// separate Filter fields, so changing one never resets the other.
        /// </summary>
        public String Description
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
        /// Meant to hold one of the values in DescriptionFilterList, which InitViewData fills with
        /// Contains, StartsWith and EndsWith. The setter itself accepts any ReportFilterTypeEnum
        /// value.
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

        /// <summary>
        /// Item-level code fields. StockUniqueCode and StockGIAI further down are the pack-level
        /// counterparts and write separate Filter properties.
        /// </summary>
        public String UniqueCode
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

        public String UserCode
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

        public String GIAI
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
        /// Nullable so the field can be left empty. The setter forwards null to Filter like any
        /// other value, as CycleNumber does.
        /// </summary>
        public Int32? LotNumber
        {
            get { return Filter.LotNumber; }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }
        
        /// <summary>
        /// Paired with MachineFilterType in the same way that Description is paired with
        /// DescriptionFilterType.
        /// </summary>
        public String Machine
        {
            get { return Filter.Machine; }
            set
            {
                if (Filter.Machine != value)
                {
                    Filter.Machine = value;
                    RaisePropertyChanged(() => Machine);
                }
            }
        }

        public ReportFilterTypeEnum MachineFilterType
        {
            get { return Filter.MachineFilterType; }
            set
            {
                if (Filter.MachineFilterType != value)
                {
                    Filter.MachineFilterType = value;
                    RaisePropertyChanged(() => MachineFilterType);
                }
            }
        }

        public Int32? CycleNumber
        {
            get { return Filter.CycleNumber; }
            set
            {
                if (Filter.CycleNumber != value)
                {
                    Filter.CycleNumber = value;
                    RaisePropertyChanged(() => CycleNumber);
                }
            }
        }

        /// <summary>
        /// Matched using NCUniqueCodeFilterType, whose choices come from NCUniqueCodeFilterList.
        /// </summary>
        public String NonConformanceUniqueCode
        {
            get { return Filter.NonConformanceUniqueCode; }
            set
            {
                if (Filter.NonConformanceUniqueCode != value)
                {
                    Filter.NonConformanceUniqueCode = value;
                    RaisePropertyChanged(() => NonConformanceUniqueCode);
                }
            }
        }

        public ReportFilterTypeEnum NCUniqueCodeFilterType
        {
            get { return Filter.NCUniqueCodeFilterType; }
            set
            {
                if (Filter.NCUniqueCodeFilterType != value)
                {
                    Filter.NCUniqueCodeFilterType = value;
                    RaisePropertyChanged(() => NCUniqueCodeFilterType);
                }
            }
        }

        /// <summary>
        /// Three-valued: null, true and false are distinct values passed through to Filter. A
        /// binding that can only produce true or false cannot return the field to null.
        /// </summary>
        public Boolean? IsRecordClosed
        {
            get { return Filter.IsRecordClosed; }
            set
            {
                if (Filter.IsRecordClosed != value)
                {
                    Filter.IsRecordClosed = value;
                    RaisePropertyChanged(() => IsRecordClosed);
                }
            }
        }
        
        public String Comment
        {
            get { return Filter.Comment; }
            set
            {
                if (Filter.Comment != value)
                {
                    Filter.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }
        }

        public ReportFilterTypeEnum CommentFilterType
        {
            get { return Filter.CommentFilterType; }
            set
            {
                if (Filter.CommentFilterType != value)
                {
                    Filter.CommentFilterType = value;
                    RaisePropertyChanged(() => CommentFilterType);
                }
            }
        }

        //Pack Level
        public String StockDescription
        {
            // Pack-level text with its own match type, StockDescriptionFilterType, independent of
            // the item-level Description pair.
            get { return Filter.StockDescription; }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => StockDescription);
                }
            }
        }

        public ReportFilterTypeEnum StockDescriptionFilterType
        {
            get { return Filter.StockDescriptionFilterType; }
            set
            {
                if (Filter.StockDescriptionFilterType != value)
                {
                    Filter.StockDescriptionFilterType = value;
                    RaisePropertyChanged(() => StockDescriptionFilterType);
                }
            }
        }

        //Pack Level
        public String StockUniqueCode
        {
            get { return Filter.StockUniqueCode; }
            set
            {
                if (Filter.StockUniqueCode != value)
                {
                    Filter.StockUniqueCode = value;
                    RaisePropertyChanged(() => StockUniqueCode);
                }
            }
        }

        //Pack Level
        public String StockGIAI
        {
            get { return Filter.StockGIAI; }
            set
            {
                if (Filter.StockGIAI != value)
                {
                    Filter.StockGIAI = value;
                    RaisePropertyChanged(() => StockGIAI);
                }
            }
        }

        /// <summary>
        /// A plain date range with no time companion, unlike DateFrom and ActionDateFrom.
        /// AmendFilterSettingsBeforeSave does not touch these or the concession expiry dates, so
        /// they are saved as they stand.
        /// </summary>
        public DateTime? TargetCompletionDateFrom
        {
            get
            {
                return Filter.TargetCompletionDateFrom;
            }
            set
            {
                if (Filter.TargetCompletionDateFrom != value)
                {
                    Filter.TargetCompletionDateFrom = value;
                    RaisePropertyChanged(() => TargetCompletionDateFrom);
                }
            }
        }

        public DateTime? TargetCompletionDateTo
        {
            get
            {
                return Filter.TargetCompletionDateTo;
            }
            set
            {
                if (Filter.TargetCompletionDateTo != value)
                {
                    Filter.TargetCompletionDateTo = value;
                    RaisePropertyChanged(() => TargetCompletionDateTo);
                }
            }
        }

        /// <summary>
        /// Nullable, while ConcessionStatusList offers only Passed, Denied and Pending. Null is
        /// therefore a fourth state that the list itself cannot select.
        /// </summary>
        public ConcessionStatusEnum? ConcessionStatus
        {
            get
            {
                return Filter.ConcessionStatus;
            }
            set
            {
                if (Filter.ConcessionStatus != value)
                {
                    Filter.ConcessionStatus = value;
                    RaisePropertyChanged(() => ConcessionStatus);
                }
            }
        }

        public DateTime? ConcessionExpiryDateFrom
        {
            get
            {
                return Filter.ConcessionExpiryDateFrom;
            }
            set
            {
                if (Filter.ConcessionExpiryDateFrom != value)
                {
                    Filter.ConcessionExpiryDateFrom = value;
                    RaisePropertyChanged(() => ConcessionExpiryDateFrom);
                }
            }
        }

        public DateTime? ConcessionExpiryDateTo
        {
            get
            {
                return Filter.ConcessionExpiryDateTo;
            }
            set
            {
                if (Filter.ConcessionExpiryDateTo != value)
                {
                    Filter.ConcessionExpiryDateTo = value;
                    RaisePropertyChanged(() => ConcessionExpiryDateTo);
                }
            }
        }

        /// <summary>
        /// Exposed under a different name from the DTO field it wraps, Filter.AdhocRecord.
        /// CreateDefaultFilter writes that field directly and then raises AdHocFilterType so the
        /// combo refreshes.
        /// </summary>
        public FilterExclusionTypeEnum AdHocFilterType
        {
            get { return Filter.AdhocRecord; }
            set
            {
                if (Filter.AdhocRecord != value)
                {
                    Filter.AdhocRecord = value;
                    RaisePropertyChanged(() => AdHocFilterType);
                }
            }
        }

        /// <summary>
        /// Gets/sets the report required flag.
        /// </summary>
        public Boolean ReportRequired
        {
            // CreateDefaultFilter writes false to Filter.ReportRequired directly, bypassing this
            // setter and its notification.
            get
            {
                return Filter.ReportRequired;
            }
            set
            {
                if (Filter.ReportRequired != value)
                {
                    Filter.ReportRequired = value;
                    RaisePropertyChanged(() => ReportRequired);
                }
            }
        }

        public String PatientRef
        {
            get
            {
                return Filter.PatientRef;
            }
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        /// <summary>
        /// Setters exist for every option list, but InitViewData assigns the backing fields
        /// directly, so only an assignment through these setters raises PropertyChanged.
        /// </summary>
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

        //Pack Level
        public ObservableCollection<ReportFilterTypeEnum> StockDescriptionFilterList
        {
            get { return _stockDescriptionFilterList; }
            set
            {
                if (_stockDescriptionFilterList != value)
                {
                    _stockDescriptionFilterList = value;
                    RaisePropertyChanged(() => StockDescriptionFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> CommentFilterList
        {
            get { return _commentFilterList; }
            set
            {
                if (_commentFilterList != value)
                {
                    _commentFilterList = value;
                    RaisePropertyChanged(() => CommentFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> MachineFilterList
        {
            get { return _machineFilterList; }
            set
            {
                if (_machineFilterList != value)
                {
                    _machineFilterList = value;
                    RaisePropertyChanged(() => MachineFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> NCUniqueCodeFilterList
        {
            get { return _ncUniqueCodeFilterList; }
            set
            {
                if (_ncUniqueCodeFilterList != value)
                {
                    _ncUniqueCodeFilterList = value;
                    RaisePropertyChanged(() => NCUniqueCodeFilterList);
                }
            }
        }

        public ObservableCollection<FilterExclusionTypeEnum> AdHocFilterList
        {
            get { return _adHocFilterList; }
            set
            {
                if (_adHocFilterList != value)
                {
                    _adHocFilterList = value;
                    RaisePropertyChanged(() => AdHocFilterList);
                }
            }
        }

        public ObservableCollection<ConcessionStatusEnum> ConcessionStatusList
        {
            get { return _concessionStatusList; }
            set
            {
                if (_concessionStatusList != value)
                {
                    _concessionStatusList = value;
                    RaisePropertyChanged(() => ConcessionStatusList);
                }
            }
        }

        #endregion Properties

        #region Interaction Requests

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// Wraps the content in a Confirmation and raises it. The callback runs when the dialog
        /// closes, and only a confirmed dialog reaches HandleMultiSelectResponse, so cancelling
        /// leaves Filter as it was. The response is read back from confirmation.Content through an
        /// as cast; content of any other type arrives as null, and every Update method ignores
        /// null.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse(confirmation.Content as List<SelectedItemViewModel>);
                }
            });
        }

        /// <summary>
        /// Routes by _selectedItemEnum, which the Show method that opened the dialog set. Process
        /// and NewProcess have no case here and are ignored, because their responses come back
        /// through HandleTreeViewResponse instead.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    {
                        UpdateTransferPointFilter(response);
                        break;
                    }
                case MultiSelectEnum.Speciality:
                    {
                        UpdateSpecialityFilter(response);
                        break;
                    }
                case MultiSelectEnum.ItemType:
                    {
                        UpdateItemTypeFilter(response);
                        break;
                    }
                case MultiSelectEnum.Module:
                    {
                        UpdateModuleFilter(response);
                        break;
                    }
                case MultiSelectEnum.Theatre:
                    {
                        UpdateTheatreFilter(response);
                        break;
                    }
                case MultiSelectEnum.OwnerSite:
                    {
                        UpdateOwnerSiteFilter(response);
                        break;
                    }
                case MultiSelectEnum.ProcessingSite:
                    {
                        UpdateProcessingSiteFilter(response);
                        break;
                    }
                case MultiSelectEnum.CreationOperator:
                    {
                        UpdateCreationOperatorFilter(response);
                        break;
                    }
                case MultiSelectEnum.SignOffOperator:
                    {
                        UpdateSignOffOperatorFilter(response);
                        break;
                    }

                case MultiSelectEnum.NonConformanceReason:
                    {
                        UpdateNonConformanceReasonFilter(response);
                        break;
                    }
                case MultiSelectEnum.NonConformanceRootCause:
                    {
                        UpdateNonConformanceRootCauseFilter(response);
                        break;
                    }
                case MultiSelectEnum.Category:
                    {
                        UpdateCategoryFilter(response);
                        break;
                    }
                case MultiSelectEnum.PatientImpact:
                    {
                        UpdatePatientImpactFilter(response);
                        break;
                    }
                case MultiSelectEnum.AccountableOperator:
                    {
                        UpdateAccountableOperatorFilter(response);
                        break;
                    }
            }
        }

        /// <summary>
        /// Search calls this with false. Each selection list that exists but is empty is set to
        /// null, so an empty selection and no selection reach the base search the same way.
        /// Example: ticking nothing in the theatre dialog leaves TheatreIds as an empty list, and
        /// before searching it becomes null.
        /// </summary>
        private void ResetMultiSiteLists(Boolean reset)
        {
            // Without a Filter there is nothing to clean, so the method does nothing.
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                // Reset filter.

                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;
                Filter.ModuleIds = null;
                Filter.OwnerSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };
                Filter.ProcessingSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };
                Filter.CreationOperatorIds = null;
                Filter.SignOffOperatorIds = null;
                Filter.NonConformanceReasonIds = null;
                Filter.TheatreIds = null;
                Filter.PackStatusList = null;
                Filter.ProcessDescriptions = null;
                Filter.NewProcessDescriptions = null;
                Filter.PackNewStatusList = null;
                Filter.NonConformanceRootCauseIds = null;
                Filter.CategoryIds = null;
                Filter.PatientImpactIds = null;
                Filter.AccountableOperatorIds = null;
            }
            else
            {
                // Filter Clean up
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0) Filter.TransferPointIds = null;
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0) Filter.SpecialityIds = null;
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0) Filter.ItemTypeIds = null;
                if (Filter.ModuleIds != null && Filter.ModuleIds.Count == 0) Filter.ModuleIds = null;
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0) Filter.ProcessingSiteIds = null;
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0) Filter.OwnerSiteIds = null;
                if (Filter.CreationOperatorIds != null && Filter.CreationOperatorIds.Count == 0) Filter.CreationOperatorIds = null;
                if (Filter.SignOffOperatorIds != null && Filter.SignOffOperatorIds.Count == 0) Filter.SignOffOperatorIds = null;
                if (Filter.NonConformanceReasonIds != null && Filter.NonConformanceReasonIds.Count == 0) Filter.NonConformanceReasonIds = null;
                if (Filter.TheatreIds != null && Filter.TheatreIds.Count == 0) Filter.TheatreIds = null;
                if (Filter.PackStatusList != null && Filter.PackStatusList.Count == 0) Filter.PackStatusList = null;
                if (Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count == 0) Filter.ProcessDescriptions = null;
                if (Filter.NewProcessDescriptions != null && Filter.NewProcessDescriptions.Count == 0) Filter.NewProcessDescriptions = null;
                if (Filter.PackNewStatusList != null && Filter.PackNewStatusList.Count == 0) Filter.PackNewStatusList = null;
                if (Filter.NonConformanceRootCauseIds != null && Filter.NonConformanceRootCauseIds.Count == 0) Filter.NonConformanceRootCauseIds = null;
                if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0) Filter.CategoryIds = null;
                if (Filter.PatientImpactIds != null && Filter.PatientImpactIds.Count == 0) Filter.PatientImpactIds = null;
                if (Filter.AccountableOperatorIds != null && Filter.AccountableOperatorIds.Count == 0) Filter.AccountableOperatorIds = null;
            }
        }

        /// <summary>
        /// Overrides the base hook. Each case nulls the matching Filter list and raises its
        /// IsXSelected property, since that value is computed from the list. The case keys are the
        /// Filter property names; a name with no case changes nothing.
        /// </summary>
        protected override void ClearMultiSelection(String fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds": { Filter.TransferPointIds = null; RaisePropertyChanged(() => IsTransferPointSelected); break; }
                case "SpecialityIds": { Filter.SpecialityIds = null; RaisePropertyChanged(() => IsSpecialitySelected); break; }
                case "ItemTypeIds": { Filter.ItemTypeIds = null; RaisePropertyChanged(() => IsItemTypeSelected); break; }
                case "ModuleIds": { Filter.ModuleIds = null; RaisePropertyChanged(() => IsModuleSelected); break; }
                case "OwnerSiteIds": { Filter.OwnerSiteIds = null; RaisePropertyChanged(() => IsOwnerSiteSelected); break; }
                case "ProcessingSiteIds": { Filter.ProcessingSiteIds = null; RaisePropertyChanged(() => IsProcessingSiteSelected); break; }
                case "CreationOperatorIds": { Filter.CreationOperatorIds = null; RaisePropertyChanged(() => IsCreationOperatorSelected); break; }
                case "SignOffOperatorIds": { Filter.SignOffOperatorIds = null; RaisePropertyChanged(() => IsSignOffOperatorSelected); break; }
                case "NonConformanceReasonIds": { Filter.NonConformanceReasonIds = null; RaisePropertyChanged(() => IsNonConformanceReasonSelected); break; }
                case "TheatreIds": { Filter.TheatreIds = null; RaisePropertyChanged(() => IsTheatreSelected); break; }                
                case "ProcessDescriptions": { Filter.ProcessDescriptions = null; RaisePropertyChanged(() => IsProcessSelected); break; }
                case "NewProcessDescriptions": { Filter.NewProcessDescriptions = null; RaisePropertyChanged(() => IsNewProcessSelected); break; }
                case "NonConformanceRootCauseIds": { Filter.NonConformanceRootCauseIds = null; RaisePropertyChanged(() => IsNonConformanceRootCauseSelected); break; }
                case "CategoryIds": { Filter.CategoryIds = null; RaisePropertyChanged(() => IsCategorySelected); break; }
                case "PatientImpactIds": { Filter.PatientImpactIds = null; RaisePropertyChanged(() => IsPatientImpactSelected); break; }
                case "AccountableOperatorIds": { Filter.AccountableOperatorIds = null; RaisePropertyChanged(() => IsAccountableOperatorSelected); break; }
            }
        }

        public IInteractionRequest TreeViewRequest
        {
            get
            {
                return _treeViewRequest;
            }
        }

        /// <summary>
        /// Same pattern as ShowMultiSelect, but for tree content and through _treeViewRequest.
        /// Again, only a confirmed dialog updates Filter.
        /// </summary>
        private void ShowTreeView(List<SelectedItemTreeViewModel> content, String title)
        {
            _treeViewRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleTreeViewResponse(confirmation.Content as List<SelectedItemTreeViewModel>);
                }
            });
        }

        /// <summary>
        /// Only the two process selectors use the tree dialog, so only Process and NewProcess are
        /// handled here.
        /// </summary>
        private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Process:
                    {
                        UpdateProcessTreeFilter(response);
                        break;
                    }
                case MultiSelectEnum.NewProcess:
                    {
                        UpdateNewProcessTreeFilter(response);
                        break;
                    }
            }
        }

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // The selector tag is set only after the null check, so an early return leaves the
            // previous tag in place.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            // A fresh list of wrappers is built on every open, so ticks made in a cancelled dialog
            // are thrown away with it.
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            // With IsShowInactive set, every entry is listed. Otherwise inactive entries are kept
            // only when their id is already in the filter. Without that exception, an inactive id
            // in the filter would be missing from the dialog, and on confirm the Update method,
            // which rebuilds from the response alone, would drop it.
            if (IsShowInactive)
            {
                foreach (var x in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _transferPointList)
                {
                    // Only display active transfer point descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            // Ticks are applied after the list is built, matching on Id. An id in the filter that
            // is not in the lookup at all gets no row, so confirming the dialog removes it.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var item in content.Where(x => Filter.TransferPointIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// The filter list is replaced, not merged: it becomes exactly the ids ticked in the
        /// response, in response order. Example: with three rows and the first and third ticked,
        /// TransferPointIds becomes those two ids. A null response changes nothing.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty list; null and an empty list both give false. Each Update
        /// method and ClearMultiSelection raise it, because it is computed from Filter and has no
        /// setter.
        /// </summary>
        public Boolean IsTransferPointSelected
        {
            get { return (Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Built the same way as the transfer point selector. Specialities keep the service's
        /// order, because their callback copies the list without sorting.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _specialityList)
                {
                    // Only display active speciality descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in content.Where(x => Filter.SpecialityIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public Boolean IsSpecialitySelected
        {
            get { return (Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Item types come from GetAllCombinedPackItemTypes and, like specialities, are shown
        /// unsorted.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _itemTypeList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _itemTypeList)
                {
                    // Only display active item type descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in content.Where(x => Filter.ItemTypeIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public Boolean IsItemTypeSelected
        {
            get { return (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Modules ignore IsShowInactive: every module other than the two combined ones is listed,
        /// whatever its IsActive flag. Each ModuleDTO is copied into a ForeignKeyItem carrying its
        /// Id, Description and IsActive before it is wrapped.
        /// </summary>
        private void ShowModule()
        {
            if (_moduleList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Module;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            foreach (var x in _moduleList)
            {
                switch (x.ReferenceCode)
                {
                    // With Tracing extra logic is applied for combined module handling.
                    // The Combined modules (7 - Prepared For Sterilization and 10 - Tracking) 
                    // are not selectable on the report filter.
                    case ModuleEnum.ThePreparedForSterilization:
                    case ModuleEnum.TheTracking:
                        {
                            break;
                        }
                    default:
                        {
                            ForeignKeyItem item = new ForeignKeyItem { Id = x.Id, Description = x.Description, IsActive = x.IsActive };
                            content.Add(new SelectedItemViewModel(item));
                            break;
                        }
                }
            }

            // A module id in the filter that belongs to a combined module has no row, so
            // confirming this dialog removes it from ModuleIds.
            if (Filter != null && Filter.ModuleIds != null)
            {
                foreach (var item in content.Where(x => Filter.ModuleIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Area");
        }

        private void UpdateModuleFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.ModuleIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsModuleSelected);
            }
        }

        public Boolean IsModuleSelected
        {
            get { return (Filter.ModuleIds != null && Filter.ModuleIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Theatres arrive sorted by Description from InitViewData and are otherwise handled like
        /// transfer points.
        /// </summary>
        private void ShowTheatre()
        {
            if (_theatreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Theatre;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _theatreList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _theatreList)
                {
                    // Only display active theatre descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.TheatreIds != null && Filter.TheatreIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (var item in content.Where(x => Filter.TheatreIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Theatre");
        }

        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        public Boolean IsTheatreSelected
        {
            get { return (Filter.TheatreIds != null && Filter.TheatreIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Owner sites come from GetAllSiteLocations and processing sites from
        /// GetAllProcessingSiteLocations, so the two selectors can list different sites.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _ownerSiteList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _ownerSiteList)
                {
                    // Only display active area descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (var item in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public Boolean IsOwnerSiteSelected
        {
            get { return (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0) ? true : false; }
        }

        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _processingSiteList)
                {
                    // Only display active area descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Replaces the default that CreateDefaultFilter sets, a one-element list holding
        /// AuthorizationService.DefaultSiteLocationId, with whatever the user ticked. Unticking
        /// everything leaves an empty list, which Search turns into null.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public Boolean IsProcessingSiteSelected
        {
            get { return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0) ? true : false; }
        }

        #region Operator

        /// <summary>
        /// CanExecute for the raising-operator command. It returns false until the Creation
        /// operator list has arrived, which is why ShowCreationOperator has no null check of its
        /// own.
        /// </summary>
        private Boolean ShowCreationOperatorEnabled()
        {
            return _creationOperatorList != null ? true : false;
        }

        /// <summary>
        /// Tagged CreationOperator, though the dialog title calls it the raising operator.
        /// SignOffOperator likewise appears as the actioning operator.
        /// </summary>
        private void ShowCreationOperator()
        {
            _selectedItemEnum = MultiSelectEnum.CreationOperator;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _creationOperatorList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _creationOperatorList)
                {
                    // Only display active operator descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.CreationOperatorIds != null && Filter.CreationOperatorIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.CreationOperatorIds != null)
            {
                foreach (var item in content.Where(x => Filter.CreationOperatorIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Raising Operator");
        }

        private void UpdateCreationOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.CreationOperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCreationOperatorSelected);
            }
        }

        public Boolean IsCreationOperatorSelected
        {
            get { return (Filter.CreationOperatorIds != null && Filter.CreationOperatorIds.Count > 0) ? true : false; }
        }

        private Boolean ShowSignOffOperatorEnabled()
        {
            return _signOffOperatorList != null ? true : false;
        }

        /// <summary>
        /// Guarded by ShowSignOffOperatorEnabled, so the command runs only after the SignOff
        /// operator list has been stored.
        /// </summary>
        private void ShowSignOffOperator()
        {
            _selectedItemEnum = MultiSelectEnum.SignOffOperator;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _signOffOperatorList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _signOffOperatorList)
                {
                    // Only display active operator descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.SignOffOperatorIds != null && Filter.SignOffOperatorIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.SignOffOperatorIds != null)
            {
                foreach (var item in content.Where(x => Filter.SignOffOperatorIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Actioning Operator");
        }

        private void UpdateSignOffOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.SignOffOperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSignOffOperatorSelected);
            }
        }

        public Boolean IsSignOffOperatorSelected
        {
            get { return (Filter.SignOffOperatorIds != null && Filter.SignOffOperatorIds.Count > 0) ? true : false; }
        }

        #endregion Operator      
        
        private void ShowNonConformanceReason()
        {
            if (_nonConformanceReasonList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.NonConformanceReason;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _nonConformanceReasonList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _nonConformanceReasonList)
                {
                    // Only display active NC Reason descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.NonConformanceReasonIds != null && Filter.NonConformanceReasonIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.NonConformanceReasonIds != null)
            {
                foreach (var item in content.Where(x => Filter.NonConformanceReasonIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select NC Reason");
        }

        private void UpdateNonConformanceReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.NonConformanceReasonIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsNonConformanceReasonSelected);
            }
        }

        public Boolean IsNonConformanceReasonSelected
        {
            get { return (Filter.NonConformanceReasonIds != null && Filter.NonConformanceReasonIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Root causes arrive as LookupHeaderDTO rather than ForeignKeyItem, but they are filtered
        /// and ticked the same way, using IsActive and Id.
        /// </summary>
        private void ShowNonConformanceRootCause()
        {
            if (_nonConformanceRootCauseList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.NonConformanceRootCause;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var x in _nonConformanceRootCauseList)
                {
                    content.Add(new SelectedItemViewModel(x));
                }
            }
            else
            {
                foreach (var x in _nonConformanceRootCauseList)
                {
                    // Only display active NC Root Cause descriptions, or any custom descriptions that are currently inactive 
                    // but exist in the filter, yet the Include Inactive flag was not checked.
                    if (x.IsActive || (Filter != null && Filter.NonConformanceRootCauseIds != null && Filter.NonConformanceRootCauseIds.Contains(x.Id)))
                    {
                        content.Add(new SelectedItemViewModel(x));
                    }
                }
            }
            if (Filter != null && Filter.NonConformanceRootCauseIds != null)
            {
                foreach (var item in content.Where(x => Filter.NonConformanceRootCauseIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select NC Root Cause");
        }

        private void UpdateNonConformanceRootCauseFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.NonConformanceRootCauseIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsNonConformanceRootCauseSelected);
            }
        }

        public Boolean IsNonConformanceRootCauseSelected
        {
            get { return (Filter.NonConformanceRootCauseIds != null && Filter.NonConformanceRootCauseIds.Count > 0) ? true : false; }
        }
        
        /// <summary>
        /// Builds one parent node per area with one child per status description, all unticked,
        /// then ticks the children whose Description appears in ProcessDescriptions. Matching is by
        /// text, so a description listed under two areas is ticked in both.
        /// </summary>
        private void ShowProcessTree()
        {
            if (_packStatusArea == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Process;

            List<SelectedItemTreeViewModel> content = new List<SelectedItemTreeViewModel>();

            foreach (var x in _packStatusArea)
            {
                var row = new SelectedItemTreeViewModel();
                var children = new List<SelectedItemTreeViewModel>();

                // Always based on the all items list
                foreach (var desc in x.StatusDescList)
                {
                    var selectedDesc = new SelectedItemTreeViewModel
                    {
                        Description = desc,
                        IsSelected = false,
                    };
                    children.Add(selectedDesc);
                }
                row.Description = x.AreaDescription;
                row.IsSelected = false;
                row.Children = children;
                content.Add(row);
            }

            // A parent is ticked only when all of its children are. Example: an area with three
            // statuses, two of them in the filter, shows two ticked children and an unticked
            // parent; with all three in the filter, the parent is ticked too.
            if (Filter != null && Filter.ProcessDescriptions != null)
            {
                foreach(var item in content)
                {
                    foreach(var row in item.Children.Where(x => Filter.ProcessDescriptions.Contains(x.Description)))
                    {
                        row.IsSelected = true;
                    }
                    if(item.Children.Count() == item.Children.Where(x => x.IsSelected).Count())
                    {
                        item.IsSelected = true;
                    }
                }
            }

            ShowTreeView(content, "Select Process");
        }

        /// <summary>
        /// Only child nodes are read and a parent's IsSelected is ignored, so an area contributes
        /// only the children ticked in the response. Descriptions are appended in tree order, and a
        /// description ticked under two areas is added twice.
        /// </summary>
        private void UpdateProcessTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.ProcessDescriptions = new List<string>();
                foreach (var row in response)
                {
                    foreach (var item in row.Children)
                    {
                        if (item.IsSelected)
                        {
                            Filter.ProcessDescriptions.Add(item.Description);
                        }
                    }
                }
                RaisePropertyChanged(() => IsProcessSelected);
            }
        }

        public Boolean IsProcessSelected
        {
            get { return (Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Mirrors ShowProcessTree over _packNewStatusArea and Filter.NewProcessDescriptions, so
        /// the two trees keep separate selections.
        /// </summary>
        private void ShowNewProcessTree()
        {
            if (_packNewStatusArea == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.NewProcess;

            List<SelectedItemTreeViewModel> content = new List<SelectedItemTreeViewModel>();

            foreach (var x in _packNewStatusArea)
            {
                var row = new SelectedItemTreeViewModel();
                var children = new List<SelectedItemTreeViewModel>();

                // Always based on the all items list
                foreach (var desc in x.StatusDescList)
                {
                    var selectedDesc = new SelectedItemTreeViewModel
                    {
                        Description = desc,
                        IsSelected = false,
                    };
                    children.Add(selectedDesc);
                }
                row.Description = x.AreaDescription;
                row.IsSelected = false;
                row.Children = children;
                content.Add(row);
            }

            if (Filter != null && Filter.NewProcessDescriptions != null)
            {
                foreach (var item in content)
                {
                    foreach (var row in item.Children.Where(x => Filter.NewProcessDescriptions.Contains(x.Description)))
                    {
                        row.IsSelected = true;
                    }
                    if (item.Children.Count() == item.Children.Where(x => x.IsSelected).Count())
                    {
                        item.IsSelected = true;
                    }
                }
            }

            ShowTreeView(content, "Select Sent To Process");
        }

        private void UpdateNewProcessTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.NewProcessDescriptions = new List<string>();
                foreach (var row in response)
                {
                    foreach (var item in row.Children)
                    {
                        if (item.IsSelected)
                        {
                            Filter.NewProcessDescriptions.Add(item.Description);
                        }
                    }
                }
                RaisePropertyChanged(() => IsNewProcessSelected);
            }
        }

        public Boolean IsNewProcessSelected
        {
            get { return (Filter.NewProcessDescriptions != null && Filter.NewProcessDescriptions.Count > 0) ? true : false; }
        }
        

        #endregion Interaction Requests

        #region UI Interaction

        /// <summary>
        /// Categories are listed without any IsActive filtering. The added 'No Category' row is
        /// placed first and is ticked and returned through its Id like any real category, so
        /// choosing it puts that Id into CategoryIds.
        /// </summary>
        private void ShowCategory()
        {
            if (_packCategories == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            // Must contain no category option
            content.Add(new SelectedItemViewModel(new ForeignKeyItem { Id = Guid.Empty, Description = "No Category", IsActive = true }));

            foreach (var x in _packCategories)
            {
                content.Add(new SelectedItemViewModel(x));
            }
            if (Filter != null && Filter.CategoryIds != null)
            {
                foreach (var item in content.Where(x => Filter.CategoryIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Category");
        }

        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public Boolean IsCategorySelected
        {
            get { return (Filter.CategoryIds != null && Filter.CategoryIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// Listed in service order, with no inactive filtering and no added row.
        /// </summary>
        private void ShowPatientImpact()
        {
            if (_patientImpacts == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.PatientImpact;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            foreach (var x in _patientImpacts)
            {
                content.Add(new SelectedItemViewModel(x));
            }
            if (Filter != null && Filter.PatientImpactIds != null)
            {
                foreach (var item in content.Where(x => Filter.PatientImpactIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Patient Impact");
        }

        private void UpdatePatientImpactFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.PatientImpactIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsPatientImpactSelected);
            }
        }

        public Boolean IsPatientImpactSelected
        {
            get { return (Filter.PatientImpactIds != null && Filter.PatientImpactIds.Count > 0) ? true : false; }
        }

        /// <summary>
        /// CanExecute for the accountable operator command. It returns true once InitViewData has
        /// stored _accountableOperatorList.
        /// </summary>
        private Boolean ShowAccountableOperatorEnabled()
        {
            return _accountableOperatorList != null ? true : false;
        }

        /// <summary>
        /// Adds a 'No Accountable Operator' row ahead of the operators and, like the category
        /// selector, does not filter by IsActive, so inactive operators are always listed.
        /// </summary>
        private void ShowAccountableOperator()
        {
            _selectedItemEnum = MultiSelectEnum.AccountableOperator;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // Must contain no accountable operator option
            content.Add(new SelectedItemViewModel(new ForeignKeyItem { Id = Guid.Empty, Description = "No Accountable Operator", IsActive = true }));

            foreach (var x in _accountableOperatorList)
            {
                content.Add(new SelectedItemViewModel(x));               
            }
            if (Filter != null && Filter.AccountableOperatorIds != null)
            {
                foreach (var item in content.Where(x => Filter.AccountableOperatorIds.Contains(x.Id))) item.IsSelected = true;
            }

            ShowMultiSelect(content, "Select Accountable Operator");
        }

        private void UpdateAccountableOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Build a new list from the response and save the list back to the filter.
                Filter.AccountableOperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsAccountableOperatorSelected);
            }
        }

        public Boolean IsAccountableOperatorSelected
        {
            get { return (Filter.AccountableOperatorIds != null && Filter.AccountableOperatorIds.Count > 0) ? true : false; }
        }
        #endregion ui interaction

        #region Core Methods

        /// <summary>
        /// Calls the base first, and Filter is dereferenced straight after, so it must already be
        /// in place. The four pickers are seeded from Filter's TimeSpan values, and each setter
        /// then writes the converted value back into Filter.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Pre-Filter Assignments.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
            ActionTimeFrom = ConvertTimeSpanToDate(Filter.ActionTimeFrom);
            ActionTimeTo = ConvertTimeSpanToDate(Filter.ActionTimeTo);

            // Each option list is built only while still null, so repeated initialisation keeps
            // the existing collections.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }
            //Pack Level
            if (_stockDescriptionFilterList == null)
            {
                _stockDescriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_commentFilterList == null)
            {
                _commentFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _commentFilterList.Add(ReportFilterTypeEnum.Contains);
                _commentFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _commentFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_machineFilterList == null)
            {
                _machineFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _machineFilterList.Add(ReportFilterTypeEnum.Contains);
                _machineFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _machineFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_ncUniqueCodeFilterList == null)
            {
                _ncUniqueCodeFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _ncUniqueCodeFilterList.Add(ReportFilterTypeEnum.Contains);
                _ncUniqueCodeFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _ncUniqueCodeFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // The three ad hoc choices. CreateDefaultFilter starts the filter at NoExclusion.
            if (_adHocFilterList == null)
            {
                _adHocFilterList = new ObservableCollection<FilterExclusionTypeEnum>();
                _adHocFilterList.Add(FilterExclusionTypeEnum.NoExclusion);
                _adHocFilterList.Add(FilterExclusionTypeEnum.AdHocRecordsOnly);
                _adHocFilterList.Add(FilterExclusionTypeEnum.ExcludeAdHocRecords);
            }

            if (_concessionStatusList == null)
            {
                _concessionStatusList = new ObservableCollection<ConcessionStatusEnum>();
                _concessionStatusList.Add(ConcessionStatusEnum.Passed);
                _concessionStatusList.Add(ConcessionStatusEnum.Denied);
                _concessionStatusList.Add(ConcessionStatusEnum.Pending);
            }

            // The lookups are stored from callbacks. The Show* methods read these fields, so each
            // opens no dialog until its callback has run. Lists sorted here are shown to the user
            // in description order.
            _dataService.GetAllNonConformanceReasons((list) =>
            {
                _nonConformanceReasonList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllNonConformanceRootCauses((list) =>
            {
                _nonConformanceRootCauseList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllTransferPoints((list) =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Specialities and item types are copied as delivered, so they appear in the service's
            // order rather than by description.
            _dataService.GetAllPackSpecialities((list) =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllCombinedPackItemTypes((list) =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllTheatres((list) =>
            {
                _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // GetAllLicensedModules is called without the extra flag that most other lookups pass.
            // The list is sorted by Description before ShowModule drops the two combined modules.
            _dataService.GetAllLicensedModules((list) =>
            {
                _moduleList = new List<ModuleDTO>(list.OrderBy(x => x.Description));
            });

            _dataService.GetAllPackCategories((list) =>
            {
                _packCategories = new List<LookupHeaderDTO>(list);
            }, false);

            // Pure Operator Screen Data.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Creation, (list) =>
            {
                // After storing the list, the command is told to re-query CanExecute, which now
                // returns true and enables the raising-operator button.
                _creationOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectCreationOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.SignOff, (list) =>
            {
                _signOffOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectSignOffOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Accountable, (list) =>
            {
                _accountableOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectAccountableOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetPatientImpacts((list) =>
            {
                _patientImpacts = new List<LookupHeaderDTO>(list);
            });

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Accountable, (list) =>
            {
                _accountableOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // IsDisplayOwnerSite depends on this list, so its change is raised here; this is the
            // only place that assigns _ownerSiteList.
            _dataService.GetAllSiteLocations((list) =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

            // The area lists are stored unsorted, so the trees show areas and their statuses in
            // the order the service returns them.
            _dataService.GetTrackingStatusAreaList((list) =>
            {
                _packStatusArea = new List<TrackingStatusAreaDTO>(list);
            });

            _dataService.GetNCTrackingStatusAreaList((list) =>
            {
                _packNewStatusArea = new List<TrackingStatusAreaDTO>(list);
            });
        }

        /// <summary>
        /// Cleans empty selection lists to null before the base search runs. The IsXSelected
        /// properties need no raise here, because null and an empty list both already read as
        /// false.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportNonConformanceFilterDTO> callback)
        {
            // The callback clears all four time pickers and defaults DateFrom to the start of
            // today before passing the filter on.
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                ActionTimeFrom = null;
                ActionTimeTo = null;
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // These lines act on Filter rather than on the filter passed to the callback. The
            // processing site starts as a one-element list holding
            // AuthorizationService.DefaultSiteLocationId, so IsProcessingSiteSelected reads true,
            // and the ad hoc choice starts at NoExclusion. Both changes are raised by hand because
            // the DTO is written directly.
            Filter.ProcessingSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };
            Filter.AdhocRecord = FilterExclusionTypeEnum.NoExclusion;
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            RaisePropertyChanged(() => AdHocFilterType);

            // Written straight to Filter, so no ReportRequired change notification is raised.
            Filter.ReportRequired = false;

            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies this filter to the base class as ItemNCDetailReport.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ItemNCDetailReport;
        }

        #region Save and Load Filter Settings

        /// <summary>
        /// Changes the live Filter before the base save. All four dates are nulled, so no date is
        /// stored, and each time is converted into its Ticks field. The TimeSpan fields stay set,
        /// and the target completion and concession expiry dates are left as they are.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Save Date will split the Date and Time into Ticks for Storage.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            Filter.ActionDateFrom = null;
            Filter.ActionDateTo = null;
            Filter.ActionTimeFromTicks = ConvertTimeSpanToTicks(Filter.ActionTimeFrom);
            Filter.ActionTimeToTicks = ConvertTimeSpanToTicks(Filter.ActionTimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Assigns the backing fields directly rather than through the TimeFrom setters, so
        /// Filter's TimeSpan values are not recomputed from a date and no change is raised. The
        /// fields hold the dates that were on screen before loading.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Loading the Date will merge the Date and Time Components back into Date.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            _actionTimeFrom = Filter.ActionDateFrom;
            _actionTimeTo = Filter.ActionDateTo;            

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Order matters: the dates are restored from the backing fields first, because the
        /// TimeFrom to ActionTimeTo setters below overwrite those same fields. Reversing the steps
        /// would write time values into the date properties.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Loading the Date will merge the Date and Time Components back into Date.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            ActionDateFrom = _actionTimeFrom;
            ActionDateTo = _actionTimeTo;

            // Filter.TimeFrom is set from the saved ticks before the picker setter runs. The
            // setter skips when the new DateTime equals _timeFrom, so this direct write makes sure
            // Filter holds the loaded time either way.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);            
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);            

            Filter.ActionTimeFrom = ConvertTicksToTimeSpan(Filter.ActionTimeFromTicks);
            Filter.ActionTimeTo = ConvertTicksToTimeSpan(Filter.ActionTimeToTicks);            
            ActionTimeFrom = ConvertTimeSpanToDate(Filter.ActionTimeFrom);
            ActionTimeTo = ConvertTimeSpanToDate(Filter.ActionTimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion Save and Load Filter Settings

        #endregion Core Methods

        #region Nested Enum

        /// <summary>
        /// Tags which selector opened the shared dialog. The values are compared only in the two
        /// Handle switches and are never written into Filter; Process and NewProcess belong to the
        /// tree dialog, and the rest to the checklist.
        /// </summary>
        private enum MultiSelectEnum
        {
            Speciality,
            ItemType,
            Module,
            Theatre,
            ProcessingSite,
            CreationOperator,
            SignOffOperator,
            TransferPoint,
            Process,
            NewProcess,
            NonConformanceReason,
            OwnerSite,
            NonConformanceRootCause,
            Category,
            PatientImpact,
            AccountableOperator,
        }

        #endregion Nested Enum
    }
}
