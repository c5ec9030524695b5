/*
 * Backs the filter screen of a non-conformance comment report. Its properties read and write a
 * ReportNonConformanceCommentFilterDTO that the base class holds as Filter, and they raise change
 * notifications for the view. InitViewData asks ILookupsDataService for lookup lists and keeps
 * each one in a private field. Each Select command builds a checklist or tree from one of those
 * lists, marks the entries already in Filter, and raises an interaction request. The shared
 * _selectedItemEnum records which dialog is open, so the confirmation callback can route the
 * ticked items to the matching Filter list. Search, default-filter creation and saved-filter save
 * and load are base-class steps; this class overrides them to normalise empty lists, apply
 * defaults and carry dates and times through storage.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so it is resolved by
    /// IPackNonConformanceCommentReportFilterViewModel. The ImportingConstructor below receives the
    /// lookup service from the container.
    /// </summary>
    [Export(typeof(IPackNonConformanceCommentReportFilterViewModel))]
    public sealed class PackNonConformanceCommentReportFilterViewModel : ReportFilterSearchViewModel<ReportNonConformanceCommentFilterDTO>, IPackNonConformanceCommentReportFilterViewModel
    {
        /// <summary>
        /// Source of every lookup list. InitViewData issues the requests, and the results are
        /// stored by the callbacks passed to it.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One DelegateCommand per selection dialog. Each is created once in the constructor and
        /// exposed read-only as ICommand. Only the creation and sign-off operator commands carry a
        /// CanExecute delegate.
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
        private DelegateCommand _selectNonConformancePatientImpactCommand;
        private DelegateCommand _selectNonConformanceAccountableOperatorCommand;

        /// <summary>
        /// Set by each Show method just before its request is raised. HandleMultiSelectResponse or
        /// HandleTreeViewResponse reads it when the dialog is confirmed, so it must still name the
        /// dialog that is open. It is never cleared, so after a dialog closes it keeps that
        /// dialog's value.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Request for the flat checklists; its Confirmation.Content carries a
        /// List&lt;SelectedItemViewModel&gt; out to the dialog and back to the callback.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Separate request for the two process trees, whose content is a
        /// List&lt;SelectedItemTreeViewModel&gt; of area parents with status children.
        /// </summary>
        private InteractionRequest<Confirmation> _treeViewRequest;

        /// <summary>
        /// Lookup caches filled by the InitViewData callbacks. Each stays null until its callback
        /// runs, and a null cache makes the matching Show method return or its command stay
        /// disabled, so no dialog opens with an empty list.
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
        /// Status areas for the two process trees. Each item gives a parent node through
        /// AreaDescription and its child nodes through StatusDescList. The second list feeds the
        /// 'Sent To Process' tree.
        /// </summary>
        private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;
        private IEnumerable<TrackingStatusAreaDTO> _packNewStatusArea;
        private IList<LookupHeaderDTO> _nonConformanceRootCauseList;
        /// <summary>
        /// These three lists get no IsActive filtering in their Show methods. Each dialog built
        /// from them starts with an extra 'No ...' row whose Id is Guid.Empty.
        /// </summary>
        private IEnumerable<LookupHeaderDTO> _packCategories;
        private IEnumerable<LookupHeaderDTO> _patientImpacts;
        private IEnumerable<ForeignKeyItem> _accountableOperatorList;

        /// <summary>
        /// Choice lists for the match-type drop-downs beside the text filters. InitViewData fills
        /// each one once with Contains, Starts and Ends.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _stockDescriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _commentFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _machineFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _ncUniqueCodeFilterList;
        /// <summary>
        /// Include, Exclude and ExcludeAll options for the ad hoc record drop-down that binds to
        /// AdHocFilterType.
        /// </summary>
        private ObservableCollection<FilterExclusionTypeEnum> _adHocFilterList;

        /// <summary>
        /// Picker values for the time-of-day filters. Filter stores TimeSpans, so the view binds to
        /// these DateTime copies and the setters convert them into Filter.
        /// CheckFilterSettingsBeforeLoad also uses these fields to hold the date values across a
        /// load.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        /// <summary>
        /// Action-time counterparts of the two fields above, converted into Filter.ActionTimeFrom
        /// and Filter.ActionTimeTo by their setters.
        /// </summary>
        private DateTime? _actionTimeFrom;
        private DateTime? _actionTimeTo;

        /// <summary>
        /// Starts false and is set true after the first InitViewData applies the Exclude default.
        /// Later InitViewData calls therefore leave AdHocFilterType as the user left it.
        /// </summary>
        private bool _adhocDefaultSet = false;

        [ImportingConstructor]
        public PackNonConformanceCommentReportFilterViewModel(ILookupsDataService dataService)
			: base()
        {
            // The constructor only wires commands and requests. Nothing is loaded until
            // InitViewData runs, so every lookup cache is null here.
            _dataService = dataService;
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectModuleCommand = new DelegateCommand(ShowModule);
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // These two commands take a CanExecute delegate that is false while their operator
            // list is null. The list callbacks call RaiseCanExecuteChanged so the bound control
            // re-queries it once the data is stored.
            _selectCreationOperatorCommand = new DelegateCommand(ShowCreationOperator, ShowCreationOperatorEnabled);
            _selectSignOffOperatorCommand = new DelegateCommand(ShowSignOffOperator, ShowSignOffOperatorEnabled);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectProcessTreeCommand = new DelegateCommand(ShowProcessTree);
            _selectNewProcessTreeCommand = new DelegateCommand(ShowNewProcessTree);
            _selectNonConformanceReasonCommand = new DelegateCommand(ShowNonConformanceReason);
            _selectNonConformanceRootCauseCommand = new DelegateCommand(ShowNonConformanceRootCause);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectNonConformancePatientImpactCommand = new DelegateCommand(ShowPatientImpact);
            _selectNonConformanceAccountableOperatorCommand = new DelegateCommand(ShowAccountableOperator);
            // Both requests live for the lifetime of the view model. The view subscribes to them
            // through SelectedItemRequest and TreeViewRequest.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _treeViewRequest = new InteractionRequest<Confirmation>();
        }

        #region Properties         

    	public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }
		public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }
		public ICommand SelectModuleCommand { get { return _selectModuleCommand; } }
        public ICommand SelectTheatreCommand { get { return _selectTheatreCommand; } }  
        public ICommand SelectOwnerSiteCommand { get { return _selectOwnerSiteCommand; } }
		public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }
        public ICommand SelectCreationOperatorCommand { get { return _selectCreationOperatorCommand; } }
		public ICommand SelectSignOffOperatorCommand { get { return _selectSignOffOperatorCommand; } }
		public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }  
		public ICommand SelectNonConformanceReasonCommand { get { return _selectNonConformanceReasonCommand; } }
		public ICommand SelectNonConformanceRootCauseCommand { get { return _selectNonConformanceRootCauseCommand; } }
		public ICommand SelectProcessTreeCommand { get { return _selectProcessTreeCommand; } }
		public ICommand SelectNewProcessTreeCommand { get { return _selectNewProcessTreeCommand; } }        	
		public ICommand SelectCategoryCommand { get { return _selectCategoryCommand; } }
		public ICommand SelectNonConformancePatientImpactCommand { get { return _selectNonConformancePatientImpactCommand; } }
		public ICommand SelectNonConformanceAccountableOperatorCommand { get { return _selectNonConformanceAccountableOperatorCommand; } }

        public string Title { get { return "Non Conformance Comment History Report Filter"; } }

        /// <summary>
        /// True only when the site list is loaded and holds more than one site. For example, a
        /// single site gives false, and so does a list that has not arrived yet. The site callback
        /// raises a change for this property, since no setter exists.
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            get
            {
                return _ownerSiteList != null && _ownerSiteList.Count > 1;
            }
        }

        /// <summary>
        /// DateFrom, DateTo and the other date and text properties below pass straight through to
        /// Filter. The equality check suppresses a notification when the view writes back the value
        /// it already holds.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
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
        /// The picker keeps a full DateTime, but only the TimeSpan produced by the base helper
        /// ConvertDateToTimeSpan reaches Filter.TimeFrom. The conversion runs on every change,
        /// including a change to null.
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

        /// <summary>
        /// Same conversion as TimeFrom, feeding Filter.TimeTo. The two bounds are independent;
        /// nothing here checks that TimeTo is after TimeFrom.
        /// </summary>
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

        /// <summary>
        /// Action dates are a second date range on Filter, handled like DateFrom and DateTo and
        /// nulled together with them in AmendFilterSettingsBeforeSave.
        /// </summary>
        public DateTime? ActionDateFrom
        {
            get { return Filter.ActionDateFrom; }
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
            get { return Filter.ActionDateTo; }
            set
            {
                if (Filter.ActionDateTo != value)
                {
                    Filter.ActionDateTo = value;
                    RaisePropertyChanged(() => ActionDateTo);
                }
            }
        }

        /// <summary>
        /// Action time pickers work like TimeFrom and TimeTo, converting into Filter.ActionTimeFrom
        /// and Filter.ActionTimeTo.
        /// </summary>
        public DateTime? ActionTimeFrom
        {
            get { return _actionTimeFrom; }
            set
            {
                if (_actionTimeFrom != value)
                {
                    _actionTimeFrom = value;
                    Filter.ActionTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => ActionTimeFrom);
                }
            }
        }

        public DateTime? ActionTimeTo
        {
            get { return _actionTimeTo; }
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
        /// Match type for Description, chosen from DescriptionFilterList. The Machine,
        /// NCUniqueCode, Comment and StockDescription match types pair with their own lists in the
        /// same way.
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
        /// Nullable, so a null on Filter means no lot number was entered, as opposed to a value of
        /// zero.
        /// </summary>
        public int? LotNumber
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

        public string Machine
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

        /// <summary>
        /// Nullable like LotNumber, so null means no cycle number was entered.
        /// </summary>
        public int? CycleNumber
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

        public string NonConformanceUniqueCode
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
        /// Nullable bool, so besides true and false Filter can hold null for this flag.
        /// </summary>
        public bool? IsRecordClosed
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

        public string Comment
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

        public string StockDescription
        {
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

        public string StockUniqueCode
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

        public string StockGIAI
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

        public DateTime? TargetCompletionDateFrom
        {
            get { return Filter.TargetCompletionDateFrom; }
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
            get { return Filter.TargetCompletionDateTo; }
            set
            {
                if (Filter.TargetCompletionDateTo != value)
                {
                    Filter.TargetCompletionDateTo = value;
                    RaisePropertyChanged(() => TargetCompletionDateTo);
                }
            }
        }

        public DateTime? ConcessionExpiryDateFrom
        {
            get { return Filter.ConcessionExpiryDateFrom; }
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
            get { return Filter.ConcessionExpiryDateTo; }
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
        /// Exposed under the name AdHocFilterType but stored in Filter.AdhocRecord. InitViewData
        /// sets it to Exclude the first time, and CreateDefaultFilter sets it to Exclude for each
        /// new default.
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

        public bool ReportRequired
        {
            get { return Filter.ReportRequired; }
            set
            {
                if (Filter.ReportRequired != value)
                {
                    Filter.ReportRequired = value;
                    RaisePropertyChanged(() => ReportRequired);
                }
            }
        }

        /// <summary>
        /// The option-list setters notify only when a different instance is assigned. InitViewData
        /// fills the backing fields directly, so those first fills raise no change for these
        /// properties.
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

        /// <summary>
        /// The view binds its flat-checklist dialog to this request.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Raises the checklist request and handles the answer in a callback. A cancelled dialog
        /// (Confirmed false) leaves Filter untouched. A confirmed one has its Content cast back to
        /// List&lt;SelectedItemViewModel&gt;, so the dialog must return a list of that type.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                }
            );
        }

        /// <summary>
        /// Routes a confirmed checklist to the Update method for the dialog that _selectedItemEnum
        /// names. Process and NewProcess appear only so that they do nothing here, because the
        /// trees answer through HandleTreeViewResponse.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Module:
                    UpdateModuleFilter(response);
                    break;
                case MultiSelectEnum.Theatre:
                    UpdateTheatreFilter(response);
                    break;
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.CreationOperator:
                    UpdateCreationOperatorFilter(response);
                    break;
                case MultiSelectEnum.SignOffOperator:
                    UpdateSignOffOperatorFilter(response);
                    break;
                case MultiSelectEnum.NonConformanceReason:
                    UpdateNonConformanceReasonFilter(response);
                    break;
				case MultiSelectEnum.NonConformanceRootCause:
					UpdateNonConformanceRootCauseFilter(response);
					break;
				case MultiSelectEnum.Category:
					UpdateCategoryFilter(response);
					break;
				case MultiSelectEnum.PatientImpact:
					UpdatePatientImpactFilter(response);
					break;
				case MultiSelectEnum.AccountableOperator:
					UpdateAccountableOperatorFilter(response);
					break;
				case MultiSelectEnum.Process:
				case MultiSelectEnum.NewProcess:
					  break;
            }
        }

        /// <summary>
        /// Returns at once if Filter is null. With reset true, every multi-select list becomes null
        /// except owner and processing site, which become one-item lists holding
        /// AuthorizationService.DefaultSiteLocationId. With reset false, each list that exists but
        /// is empty becomes null, so 'nothing ticked' and 'never set' leave this class in the same
        /// form.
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
                Filter.ItemTypeIds = null;
                Filter.ModuleIds = null;
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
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
                // For example, confirming the Transfer Point dialog with nothing ticked stores an
                // empty TransferPointIds list, and this branch turns it into null. A list with at
                // least one Id is kept as it is.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }

                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }

                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }

                if (Filter.ModuleIds != null && Filter.ModuleIds.Count == 0)
                {
                    Filter.ModuleIds = null;
                }

                // Site lists get the same empty-to-null treatment as the others, so a user who
                // unticks the default processing site sends null rather than an empty list.
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                {
                    Filter.OwnerSiteIds = null;
                }

                if (Filter.CreationOperatorIds != null && Filter.CreationOperatorIds.Count == 0)
                {
                    Filter.CreationOperatorIds = null;
                }

                if (Filter.SignOffOperatorIds != null && Filter.SignOffOperatorIds.Count == 0)
                {
                    Filter.SignOffOperatorIds = null;
                }

                if (Filter.NonConformanceReasonIds != null && Filter.NonConformanceReasonIds.Count == 0)
                {
                    Filter.NonConformanceReasonIds = null;
                }

                if (Filter.TheatreIds != null && Filter.TheatreIds.Count == 0)
                {
                    Filter.TheatreIds = null;
                }

                // The status and process-description lists are normalised here as well, even
                // though they are strings or statuses rather than Guid Ids.
                if (Filter.PackStatusList != null && Filter.PackStatusList.Count == 0)
                {
                    Filter.PackStatusList = null;
                }

                if (Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count == 0)
                {
                    Filter.ProcessDescriptions = null;
                }

                if (Filter.NewProcessDescriptions != null && Filter.NewProcessDescriptions.Count == 0)
                {
                    Filter.NewProcessDescriptions = null;
                }

                if(Filter.PackNewStatusList != null && Filter.PackNewStatusList.Count == 0)
                {
                    Filter.PackNewStatusList = null;
                }

				if (Filter.NonConformanceRootCauseIds != null && Filter.NonConformanceRootCauseIds.Count == 0)
				{
					Filter.NonConformanceRootCauseIds = null;
				}

				if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0)
				{
					Filter.CategoryIds = null;
				}

				if (Filter.PatientImpactIds != null && Filter.PatientImpactIds.Count == 0)
				{
					Filter.PatientImpactIds = null;
				}

				if (Filter.AccountableOperatorIds != null && Filter.AccountableOperatorIds.Count == 0)
				{
					Filter.AccountableOperatorIds = null;
				}
            }
        }        
		
        /// <summary>
        /// Called by the base class with a Filter property name. It sets that list to null and
        /// raises the matching Is*Selected flag so the view's indicator clears. A name with no
        /// matching case is ignored.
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

				case "ItemTypeIds":
                  Filter.ItemTypeIds = null;
                  RaisePropertyChanged(() => IsItemTypeSelected);
                  break;

				case "ModuleIds":
                  Filter.ModuleIds = null;
                  RaisePropertyChanged(() => IsModuleSelected);
                  break;

				// Clearing the owner or processing site gives null, not the default site list that
				// ResetMultiSiteLists(true) would build.
				case "OwnerSiteIds":
                  Filter.OwnerSiteIds = null;
                  RaisePropertyChanged(() => IsOwnerSiteSelected);
                  break;
				
				case "ProcessingSiteIds":
                  Filter.ProcessingSiteIds = null;
                  RaisePropertyChanged(() => IsProcessingSiteSelected);
                  break;

				case "CreationOperatorIds":
                  Filter.CreationOperatorIds = null;
                  RaisePropertyChanged(() => IsCreationOperatorSelected);
                  break;

				case "SignOffOperatorIds":
                  Filter.SignOffOperatorIds = null;
                  RaisePropertyChanged(() => IsSignOffOperatorSelected);
                  break;
			    
				case "NonConformanceReasonIds":
                  Filter.NonConformanceReasonIds = null;
                  RaisePropertyChanged(() => IsNonConformanceReasonSelected);
                  break;

				case "TheatreIds":
                  Filter.TheatreIds = null;
                  RaisePropertyChanged(() => IsTheatreSelected);
                  break;

                // The process trees are cleared by description list rather than by Ids, matching
                // how their selections are stored.
                case "ProcessDescriptions":
                  Filter.ProcessDescriptions = null;
                  RaisePropertyChanged(() => IsProcessSelected);
                  break;

                case "NewProcessDescriptions":
                  Filter.NewProcessDescriptions = null;
                  RaisePropertyChanged(() => IsNewProcessSelected);
                  break;                

				case "NonConformanceRootCauseIds":
                  Filter.NonConformanceRootCauseIds = null;
                  RaisePropertyChanged(() => IsNonConformanceRootCauseSelected);
                  break;
			    
				case "CategoryIds":
                  Filter.CategoryIds = null;
                  RaisePropertyChanged(() => IsCategorySelected);
                  break;

				case "PatientImpactIds":
                  Filter.PatientImpactIds = null;
                  RaisePropertyChanged(() => IsPatientImpactSelected);
                  break;       
    
				case "AccountableOperatorIds":
                  Filter.AccountableOperatorIds = null;
                  RaisePropertyChanged(() => IsAccountableOperatorSelected);
                  break;

            }
        }

        /// <summary>
        /// The view binds its tree dialog, used for the two process selections, to this request.
        /// </summary>
        public IInteractionRequest TreeViewRequest
        {
            get { return _treeViewRequest; }
        }

        /// <summary>
        /// Same pattern as ShowMultiSelect but for tree content. On confirmation, Content is cast
        /// to List&lt;SelectedItemTreeViewModel&gt;.
        /// </summary>
        private void ShowTreeView(List<SelectedItemTreeViewModel> content, string title)
        {
            _treeViewRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
                    }
                }
            );
        }

        /// <summary>
        /// Handles only Process and NewProcess. Any other _selectedItemEnum value leaves Filter as
        /// it is.
        /// </summary>
        private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Process:
                    UpdateProcessTreeFilter(response);
                    break;
                case MultiSelectEnum.NewProcess:
                    UpdateNewProcessTreeFilter(response);
                    break;
            }
        }

        #endregion Properties    

        #region Selected Item Commands and Process

        /// <summary>
        /// Pattern shared by most Show methods: build SelectedItemViewModel rows from the cached
        /// list, tick the rows whose Id is already in Filter, then raise the checklist.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var transferPoints = new List<SelectedItemViewModel>();

            // With IsShowInactive on, every transfer point is listed. Otherwise the dialog lists
            // active ones plus inactive ones already in Filter, so a saved inactive selection
            // still appears ticked and can be removed. Example: A active, B inactive, C inactive
            // and selected gives rows A and C.
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    transferPoints.Add(new SelectedItemViewModel(item));
                }

            }
            else
            {
                foreach (var item in _transferPointList.Where(item => item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id))))
                {
                    transferPoints.Add(new SelectedItemViewModel(item));
                }
            }

            // Ticking happens after the rows are built, so it applies to whichever branch above
            // filled the list.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var selectedTransferPoints in transferPoints.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    selectedTransferPoints.IsSelected = true;
                }
            }
            ShowMultiSelect(transferPoints, "Select Transfer Point");
        }

        /// <summary>
        /// A confirmed dialog replaces the whole TransferPointIds list with the Ids of the ticked
        /// rows. Ticking none leaves an empty list, which reads as unselected and which Search
        /// turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// The Is*Selected flags are true only for a non-null, non-empty list, so an empty list
        /// after confirmation reads the same as no selection.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// Same build, tick and raise steps as ShowTransferPoint, over the speciality lookups,
        /// honouring IsShowInactive.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var specialities = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    specialities.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _specialityList.Where(item => item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id))))
                {
                    specialities.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var selectedSpecialitys in specialities.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    selectedSpecialitys.IsSelected = true;
                }
            }
            ShowMultiSelect(specialities, "Select Speciality");
        }

        /// <summary>
        /// Replaces SpecialityIds with the ticked Ids. A null response, which a confirmed dialog is
        /// not expected to send, changes nothing.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0;
            }
        }

        /// <summary>
        /// Item types follow the same steps, using ItemTypeIds for both the inactive-row exception
        /// and the ticks.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            var itemTypes = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    itemTypes.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _itemTypeList.Where(item => item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id))))
                {
                    itemTypes.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var selectedItemTypes in itemTypes.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    selectedItemTypes.IsSelected = true;
                }
            }
            ShowMultiSelect(itemTypes, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0;
            }
        }

        /// <summary>
        /// Builds the module rows with no IsActive filtering, so inactive modules are listed
        /// whether or not IsShowInactive is set. The dialog title calls them areas.
        /// </summary>
        private void ShowModule()
        {
            if (_moduleList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Module;
            var moduleList = new List<SelectedItemViewModel>();

            foreach (var module in _moduleList)
            {
                // BasicPackTracking and TrackingAndPickingAndTurn modules are skipped; every other
                // ReferenceCode becomes a row.
                switch (module.ReferenceCode)
                {
                    case ModuleEnum.BasicPackTracking:
                        break;

                    case ModuleEnum.TrackingAndPickingAndTurn:
                        break;

                    default:
                        // The ModuleDTO is copied into a ForeignKeyItem with its Id, Description
                        // and IsActive, so it can be wrapped in SelectedItemViewModel like the
                        // other lists.
                        var forModule = new ForeignKeyItem { Id = module.Id, Description = module.Description, IsActive = module.IsActive };
                        moduleList.Add(new SelectedItemViewModel(forModule));
                        break;
                }
            }

            if (Filter != null && Filter.ModuleIds != null)
            {
                foreach (var selectedModules in moduleList.Where(x => Filter.ModuleIds.Contains(x.Id)))
                {
                    selectedModules.IsSelected = true;
                }
            }
            ShowMultiSelect(moduleList, "Select Area");
        }

        /// <summary>
        /// Stores the ticked module Ids. Skipped modules never appear in the dialog, so they can
        /// never be selected.
        /// </summary>
        private void UpdateModuleFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ModuleIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsModuleSelected);
            }
        }

        public bool IsModuleSelected
        {
            get
            {
                return Filter.ModuleIds != null && Filter.ModuleIds.Count > 0;
            }
        }

        /// <summary>
        /// Theatres follow the transfer point steps, with TheatreIds both keeping inactive selected
        /// rows visible and ticking them.
        /// </summary>
        private void ShowTheatre()
        {
            if (_theatreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Theatre;
            var theatres = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _theatreList)
                {
                    theatres.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _theatreList.Where(item => item.IsActive || (Filter != null && Filter.TheatreIds != null && Filter.TheatreIds.Contains(item.Id))))
                {
                    theatres.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (var selectedTheatres in theatres.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    selectedTheatres.IsSelected = true;
                }
            }
            ShowMultiSelect(theatres, "Select Theatre");
        }

        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        public bool IsTheatreSelected
        {
            get
            {
                return Filter.TheatreIds != null && Filter.TheatreIds.Count > 0;
            }
        }

        /// <summary>
        /// A filter built by ResetMultiSiteLists(true) holds the default site in OwnerSiteIds, so
        /// that site opens ticked here if it is in the list.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;
            var ownerSites = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _ownerSiteList)
                {
                    ownerSites.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _ownerSiteList.Where(item => item.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id))))
                {
                    ownerSites.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (var selectedOwnerSites in ownerSites.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    selectedOwnerSites.IsSelected = true;
                }
            }
            ShowMultiSelect(ownerSites, "Select Owner Site");

        }

        /// <summary>
        /// Replaces OwnerSiteIds with the ticked Ids, which can remove the default site that a
        /// reset added.
        /// </summary>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OwnerSiteIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get
            {
                return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// CreateDefaultFilter puts the user's default site into ProcessingSiteIds, so on a fresh
        /// filter that site opens already ticked.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var processingSites = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    processingSites.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList.Where(item => item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id))))
                {
                    processingSites.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var selectedProcessingSites in processingSites.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    selectedProcessingSites.IsSelected = true;
                }
            }
            ShowMultiSelect(processingSites, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// CanExecute for the creation operator command: false until the operator callback has
        /// stored a list.
        /// </summary>
        private bool ShowCreationOperatorEnabled()
        {
            return _creationOperatorList != null;
        }
        /// <summary>
        /// Has no null guard of its own. It depends on ShowCreationOperatorEnabled, the CanExecute
        /// above, being false while _creationOperatorList is null. The dialog is titled 'Raising
        /// Operator'.
        /// </summary>
        private void ShowCreationOperator()
        {
            _selectedItemEnum = MultiSelectEnum.CreationOperator;
            var creationOperatorList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _creationOperatorList)
                {
                    creationOperatorList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _creationOperatorList.Where(item => item.IsActive || (Filter != null && Filter.CreationOperatorIds != null && Filter.CreationOperatorIds.Contains(item.Id))))
                {
                    creationOperatorList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.CreationOperatorIds != null)
            {
                foreach (var selectedOperatorList in creationOperatorList.Where(x => Filter.CreationOperatorIds.Contains(x.Id)))
                {
                    selectedOperatorList.IsSelected = true;
                }
            }
            ShowMultiSelect(creationOperatorList, "Select Raising Operator");
        }

        private void UpdateCreationOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CreationOperatorIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsCreationOperatorSelected);
            }
        }

        public bool IsCreationOperatorSelected
        {
            get
            {
                return Filter.CreationOperatorIds != null && Filter.CreationOperatorIds.Count > 0;
            }
        }

        /// <summary>
        /// CanExecute for the sign-off operator command, mirroring ShowCreationOperatorEnabled.
        /// </summary>
        private bool ShowSignOffOperatorEnabled()
        {
            return _signOffOperatorList != null;
        }

        /// <summary>
        /// Like ShowCreationOperator, this depends on its CanExecute to keep it from running before
        /// _signOffOperatorList is set. The dialog is titled 'Actioning Operator'.
        /// </summary>
        private void ShowSignOffOperator()
        {
            _selectedItemEnum = MultiSelectEnum.SignOffOperator;
            var signOffOperatorList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _signOffOperatorList)
                {
                    signOffOperatorList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _signOffOperatorList.Where(item => item.IsActive || (Filter != null && Filter.SignOffOperatorIds != null && Filter.SignOffOperatorIds.Contains(item.Id))))
                {
                    signOffOperatorList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.SignOffOperatorIds != null)
            {
                foreach (var selectedOperatorList in signOffOperatorList.Where(x => Filter.SignOffOperatorIds.Contains(x.Id)))
                {
                    selectedOperatorList.IsSelected = true;
                }
            }
            ShowMultiSelect(signOffOperatorList, "Select Actioning Operator");
        }

        private void UpdateSignOffOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SignOffOperatorIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsSignOffOperatorSelected);
            }
        }

        public bool IsSignOffOperatorSelected
        {
            get
            {
                return Filter.SignOffOperatorIds != null && Filter.SignOffOperatorIds.Count > 0;
            }
        }

        /// <summary>
        /// Non-conformance reasons follow the shared steps, keeping inactive reasons only when they
        /// are already in NonConformanceReasonIds.
        /// </summary>
        private void ShowNonConformanceReason()
        {
            if (_nonConformanceReasonList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.NonConformanceReason;
            var ncReasonList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _nonConformanceReasonList)
                {
                    ncReasonList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _nonConformanceReasonList.Where(item => item.IsActive || (Filter != null && Filter.NonConformanceReasonIds != null && Filter.NonConformanceReasonIds.Contains(item.Id))))
                {
                    ncReasonList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.NonConformanceReasonIds != null)
            {
                foreach (var selectedNCReasonList in ncReasonList.Where(x => Filter.NonConformanceReasonIds.Contains(x.Id)))
                {
                    selectedNCReasonList.IsSelected = true;
                }
            }
            ShowMultiSelect(ncReasonList, "Select NC Reason");
        }

        private void UpdateNonConformanceReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.NonConformanceReasonIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsNonConformanceReasonSelected);
            }
        }

        public bool IsNonConformanceReasonSelected
        {
            get
            {
                return Filter.NonConformanceReasonIds != null && Filter.NonConformanceReasonIds.Count > 0;
            }
        }

		/// <summary>
		/// Root causes are LookupHeaderDTO items, also wrapped directly in SelectedItemViewModel,
		/// and they follow the same active/inactive rule as the reasons.
		/// </summary>
		private void ShowNonConformanceRootCause()
		{
			if (_nonConformanceRootCauseList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.NonConformanceRootCause;
			var ncRootCauseList = new List<SelectedItemViewModel>();

			if (IsShowInactive)
			{
				foreach (var item in _nonConformanceRootCauseList)
				{
					ncRootCauseList.Add(new SelectedItemViewModel(item));
				}
			}
			else
			{
				foreach (var item in _nonConformanceRootCauseList.Where(item => item.IsActive || (Filter != null && Filter.NonConformanceRootCauseIds != null && Filter.NonConformanceRootCauseIds.Contains(item.Id))))
				{
					ncRootCauseList.Add(new SelectedItemViewModel(item));
				}
			}

			if (Filter != null && Filter.NonConformanceRootCauseIds != null)
			{
				foreach (var selectedNCRootCauseList in ncRootCauseList.Where(x => Filter.NonConformanceRootCauseIds.Contains(x.Id)))
				{
					selectedNCRootCauseList.IsSelected = true;
				}
			}
			ShowMultiSelect(ncRootCauseList, "Select NC Root Cause");
		}

		private void UpdateNonConformanceRootCauseFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.NonConformanceRootCauseIds = response
					.Where(x => x.IsSelected)
					.Select(x => x.Id)
					.ToList();
				RaisePropertyChanged(() => IsNonConformanceRootCauseSelected);
			}
		}

		public bool IsNonConformanceRootCauseSelected
		{
			get
			{
				return Filter.NonConformanceRootCauseIds != null && Filter.NonConformanceRootCauseIds.Count > 0;
			}
		}

        /// <summary>
        /// Builds a two-level tree with one parent per status area and one child per status
        /// description, all unticked at first. Selections are matched by description text, not by
        /// Id.
        /// </summary>
        private void ShowProcessTree()
        {
            if (_packStatusArea == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Process;

            var trackingAreas = new List<SelectedItemTreeViewModel>();

            foreach (var item in _packStatusArea)
            {
                var parent = new SelectedItemTreeViewModel();
                var children = new List<SelectedItemTreeViewModel>();
               
                foreach (var process in item.StatusDescList)
                {
                    var child = new SelectedItemTreeViewModel()
                    {
                        Description = process,
                        IsSelected = false
                    };
                    children.Add(child);
                }
                parent.Description = item.AreaDescription;
                parent.IsSelected = false;
                parent.Children = children;

                trackingAreas.Add(parent);
            }

            // Children whose description is in ProcessDescriptions are ticked, and a parent is
            // ticked only when all its children are. Example: children A, B and C with A and B
            // saved leave the parent unticked; with all three saved it is ticked. An area with no
            // children is also ticked, since zero equals zero.
            if (Filter != null && Filter.ProcessDescriptions != null)
            {
                foreach (var parent in trackingAreas)
                {
                    // Because matching is by text, a description that appears under two areas is
                    // ticked in both.
                    foreach (var child in parent.Children.Where(x => Filter.ProcessDescriptions.Contains(x.Description)))
                    {
                        child.IsSelected = true;
                    }

                    if (parent.Children.Count() == parent.Children.Where(x => x.IsSelected).Count())
                    {
                        parent.IsSelected = true;
                    }
                }
            }
            ShowTreeView(trackingAreas, "Select Process");
        }

        /// <summary>
        /// Rebuilds ProcessDescriptions from the ticked children only; parent ticks are not read. A
        /// description ticked under two areas is added twice.
        /// </summary>
        private void UpdateProcessTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if(response != null)
            {
                Filter.ProcessDescriptions = new List<string>();
                foreach(SelectedItemTreeViewModel parent in response)
                {
                    foreach (SelectedItemTreeViewModel child in parent.Children)
                    {
                        if (child.IsSelected)
                        {
                            Filter.ProcessDescriptions.Add(child.Description);
                        }
                    }
                }
                RaisePropertyChanged(() => IsProcessSelected);
            }    
        }

        public bool IsProcessSelected
        {
            get
            {
                return Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count > 0;
            }
        }

        /// <summary>
        /// Same as ShowProcessTree but over the second status-area list. It reads and writes
        /// NewProcessDescriptions under the title 'Select Sent To Process'.
        /// </summary>
        private void ShowNewProcessTree()
        {
            if (_packNewStatusArea == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.NewProcess;

            var trackingAreas = new List<SelectedItemTreeViewModel>();

            foreach (var item in _packNewStatusArea)
            {
                var parent = new SelectedItemTreeViewModel();
                var children = new List<SelectedItemTreeViewModel>();

                foreach (var process in item.StatusDescList)
                {
                    var child = new SelectedItemTreeViewModel()
                    {
                        Description = process,
                        IsSelected = false
                    };
                    children.Add(child);
                }
                parent.Description = item.AreaDescription;
                parent.IsSelected = false;
                parent.Children = children;

                trackingAreas.Add(parent);
            }

            if (Filter != null && Filter.NewProcessDescriptions != null)
            {
                foreach (var parent in trackingAreas)
                {
                    foreach (var child in parent.Children.Where(x => Filter.NewProcessDescriptions.Contains(x.Description)))
                    {
                        child.IsSelected = true;
                    }

                    if (parent.Children.Count() == parent.Children.Where(x => x.IsSelected).Count())
                    {
                        parent.IsSelected = true;
                    }
                }
            }
            ShowTreeView(trackingAreas, "Select Sent To Process");
        }

        /// <summary>
        /// Mirrors UpdateProcessTreeFilter, collecting ticked child descriptions into a fresh
        /// NewProcessDescriptions list.
        /// </summary>
        private void UpdateNewProcessTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                Filter.NewProcessDescriptions = new List<string>();
                foreach (SelectedItemTreeViewModel parent in response)
                {
                    foreach (SelectedItemTreeViewModel child in parent.Children)
                    {
                        if (child.IsSelected)
                        {
                            Filter.NewProcessDescriptions.Add(child.Description);
                        }
                    }
                }
                RaisePropertyChanged(() => IsNewProcessSelected);
            }
        }

        public bool IsNewProcessSelected
        {
            get
            {
                return Filter.NewProcessDescriptions != null && Filter.NewProcessDescriptions.Count > 0;
            }
        }

		/// <summary>
		/// Lists every cached category without IsActive filtering, after a leading 'No Category'
		/// row. Ticking that row puts Guid.Empty into CategoryIds alongside any real Ids.
		/// </summary>
		private void ShowCategory()
		{
			if (_packCategories == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Category;
			var categoryList = new List<SelectedItemViewModel>();

			// Add blank category item
			categoryList.Add(new SelectedItemViewModel(new ForeignKeyItem()
			{
				Id = Guid.Empty,
				Description = "No Category",
				IsActive = true
			}));

			foreach (var item in _packCategories)
			{
				categoryList.Add(new SelectedItemViewModel(item));
			}


			if (Filter != null && Filter.CategoryIds != null)
			{
				foreach (var selectedCategoryList in categoryList.Where(x => Filter.CategoryIds.Contains(x.Id)))
				{
					selectedCategoryList.IsSelected = true;
				}
			}
			ShowMultiSelect(categoryList, "Select Category");
		}

		/// <summary>
		/// The Guid.Empty row is treated like any other, so selecting only 'No Category' leaves a
		/// one-item list and IsCategorySelected true.
		/// </summary>
		private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.CategoryIds = response
					.Where(x => x.IsSelected)
					.Select(x => x.Id)
					.ToList();
				RaisePropertyChanged(() => IsCategorySelected);
			}
		}

		public bool IsCategorySelected
		{
			get
			{
				return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0;
			}
		}

		/// <summary>
		/// Same shape as ShowCategory: a leading Guid.Empty 'No Patient Impact' row, then every
		/// cached impact unfiltered.
		/// </summary>
		private void ShowPatientImpact()
		{
			if (_patientImpacts == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.PatientImpact;
			var patientImpactList = new List<SelectedItemViewModel>();
	
			// Add blank impact item
			patientImpactList.Add(new SelectedItemViewModel(new ForeignKeyItem()
			{
				Id = Guid.Empty,
				Description = "No Patient Impact",
				IsActive = true
			}));

			foreach (var item in _patientImpacts)
			{
				patientImpactList.Add(new SelectedItemViewModel(item));
			}


			if (Filter != null && Filter.PatientImpactIds != null)
			{
				foreach (var selectedPatientImpactList in patientImpactList.Where(x => Filter.PatientImpactIds.Contains(x.Id)))
				{
					selectedPatientImpactList.IsSelected = true;
				}
			}
			ShowMultiSelect(patientImpactList, "Select Patient Impact");
		}

		private void UpdatePatientImpactFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.PatientImpactIds = response
					.Where(x => x.IsSelected)
					.Select(x => x.Id)
					.ToList();
				RaisePropertyChanged(() => IsPatientImpactSelected);
			}
		}

		public bool IsPatientImpactSelected
		{
			get
			{
				return Filter.PatientImpactIds != null && Filter.PatientImpactIds.Count > 0;
			}
		}

		/// <summary>
		/// Same shape again, with a Guid.Empty 'No Accountable Operator' row ahead of the sorted
		/// operators.
		/// </summary>
		private void ShowAccountableOperator()
		{
			if (_accountableOperatorList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.AccountableOperator;

			var accountableOperatorList = new List<SelectedItemViewModel>();
			// Add blank accountable operator item
			accountableOperatorList.Add(new SelectedItemViewModel(new ForeignKeyItem()
			{
				Id = Guid.Empty,
				Description = "No Accountable Operator",
				IsActive = true
			}));
			foreach (var item in _accountableOperatorList)
			{
				accountableOperatorList.Add(new SelectedItemViewModel(item));
			}


			if (Filter != null && Filter.AccountableOperatorIds != null)
			{
				foreach (var selectedAccountableOperatorList in accountableOperatorList.Where(x => Filter.AccountableOperatorIds.Contains(x.Id)))
				{
					selectedAccountableOperatorList.IsSelected = true;
				}
			}
			ShowMultiSelect(accountableOperatorList, "Select Accountable Operator");
		}

		private void UpdateAccountableOperatorFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.AccountableOperatorIds = response
					.Where(x => x.IsSelected)
					.Select(x => x.Id)
					.ToList();
				RaisePropertyChanged(() => IsAccountableOperatorSelected);
			}
		}

		public bool IsAccountableOperatorSelected
		{
			get
			{
				return Filter.AccountableOperatorIds != null && Filter.AccountableOperatorIds.Count > 0;
			}
		}

        #endregion Selected Item Commands and Process

        #region Base Class Overrides

        /// <summary>
        /// Runs base.InitViewData first, then rebuilds the four picker values from the TimeSpans
        /// already in Filter. Going through the setters also writes the converted spans back into
        /// Filter and notifies the view.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
            ActionTimeFrom = ConvertTimeSpanToDate(Filter.ActionTimeFrom);
            ActionTimeTo = ConvertTimeSpanToDate(Filter.ActionTimeTo);

            // Each option list is built only when null, so later calls keep the same instances
            // that the view is bound to.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Starts);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Ends);
            }
            if (_stockDescriptionFilterList == null)
            {
                _stockDescriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.Starts);
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.Ends);
            }
            if (_commentFilterList == null)
            {
                _commentFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _commentFilterList.Add(ReportFilterTypeEnum.Contains);
                _commentFilterList.Add(ReportFilterTypeEnum.Starts);
                _commentFilterList.Add(ReportFilterTypeEnum.Ends);
            }
            if (_machineFilterList == null)
            {
                _machineFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _machineFilterList.Add(ReportFilterTypeEnum.Contains);
                _machineFilterList.Add(ReportFilterTypeEnum.Starts);
                _machineFilterList.Add(ReportFilterTypeEnum.Ends);
            }

            if (_ncUniqueCodeFilterList == null)
            {
                _ncUniqueCodeFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _ncUniqueCodeFilterList.Add(ReportFilterTypeEnum.Contains);
                _ncUniqueCodeFilterList.Add(ReportFilterTypeEnum.Starts);
                _ncUniqueCodeFilterList.Add(ReportFilterTypeEnum.Ends);
            }

            if (_adHocFilterList == null)
            {
                _adHocFilterList = new ObservableCollection<FilterExclusionTypeEnum>();
                _adHocFilterList.Add(FilterExclusionTypeEnum.Include);
                _adHocFilterList.Add(FilterExclusionTypeEnum.Exclude);
                _adHocFilterList.Add(FilterExclusionTypeEnum.ExcludeAll);
            }

            // The first run goes through the AdHocFilterType setter, so the view is notified, and
            // the flag then blocks this default on later runs.
            if(!_adhocDefaultSet)
            {
                AdHocFilterType = FilterExclusionTypeEnum.Exclude;
                _adhocDefaultSet = true;
            }

            // Lookups load through callbacks. Until a callback has run, its backing list is null,
            // and the matching Show method opens no dialog. The creation and sign-off operator
            // commands are also disabled through CanExecute.
            _dataService.GetAllNonConformanceReasons(list =>
            {
                // Each callback stores a fresh List copy of what the service returns. Most sort by
                // Description, while specialities, item types, categories, patient impacts and the
                // status areas keep the service's order.
                _nonConformanceReasonList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

			_dataService.GetAllNonConformanceRootCauses(list =>
			{
				_nonConformanceRootCauseList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
			}, true);

            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllCombinedPackItemTypes(list =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllTheatres(list =>
            {
                _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Modules are sorted like the others. ShowModule later drops two reference codes while
            // keeping this order.
            _dataService.GetAllLicensedModules(list =>
            {
                _moduleList = new List<ModuleDTO>(list.OrderBy(x => x.Description));
            });

            // The same operator lookup is called three times with different OperatorLookupTypeEnum
            // values, and each call fills its own list.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.CreatedBy, list =>
            {
                _creationOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Re-evaluates CanExecute now that the list is set, so the Raising Operator
                // control becomes enabled.
                _selectCreationOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.SignedOffBy, list =>
            {
                _signOffOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Same re-query for the Actioning Operator command.
                _selectSignOffOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllPackCategories(list =>
            {
                _packCategories = new List<LookupHeaderDTO>(list);
            }, false);

            _dataService.GetPatientImpacts(list =>
            {
                _patientImpacts = new List<LookupHeaderDTO>(list);
            });

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.AccountableOperator, list =>
            {
                _accountableOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Owner-site visibility depends on this list's count, so the view is told to
                // re-read IsDisplayOwnerSite.
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

            _dataService.GetTrackingStatusAreaList(list =>
            {
                _packStatusArea = new List<TrackingStatusAreaDTO>(list);
            });

            _dataService.GetNCTrackingStatusAreaList(list =>
            {
                _packNewStatusArea = new List<TrackingStatusAreaDTO>(list);
            });

        }

        /// <summary>
        /// Prepares Filter and then hands over to base.Search. The changes must be in place before
        /// the base call, because it runs on the same Filter instance.
        /// </summary>
        protected override void Search()
        {
            // Empty multi-select lists become null here and are not reset to defaults, since reset
            // is false.
            ResetMultiSiteLists(false);

            // Clear the filter of previous Report Id's
            if (Filter.PackNonConformanceCommentIds != null)
            {
                Filter.PackNonConformanceCommentIds = null;
            }
            // Set to null on every search, whether or not it was already set.
            Filter.PackNonConformanceId = null;

            base.Search();

        }

        /// <summary>
        /// The base callback resets the time pickers and sets DateFrom to the start of today. The
        /// processing-site default and the ad hoc Exclude default are then applied to Filter after
        /// the base call returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportNonConformanceCommentFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
                {
                    TimeFrom = null;
                    TimeTo = null;
                    ActionTimeFrom = null;
                    ActionTimeTo = null;
                
                    // A new default filter starts from the start of today.
                    filter.DateFrom = DateTime.Today;
                    // The caller's callback runs last inside the wrapper, so it sees the time
                    // pickers cleared and DateFrom already set.
                    callback(filter);
                }
            );

            // These writes go straight to Filter and bypass the property setters, so the two
            // RaisePropertyChanged calls that follow are what update the view.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.AdhocRecord = FilterExclusionTypeEnum.Exclude;
            RaisePropertyChanged(() => AdHocFilterType);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // As in Search, any single non-conformance Id is dropped before ResetSavedFilter runs.
            Filter.PackNonConformanceId = null;
            ResetSavedFilter();
        }
        
        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Tells the base class which report these filter settings belong to.
            return ReportFilterNameEnum.PackNonConformanceCommentReport;
        }
        
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Reset Date Properties for Saving as interferes with database 
            Filter.DateFrom = null;
            Filter.DateTo = null;

            // Time spans are stored as ticks in their own fields, so time of day survives a save
            // while the dates are nulled. UpdateFilterSettingsAfterLoad converts the ticks back.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            Filter.ActionDateFrom = null;
            Filter.ActionDateTo = null;

            Filter.ActionTimeFromTicks = ConvertTimeSpanToTicks(Filter.ActionTimeFrom);
            Filter.ActionTimeToTicks = ConvertTimeSpanToTicks(Filter.ActionTimeTo);

            // The base save runs after these changes, so it sees the nulled dates and the tick
            // values. The changes are made on Filter itself.
            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Holds the four date values in the picker fields, bypassing their setters, to carry
            // them across the load. UpdateFilterSettingsAfterLoad writes them back through the
            // date setters.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            _actionTimeFrom = Filter.ActionDateFrom;
            _actionTimeTo = Filter.ActionDateTo;

            // The stash must happen before the base step, so the values read are the ones on
            // screen before the load.
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Restores the stashed dates first. Example: a screen showing DateFrom as today loads
            // a saved filter whose dates were nulled on save, and DateFrom comes back as today.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            ActionDateFrom = _actionTimeFrom;
            ActionDateTo = _actionTimeTo;

            // Each time value is rebuilt from ticks in two steps: ticks to TimeSpan on Filter,
            // then TimeSpan to a picker DateTime through the setter, which converts back into
            // Filter. The picker fields still hold the stashed dates here, so the setter's change
            // check compares against those dates.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            Filter.ActionTimeFrom = ConvertTicksToTimeSpan(Filter.ActionTimeFromTicks);
            Filter.ActionTimeTo = ConvertTicksToTimeSpan(Filter.ActionTimeToTicks);
            ActionTimeFrom = ConvertTimeSpanToDate(Filter.ActionTimeFrom);
            ActionTimeTo = ConvertTimeSpanToDate(Filter.ActionTimeTo);

            // The base step runs last, after the dates and times are in place.
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion Base Class Overrides

        /// <summary>
        /// Private tag for the open dialog. Values are only assigned and compared inside this
        /// class, so the order of the members has no effect.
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
            AccountableOperator
        }
    }
}
