/*
 * Backs the inventory search screen. The class is a search-results view model over PackFilterDTO
 * filters and InventoryGridDTO rows, exported to MEF under IInventoryManagementViewModel. Prism
 * drops it from its region when it is deactivated. The importing constructor stores the injected
 * services and builds one DelegateCommand per inventory action, pairing an execute handler with a
 * can-execute predicate from this partial class, plus four interaction requests. It also hands the
 * settings service to four shared value converter singletons. Read-only properties then expose the
 * commands as ICommand so the view can bind buttons and menus to them without reaching the
 * concrete command type.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Client.Modules.InventoryManagement.ValueConverters;
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IInventoryManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class InventoryManagementViewModel :
        SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        /// <summary>
        /// Services supplied once by the importing constructor; being readonly they cannot be
        /// swapped later, so every handler sees the instances MEF injected.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Filled from the packItemService parameter; a separate field from _packItemTypeService
        /// below even though both have the same interface type, each holding whatever MEF resolved
        /// for its own parameter.
        /// </summary>
        private readonly IPackItemTypeService _packItemService;
        private readonly ISettingsService _settingsService;
        private readonly IPackItemTypeService _packItemTypeService;
        private readonly IInventoryPrintService _inventoryPrintService;

        /// <summary>
        /// Each command is built exactly once in the constructor, so a binding that reads an
        /// ICommand property below keeps the same object for the view model's lifetime.
        /// </summary>
        private readonly DelegateCommand _doubleClickInventoryCommand;
        private readonly DelegateCommand _filterInventoryCommand;
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFilterCommand;
        private readonly DelegateCommand _locateInventoryCommand;
        private readonly DelegateCommand _addInventoryCommand;
        private readonly DelegateCommand _editInventoryCommand;
        private readonly DelegateCommand _viewInventoryDetailsCommand;
        private readonly DelegateCommand _duplicateInventoryCommand;
        private readonly DelegateCommand _bulkUpdateCommand;
        private readonly DelegateCommand _multipleReOrderCommand;
        private readonly DelegateCommand _costAdjustmentCommand;
        private readonly DelegateCommand _updateAlertCommand;
        private readonly DelegateCommand _quickReplaceStockCommand;
        private readonly DelegateCommand _quickAddStockCommand;
        private readonly DelegateCommand _stockQuickRemoveCommand;
        private readonly DelegateCommand _repairSendCommand;
        private readonly DelegateCommand _serviceSendCommand;
        private readonly DelegateCommand _returnCommand;
        private readonly DelegateCommand _importPackCommand;
        private readonly DelegateCommand _missingInventoryCommand;
        private readonly DelegateCommand _workOrderCommand;
        private readonly DelegateCommand _addNonConformanceCommand;
        private readonly DelegateCommand _addMultiSelectedNonConformanceCommand;
        private readonly DelegateCommand _addMultiNonConformanceCommand;
        private readonly DelegateCommand _nonConformanceAdhocCommand;
        private readonly DelegateCommand _viewNonConformanceCommand;
        private readonly DelegateCommand _lockSetsCommand;
        private readonly DelegateCommand _unLockSetsCommand;
        private readonly DelegateCommand _viewLockSetsCommand;
        private readonly DelegateCommand _packExtraProcessCommand;
        private readonly DelegateCommand _setPermanentPriorityCommand;
        private readonly DelegateCommand _setTemporaryPriorityCommand;
        private readonly DelegateCommand _clearPriorityCommand;
        private readonly DelegateCommand _versionsCommand;
        private readonly DelegateCommand _archivedPacksCommand;
        private readonly DelegateCommand _assignPackGroupCommand;
        private readonly DelegateCommand _filterPackGroupCommand;
        private readonly DelegateCommand _packsInDepartmentCommand;
        private readonly DelegateCommand _addImageCommand;
        private readonly DelegateCommand _manageImageCommand;
        private readonly DelegateCommand _viewImageCommand;
        private readonly DelegateCommand _bulkImageCommand;
        private readonly DelegateCommand _addDocumentCommand;
        private readonly DelegateCommand _manageDocumentCommand;
        private readonly DelegateCommand _viewDocumentCommand;
        private readonly DelegateCommand _bulkDocumentCommand;
        private readonly DelegateCommand _documentAssistCommand;
        private readonly DelegateCommand _addVideoCommand;
        private readonly DelegateCommand _manageVideoCommand;
        private readonly DelegateCommand _viewVideoCommand;
        private readonly DelegateCommand _bulkVideoCommand;
        private readonly DelegateCommand _printChecklistCommand;
        private readonly DelegateCommand _printTagLabelCommand;
        private readonly DelegateCommand _printPackLabelsCommand;
        private readonly DelegateCommand _printTestCommand;
        private readonly DelegateCommand _printSelectCommand;
        private readonly DelegateCommand _printBarcodeByCodeCommand;
        private readonly DelegateCommand _printBarcodeByGIAICommand;
        private readonly DelegateCommand _printBarcodeByCodeGroupedCommand;
        private readonly DelegateCommand _printBarcodeByGIAIGroupedCommand;
        private readonly DelegateCommand _replaceDescriptionCommand;
        private readonly DelegateCommand _bookingShowPackScheduleCommand;
        private readonly DelegateCommand _bookingSeedDatabaseCommand;
        /// <summary>
        /// Interaction requests are raised from the view model and shown by view-side triggers; the
        /// Confirmation handed back in the callback tells the caller what the user chose.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        private readonly InteractionRequest<Confirmation> _printQuantityRequest;
        private readonly InteractionRequest<Confirmation> _printTestRequest;
        private readonly InteractionRequest<Confirmation> _printSelectRequest;
        private readonly DelegateCommand _decontaminationFromPackCommand;
        private readonly DelegateCommand _decontaminationAdhocCommand;
        private readonly DelegateCommand _decontaminationMultiPackCommand;
        private readonly DelegateCommand _updateCommentCommand;
        private readonly DelegateCommand _multipleAddHeaderCommand;
        /// <summary>
        /// Unlike the other command fields this one is not readonly, so it may be replaced after
        /// construction; the constructor gives it its first value.
        /// </summary>
        private DelegateCommand _nonConformanceIconCheckedCommand;

        private string _quickFindFilter;
        private bool _quickFindFilterSite;
        private bool _includeInactive;
        private bool _ignoreToggleFilterSearch;
        private bool _isImplantType;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryManagementViewModel"/> class.
        /// </summary>
        /// <param name="dataService">The lookups data service.</param>
        /// <param name="packItemService">The pack item service.</param>
        /// <param name="settingsService">The settings service.</param>
        /// <param name="packItemTypeService">The pack item type service.</param>
        /// <param name="inventoryPrintService">The inventory print service.</param>
        [ImportingConstructor]
        public InventoryManagementViewModel(ILookupsDataService dataService, IPackItemTypeService packItemService,
            ISettingsService settingsService, IPackItemTypeService packItemTypeService, IInventoryPrintService inventoryPrintService)
            : base()
        {
            // Plain assignments with no null checks, so a missing export surfaces later as a null
            // reference inside whichever handler first uses the service.
            _dataService = dataService;
            _packItemService = packItemService;
            _packItemTypeService = packItemTypeService;
            _inventoryPrintService = inventoryPrintService;
            _settingsService = settingsService;

            // Create commands
            _filterInventoryCommand = new DelegateCommand(FilterInventory);
            // Filter, quick-find, clear and double-click commands get no can-execute predicate, so
            // Prism treats them as always enabled.
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);
            // Double-click runs the same ViewDetails handler as _viewInventoryDetailsCommand but
            // without the CanViewDetails guard, so ViewDetails itself is reached even when that
            // predicate would return false.
            _doubleClickInventoryCommand = new DelegateCommand(ViewDetails);
            // With a predicate, Prism's DelegateCommand answers CanExecute by calling it; the
            // bound control only re-checks when RaiseCanExecuteChanged is called on the command,
            // so state changes that affect a predicate need that call to refresh the buttons.
            _printChecklistCommand = new DelegateCommand(PrintChecklist, CanPrintChecklist);
            _printTagLabelCommand = new DelegateCommand(PrintTagLabel, CanPrintTagLabel);
            _printPackLabelsCommand = new DelegateCommand(PrintPackLabels, CanPrintPackLabels);
            _printTestCommand = new DelegateCommand(PrintTest, CanPrintTest);
            _printSelectCommand = new DelegateCommand(PrintSelect, CanPrintSelect);

            // InteractionRequests
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
            // Three separate Confirmation requests rather than one shared instance, so the print
            // quantity, test and select dialogs can each be bound to their own trigger in the
            // view.
            _printQuantityRequest = new InteractionRequest<Confirmation>();
            _printTestRequest = new InteractionRequest<Confirmation>();
            _printSelectRequest = new InteractionRequest<Confirmation>();

            // CRUD commands
            _versionsCommand = new DelegateCommand(VersionsControl, CanVersionControl);
            // Versions and archived packs are built next to the versioning confirmation request,
            // which uses the VersionConfirmation subtype instead of the plain Confirmation.
            _archivedPacksCommand = new DelegateCommand(ViewArchivedPacks, CanViewArchivedPacks);

            _packsInDepartmentCommand = new DelegateCommand(PacksInDepartment, CanPacksInDepartment);

            // The non-conformance commands each have their own predicate; single, multi-selected,
            // multi and ad hoc variants can therefore be enabled independently for the same
            // selection.
            _costAdjustmentCommand = new DelegateCommand(CostAdjustment, CanCostAdjustment);
            _addNonConformanceCommand = new DelegateCommand(AddNonConformance, CanAddNonConformance);
            _addMultiSelectedNonConformanceCommand = new DelegateCommand(
                AddMultiSelectedNonConformance, CanAddMultiSelectedNonConformance);
            _addMultiNonConformanceCommand = new DelegateCommand(AddMultiNonConformance, CanAddMultiNonConformance);
            _nonConformanceAdhocCommand = new DelegateCommand(AddAdhocNonConformance, CanAddAdhocNonConformance);
            _viewNonConformanceCommand = new DelegateCommand(ViewNonConformance, CanViewNonConformance);

            _addInventoryCommand = new DelegateCommand(AddInventory, CanAddInventory);
            _editInventoryCommand = new DelegateCommand(EditInventory, CanEditInventory);
            _bulkUpdateCommand = new DelegateCommand(BulkUpdate, CanBulkUpdate);
            _duplicateInventoryCommand = new DelegateCommand(DuplicateInventory, CanDuplicateInventory);
            _multipleReOrderCommand = new DelegateCommand(MultipleReOrder, CanMultipleReOrder);
            _updateAlertCommand = new DelegateCommand(UpdateAlert, CanUpdateAlert);
            // Shares ViewDetails with the double-click command; this is the guarded route, used by
            // the explicit details action.
            _viewInventoryDetailsCommand = new DelegateCommand(ViewDetails, CanViewDetails);

            // The by-code plain and grouped commands share CanPrintBarcodeBook, and the two GIAI
            // commands share CanPrintBarcodeBookByGIAI, so changing one predicate changes when
            // both of its pair are enabled.
            _printBarcodeByCodeCommand =
                new DelegateCommand(PrintBarcodeBookByCode, CanPrintBarcodeBook);
            _printBarcodeByGIAICommand =
                new DelegateCommand(PrintBarcodeBookByGIAI, CanPrintBarcodeBookByGIAI);
            _printBarcodeByCodeGroupedCommand =
                new DelegateCommand(PrintBarcodeBookByCodeGrouped, CanPrintBarcodeBook);
            _printBarcodeByGIAIGroupedCommand =
                new DelegateCommand(PrintBarcodeBookByGIAIGrouped, CanPrintBarcodeBookByGIAI);

            // Stock, repair, service and return commands; note that _returnCommand runs
            // RepairServiceReturn, one handler for returns from both repair and service sends.
            _quickReplaceStockCommand = new DelegateCommand(ReplaceStock, CanReplaceStock);
            _stockQuickRemoveCommand = new DelegateCommand(RemoveStock, CanRemoveStock);
            _quickAddStockCommand = new DelegateCommand(AddStock, CanAddStock);
            _missingInventoryCommand = new DelegateCommand(MissingInventory, CanMissingInventory);
            _repairSendCommand = new DelegateCommand(RepairSend, CanRepairSend);
            _serviceSendCommand = new DelegateCommand(ServiceSend, CanServiceSend);
            _returnCommand = new DelegateCommand(RepairServiceReturn, CanRepairServiceReturn);
            _workOrderCommand = new DelegateCommand(CreateWorkOrder, CanCreateWorkOrder);
            _packExtraProcessCommand = new DelegateCommand(PackExtraProcess, CanPackExtraProcess);
            _lockSetsCommand = new DelegateCommand(LockSets, CanLockSets);
            _unLockSetsCommand = new DelegateCommand(UnlockSets, CanUnlockSets);
            _viewLockSetsCommand = new DelegateCommand(ViewLockSets, CanViewLockSets);
            _setPermanentPriorityCommand = new DelegateCommand(SetPermanentPriority, CanSetPermanentPriority);
            _setTemporaryPriorityCommand = new DelegateCommand(SetTemporaryPriority, CanSetTemporaryPriority);
            _clearPriorityCommand = new DelegateCommand(ClearPriority, CanClearPriority);
            _addImageCommand = new DelegateCommand(AddImage, CanAddImage);
            _manageImageCommand = new DelegateCommand(EditImage, CanEditImage);
            _viewImageCommand = new DelegateCommand(ViewImage, CanViewImage);
            _bulkImageCommand = new DelegateCommand(BulkImage, CanBulkImage);
            // Field names and handler names differ here: the add document command runs
            // AssignDocument and manage runs UpdateDocument, just as manage image runs EditImage;
            // search by handler name when tracing behaviour.
            _addDocumentCommand = new DelegateCommand(AssignDocument, CanAssignDocument);
            _manageDocumentCommand = new DelegateCommand(UpdateDocument, CanUpdateDocument);
            _viewDocumentCommand = new DelegateCommand(ViewDocument, CanViewDocument);
            _bulkDocumentCommand = new DelegateCommand(BulkDocument, CanBulkDocument);
            // Document assist is guarded by CanAssist, a predicate name that does not follow the
            // Can plus handler pattern used elsewhere.
            _documentAssistCommand = new DelegateCommand(DocumentAssist, CanAssist);
            _addVideoCommand = new DelegateCommand(AddVideo, CanAddVideo);
            _manageVideoCommand = new DelegateCommand(EditVideo, CanEditVideo);
            _viewVideoCommand = new DelegateCommand(ViewVideo, CanViewVideo);
            _bulkVideoCommand = new DelegateCommand(BulkVideo, CanBulkVideo);
            _locateInventoryCommand = new DelegateCommand(LocateInventory, CanLocateInventory);
            _assignPackGroupCommand = new DelegateCommand(AssignPackGroup, CanAssignPackGroup);
            _filterPackGroupCommand = new DelegateCommand(FilterPackGroup, CanFilterPackGroup);
            // The import pack command is wired to ImportCSVPack, so the import action is the CSV
            // handler.
            _importPackCommand = new DelegateCommand(ImportCSVPack, CanImportCSVPack);
            _replaceDescriptionCommand = new DelegateCommand(ReplacePackDescription, CanReplaceDescription);
            _bookingShowPackScheduleCommand = new DelegateCommand(BookingShowPackSchedule, CanBookingShowPackSchedule);
            _bookingSeedDatabaseCommand = new DelegateCommand(BookingSeedDatabase, CanBookingSeedDatabase);
            // No predicate, so this command is always executable; it is the only one assigned to
            // the non-readonly field.
            _nonConformanceIconCheckedCommand = new DelegateCommand(NonConformanceIconChecked);

            // Instance is a single shared converter object, so each construction of this view
            // model overwrites its SettingsService; every binding using these four converters then
            // reads settings through the most recently injected service.
            PackItemTypeToBackgroundConverter.Instance.SettingsService = settingsService;
            PackItemTypeToForegroundConverter.Instance.SettingsService = settingsService;
            PackItemRatingToBackgroundConverter.Instance.SettingsService = settingsService;
            PackItemRatingToForegroundConverter.Instance.SettingsService = settingsService;
            // Three decontamination certificate commands, from a pack, ad hoc and for multiple
            // packs, each with its own predicate.
            _decontaminationFromPackCommand =
                new DelegateCommand(CreateDecontaminationCertificateFromPack, CanCreateDecontaminationCertificateFromPack);
            _decontaminationAdhocCommand =
                new DelegateCommand(CreateDecontaminationCertificateAdhoc, CanCreateDecontaminationCertificateAdhoc);
            _decontaminationMultiPackCommand =
                new DelegateCommand(CreateDecontaminationCertificateMultiPack, CanCreateDecontaminationCertificateMultiPack);
            _updateCommentCommand = new DelegateCommand(UpdateComment, CanUpdateComment);
            _multipleAddHeaderCommand = new DelegateCommand(MultipleAddHeader, CanMultipleAddHeader);
        }

        #endregion

        #region ISearchResult Members

        /// <summary>
        /// Gets the title for the view.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            // Fixed caption returned for the view; it does not change with filters or selection.
            get { return "Inventory"; }
        }

        /// <summary>
        /// Property import: MEF sets it after the constructor returns, so it is still null while
        /// the constructor runs and must not be used there.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        #endregion

        #region IInventoryManagementContentViewModel Members

        /// <summary>
        /// Each property returns its field typed as ICommand, which is enough for WPF binding but
        /// hides RaiseCanExecuteChanged from callers unless they cast back.
        /// </summary>
        public ICommand AddInventoryCommand
        {
            get { return _addInventoryCommand; }
        }

        public ICommand EditInventoryCommand
        {
            get { return _editInventoryCommand; }
        }

        /// <summary>
        /// Bound to the grid's double-click gesture and backed by the unguarded ViewDetails
        /// command.
        /// </summary>
        public ICommand InventoryDoubleClickCommand
        {
            get { return _doubleClickInventoryCommand; }
        }

        /// <summary>
        /// The guarded counterpart to InventoryDoubleClickCommand, running the same handler only
        /// when CanViewDetails allows.
        /// </summary>
        public ICommand ViewInventoryDetailsCommand
        {
            get { return _viewInventoryDetailsCommand; }
        }

        public ICommand DuplicateInventoryCommand
        {
            get { return _duplicateInventoryCommand; }
        }

        public ICommand UpdateAlertCommand
        {
            get { return _updateAlertCommand; }
        }

        /// <summary>
        /// Always enabled, as its command was built without a predicate.
        /// </summary>
        public ICommand FilterInventoryCommand
        {
            get { return _filterInventoryCommand; }
        }

        /// <summary>
        /// Gets the command for quick find stock.
        /// </summary>
        /// <value>The command for quick find stock.</value>
        public ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        /// <summary>
        /// Always enabled, like QuickFindFilterCommand, since neither command has a can-execute
        /// predicate.
        /// </summary>
        public ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        public ICommand CostAdjustmentCommand
        {
            get { return _costAdjustmentCommand; }
        }

        /// <summary>
        /// Property names drop the Send suffix: RepairCommand and ServiceCommand return
        /// _repairSendCommand and _serviceSendCommand.
        /// </summary>
        public ICommand RepairCommand
        {
            get { return _repairSendCommand; }
        }

        public ICommand ServiceCommand
        {
            get { return _serviceSendCommand; }
        }

        /// <summary>
        /// Backed by the command that runs RepairServiceReturn for both repair and service returns.
        /// </summary>
        public ICommand ReturnCommand
        {
            get { return _returnCommand; }
        }

        /// <summary>
        /// Returns the command wired to the ImportCSVPack handler.
        /// </summary>
        public ICommand ImportPackCommand
        {
            get { return _importPackCommand; }
        }

        /// <summary>
        /// Backed by the command built alongside the VersionConfirmation request used for
        /// versioning confirmations.
        /// </summary>
        public ICommand VersionsCommand
        {
            get { return _versionsCommand; }
        }

        public ICommand ArchivedPacksCommand
        {
            get { return _archivedPacksCommand; }
        }

        public ICommand LocateInventoryCommand
        {
            get { return _locateInventoryCommand; }
        }

        public ICommand MissingInventoryCommand
        {
            get { return _missingInventoryCommand; }
        }

        public ICommand BulkUpdateCommand
        {
            get { return _bulkUpdateCommand; }
        }

        public ICommand WorkOrderCommand
        {
            get { return _workOrderCommand; }
        }

        public ICommand PackExtraProcessCommand
        {
            get { return _packExtraProcessCommand; }
        }

        public ICommand LockSetsCommand
        {
            get { return _lockSetsCommand; }
        }

        /// <summary>
        /// Field spelling differs in case: this property returns _unLockSetsCommand.
        /// </summary>
        public ICommand UnlockSetsCommand
        {
            get { return _unLockSetsCommand; }
        }

        public ICommand ViewLockSetsCommand
        {
            get { return _viewLockSetsCommand; }
        }

        public ICommand SetPermanentPriorityCommand
        {
            get { return _setPermanentPriorityCommand; }
        }

        public ICommand SetTemporaryPriorityCommand
        {
            get { return _setTemporaryPriorityCommand; }
        }

        public ICommand ClearPriorityCommand
        {
            get { return _clearPriorityCommand; }
        }

        public ICommand PacksInDepartmentCommand
        {
            get { return _packsInDepartmentCommand; }
        }

        public ICommand AddNonConformanceCommand
        {
            get { return _addNonConformanceCommand; }
        }

        public ICommand AddMultiSelectedNonConformanceCommand
        {
            get { return _addMultiSelectedNonConformanceCommand; }
        }

        public ICommand AddMultiNonConformanceCommand
        {
            get { return _addMultiNonConformanceCommand; }
        }

        public ICommand NonConformanceAdhocCommand
        {
            get { return _nonConformanceAdhocCommand; }
        }

        public ICommand ViewNonConformanceCommand
        {
            get { return _viewNonConformanceCommand; }
        }

        public ICommand AssignPackGroupCommand
        {
            get { return _assignPackGroupCommand; }
        }

        public ICommand FilterPackGroupCommand
        {
            get { return _filterPackGroupCommand; }
        }

        public ICommand QuickReplaceStockCommand
        {
            get { return _quickReplaceStockCommand; }
        }

        /// <summary>
        /// Name order differs from QuickAddStockCommand and QuickReplaceStockCommand but it returns
        /// _stockQuickRemoveCommand, which runs RemoveStock.
        /// </summary>
        public ICommand StockQuickRemoveCommand
        {
            get { return _stockQuickRemoveCommand; }
        }

        public ICommand QuickAddStockCommand
        {
            get { return _quickAddStockCommand; }
        }

        public ICommand AddImageCommand
        {
            get { return _addImageCommand; }
        }

        /// <summary>
        /// Manage image is wired to EditImage; ManageDocumentCommand and ManageVideoCommand
        /// likewise run UpdateDocument and EditVideo.
        /// </summary>
        public ICommand ManageImageCommand
        {
            get { return _manageImageCommand; }
        }

        public ICommand ViewImageCommand
        {
            get { return _viewImageCommand; }
        }

        public ICommand BulkImageCommand
        {
            get { return _bulkImageCommand; }
        }

        public ICommand AddDocumentCommand
        {
            get { return _addDocumentCommand; }
        }

        public ICommand ManageDocumentCommand
        {
            get { return _manageDocumentCommand; }
        }

        public ICommand ViewDocumentCommand
        {
            get { return _viewDocumentCommand; }
        }

        public ICommand BulkDocumentCommand
        {
            get { return _bulkDocumentCommand; }
        }

        public ICommand AddVideoCommand
        {
            get { return _addVideoCommand; }
        }

        public ICommand ManageVideoCommand
        {
            get { return _manageVideoCommand; }
        }

        public ICommand ViewVideoCommand
        {
            get { return _viewVideoCommand; }
        }

        public ICommand BulkVideoCommand
        {
            get { return _bulkVideoCommand; }
        }

        /// <summary>
        /// Enabled through CanAssist rather than a predicate named after DocumentAssist.
        /// </summary>
        public ICommand DocumentAssistCommand
        {
            get { return _documentAssistCommand; }
        }

        /// <summary>
        /// Same pattern as the other command properties, written in expanded getter form; it
        /// returns the MultipleReOrder command guarded by CanMultipleReOrder.
        /// </summary>
        public ICommand MultipleReOrderCommand
        {
            get
            {
                return _multipleReOrderCommand;
            }
        }

        /// <summary>
        /// Returns the checklist print command, whose enabled state comes from CanPrintChecklist.
        /// </summary>
        public ICommand PrintChecklistCommand
        {
            get
            {
                return _printChecklistCommand;
            }
        }

        /// <summary>
        /// Returns the tag label print command, whose enabled state comes from CanPrintTagLabel.
        /// </summary>
        public ICommand PrintTagLabelCommand
        {
            get
            {
                return _printTagLabelCommand;
            }
        }

        #endregion

    }
}
