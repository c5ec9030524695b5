/*
 * Exposes the inventory view model's commands through the IInventoryController contract, so other
 * modules can use them without a reference to the view model. MEF builds the controller and
 * supplies the view model through the importing constructor. After that, each property getter
 * reads the matching command from that one view model whenever it is called and returns the same
 * object. The controller keeps no state of its own beyond that reference, and it adds no checks or
 * logic around execution. Several view-model commands have no counterpart here, including the
 * quick-find and clear-quick-filter commands and the tag-label, pack-label, print-test and
 * print-select commands.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Controllers
{
    /// <summary>
    /// MEF registers the controller under the IInventoryController contract, so importers have to
    /// ask for the interface and not for the concrete class.
    /// </summary>
    [Export(typeof(IInventoryController))]
    public sealed class InventoryController : IInventoryController
    {
        /// <summary>
        /// The only dependency. Every getter reads from it, so this class never holds command
        /// instances of its own.
        /// </summary>
        private readonly IInventoryManagementViewModel _inventoryViewModel;

        /// <summary>
        /// MEF calls this constructor and passes in the composed IInventoryManagementViewModel. The
        /// controller does not create or own the view model; the container supplies it.
        /// </summary>
        [ImportingConstructor]
        public InventoryController(IInventoryManagementViewModel inventoryViewModel)
        {
            _inventoryViewModel = inventoryViewModel;
        }

        /// <summary>
        /// Each getter reads the view model on every call and does not cache the result. If the
        /// view model swaps a command object, later reads return the new one, but the class raises
        /// no change notification for it.
        /// </summary>
        public ICommand AddInventoryCommand
        {
            get { return _inventoryViewModel.AddInventoryCommand; }
        }

        public ICommand EditInventoryCommand
        {
            get { return _inventoryViewModel.EditInventoryCommand; }
        }

        public ICommand DeleteInventoryCommand
        {
            // Delete maps to the view model's DeactivateCommand. That command is not declared
            // among the view-model interface's own commands, so it comes from its
            // ISearchResultsViewModel base.
            get { return _inventoryViewModel.DeactivateCommand; }
        }

        public ICommand UpdateInventoryCommand
        {
            // UpdateInventory maps to the view model's BulkUpdateCommand, one of three places
            // where the controller name and the view model name differ.
            get { return _inventoryViewModel.BulkUpdateCommand; }
        }

        public ICommand ViewInventoryDetailsCommand
        {
            get { return _inventoryViewModel.ViewInventoryDetailsCommand; }
        }

        public ICommand DuplicateInventoryCommand
        {
            get { return _inventoryViewModel.DuplicateInventoryCommand; }
        }

        public ICommand FilterInventoryCommand
        {
            get { return _inventoryViewModel.FilterInventoryCommand; }
        }

        public ICommand UpdateAlertCommand
        {
            get { return _inventoryViewModel.UpdateAlertCommand; }
        }

        public ICommand CostAdjustmentCommand
        {
            get { return _inventoryViewModel.CostAdjustmentCommand; }
        }

        /// <summary>
        /// Repair, service and return are separate commands on the view model. Each one keeps its
        /// own CanExecute state because the same instance is passed through.
        /// </summary>
        public ICommand RepairCommand
        {
            get { return _inventoryViewModel.RepairCommand; }
        }
        public ICommand ServiceCommand
        {
            get { return _inventoryViewModel.ServiceCommand; }
        }
        public ICommand ReturnCommand
        {
            get { return _inventoryViewModel.ReturnCommand; }
        }
        public ICommand VersionsCommand
        {
            get { return _inventoryViewModel.VersionsCommand; }
        }
        public ICommand ArchivedPacksCommand
        {
            get { return _inventoryViewModel.ArchivedPacksCommand; }
        }
        public ICommand LocateInventoryCommand
        {
            get { return _inventoryViewModel.LocateInventoryCommand; }
        }

        public ICommand MissingInventoryCommand
        {
            get { return _inventoryViewModel.MissingInventoryCommand; }
        }
        public ICommand WorkOrderCommand
        {
            get { return _inventoryViewModel.WorkOrderCommand; }
        }
        /// <summary>
        /// The lock, unlock and view lock-set commands are forwarded one by one, so each keeps its
        /// own availability rules.
        /// </summary>
        public ICommand LockSetsCommand
        {
            get { return _inventoryViewModel.LockSetsCommand; }
        }
        public ICommand UnlockSetsCommand
        {
            get { return _inventoryViewModel.UnlockSetsCommand; }
        }
        public ICommand ViewLockSetsCommand
        {
            get { return _inventoryViewModel.ViewLockSetsCommand; }
        }
        public ICommand PackExtraProcessCommand
        {
            get { return _inventoryViewModel.PackExtraProcessCommand; }
        }
        /// <summary>
        /// The four barcode print variants, by code or by GIAI and either single or grouped, each
        /// map to a view-model command of the same name.
        /// </summary>
        public ICommand PrintBarcodeByCodeCommand
        {
            get { return _inventoryViewModel.PrintBarcodeByCodeCommand; }
        }
        public ICommand PrintBarcodeByGIAICommand
        {
            get { return _inventoryViewModel.PrintBarcodeByGIAICommand; }
        }
        public ICommand PrintBarcodeByCodeGroupedCommand
        {
            get { return _inventoryViewModel.PrintBarcodeByCodeGroupedCommand; }
        }
        public ICommand PrintBarcodeByGIAIGroupedCommand
        {
            get { return _inventoryViewModel.PrintBarcodeByGIAIGroupedCommand; }
        }
        /// <summary>
        /// The permanent, temporary and clear priority commands pass straight through, so any rule
        /// on which priority state allows which command sits in the view model.
        /// </summary>
        public ICommand SetPermanentPriorityCommand
        {
            get { return _inventoryViewModel.SetPermanentPriorityCommand; }
        }
        public ICommand SetTemporaryPriorityCommand
        {
            get { return _inventoryViewModel.SetTemporaryPriorityCommand; }
        }
        public ICommand ClearPriorityCommand
        {
            get { return _inventoryViewModel.ClearPriorityCommand; }
        }
        public ICommand PacksInDepartmentCommand
        {
            get { return _inventoryViewModel.PacksInDepartmentCommand; }
        }
        /// <summary>
        /// The five non-conformance commands keep the view model's names unchanged.
        /// </summary>
        public ICommand AddNonConformanceCommand
        {
            get { return _inventoryViewModel.AddNonConformanceCommand; }
        }
        public ICommand AddMultiSelectedNonConformanceCommand
        {
            get { return _inventoryViewModel.AddMultiSelectedNonConformanceCommand; }
        }
        public ICommand AddMultiNonConformanceCommand
        {
            get { return _inventoryViewModel.AddMultiNonConformanceCommand; }
        }
        public ICommand NonConformanceAdhocCommand
        {
            get { return _inventoryViewModel.NonConformanceAdhocCommand; }
        }
        public ICommand ViewNonConformanceCommand
        {
            get { return _inventoryViewModel.ViewNonConformanceCommand; }
        }
        public ICommand AssignPackGroupCommand
        {
            get { return _inventoryViewModel.AssignPackGroupCommand; }
        }
        public ICommand FilterPackGroupCommand
        {
            get { return _inventoryViewModel.FilterPackGroupCommand; }
        }
        /// <summary>
        /// The quick stock commands keep the view model's mixed naming, such as StockQuickRemove
        /// next to QuickAddStock and QuickReplaceStock. Renaming a member on either side breaks the
        /// match.
        /// </summary>
        public ICommand QuickAddStockCommand
        {
            get { return _inventoryViewModel.QuickAddStockCommand; }
        }
        public ICommand StockQuickRemoveCommand
        {
            get { return _inventoryViewModel.StockQuickRemoveCommand; }
        }
        public ICommand QuickReplaceStockCommand
        {
            get { return _inventoryViewModel.QuickReplaceStockCommand; }
        }
        public ICommand MultipleReOrderCommand
        {
            get { return _inventoryViewModel.MultipleReOrderCommand; }
        }
        public ICommand DocumentAssistCommand
        {
            get { return _inventoryViewModel.DocumentAssistCommand; }
        }
        public ICommand PrintChecklistCommand
        {
            get { return _inventoryViewModel.PrintChecklistCommand; }
        }
        /// <summary>
        /// The media commands come in three groups of four (add, manage, view and bulk) for images,
        /// documents and videos. Each is a direct pass-through.
        /// </summary>
        public ICommand AddImageCommand
        {
            get { return _inventoryViewModel.AddImageCommand; }
        }
        public ICommand ManageImageCommand
        {
            get { return _inventoryViewModel.ManageImageCommand; }
        }
        public ICommand ViewImageCommand
        {
            get { return _inventoryViewModel.ViewImageCommand; }
        }
        public ICommand BulkImageCommand
        {
            get { return _inventoryViewModel.BulkImageCommand; }
        }
        public ICommand AddDocumentCommand
        {
            get { return _inventoryViewModel.AddDocumentCommand; }
        }
        public ICommand ManageDocumentCommand
        {
            get { return _inventoryViewModel.ManageDocumentCommand; }
        }
        public ICommand ViewDocumentCommand
        {
            get { return _inventoryViewModel.ViewDocumentCommand; }
        }
        public ICommand BulkDocumentCommand
        {
            get { return _inventoryViewModel.BulkDocumentCommand; }
        }
        public ICommand AddVideoCommand
        {
            get { return _inventoryViewModel.AddVideoCommand; }
        }
        public ICommand ManageVideoCommand
        {
            get { return _inventoryViewModel.ManageVideoCommand; }
        }
        public ICommand ViewVideoCommand
        {
            get { return _inventoryViewModel.ViewVideoCommand; }
        }
        public ICommand BulkVideoCommand
        {
            get { return _inventoryViewModel.BulkVideoCommand; }
        }

        public ICommand ImportCSVPackCommand
        {
            // ImportCSVPack maps to the view model's ImportPackCommand, the third name that
            // differs between the two sides.
            get { return _inventoryViewModel.ImportPackCommand; }
        }

        public ICommand ReplaceDescriptionCommand
        {
            get { return _inventoryViewModel.ReplaceDescriptionCommand; }
        }
        /// <summary>
        /// The three decontamination commands (from a pack, multi-pack and ad hoc) are forwarded
        /// unchanged.
        /// </summary>
        public ICommand DecontaminationFromPackCommand
        {
            get { return _inventoryViewModel.DecontaminationFromPackCommand; }
        }
        public ICommand DecontaminationMultiPackCommand
        {
            get { return _inventoryViewModel.DecontaminationMultiPackCommand; }
        }
        public ICommand DecontaminationAdhocCommand
        {
            get { return _inventoryViewModel.DecontaminationAdhocCommand; }
        }
        public ICommand UpdateCommentCommand
        {
            get { return _inventoryViewModel.UpdateCommentCommand; }
        }
        public ICommand MultipleAddHeaderCommand
        {
            get { return _inventoryViewModel.MultipleAddHeaderCommand; }
        }
        /// <summary>
        /// Both booking commands come from the same view model instance as all the others.
        /// </summary>
        public ICommand BookingShowPackScheduleCommand
        {
            get { return _inventoryViewModel.BookingShowPackScheduleCommand; }
        }
        public ICommand BookingSeedDatabaseCommand
        {
            get { return _inventoryViewModel.BookingSeedDatabaseCommand; }
        }
    }
}
