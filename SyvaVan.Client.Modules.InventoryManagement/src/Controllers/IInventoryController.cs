/*
 * Defines the set of inventory commands that other parts of the client bind to, without giving
 * them the inventory view model itself. InventoryController implements it by handing back the view
 * model's own command objects. Every member is a read-only ICommand, so a caller can only execute
 * a command or test whether it can run. Adding a member means adding a forwarding property in
 * InventoryController and a matching command on the view model it reads from.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.Controllers
{
    /// <summary>
    /// The commands that InventoryController returns are the view model's own instances, so
    /// CanExecute and CanExecuteChanged come from the view model and not from this contract.
    /// </summary>
    public interface IInventoryController
    {
        ICommand AddInventoryCommand { get; }
        ICommand EditInventoryCommand { get; }
        /// <summary>
        /// Named Delete here, but the implementation returns the view model's DeactivateCommand, so
        /// binding to it runs whatever that command does.
        /// </summary>
        ICommand DeleteInventoryCommand { get; }
        /// <summary>
        /// Returns the view model's BulkUpdateCommand, so one bound action can apply to the whole
        /// selection rather than to a single pack.
        /// </summary>
        ICommand UpdateInventoryCommand { get; }
        ICommand ViewInventoryDetailsCommand { get; }
        ICommand DuplicateInventoryCommand { get; }
        ICommand UpdateAlertCommand { get; }
        ICommand FilterInventoryCommand { get; }
        ICommand LocateInventoryCommand { get; }

        /// <summary>
        /// The commands from here on keep the same name on the view model; the controller forwards
        /// each one with no change.
        /// </summary>
        ICommand MissingInventoryCommand { get; }
        ICommand CostAdjustmentCommand { get; }
        ICommand RepairCommand { get; }
        ICommand ServiceCommand { get; }
        ICommand ReturnCommand { get; }
        ICommand VersionsCommand { get; }
        ICommand ArchivedPacksCommand { get; }
        ICommand WorkOrderCommand { get; }
        ICommand LockSetsCommand { get; }
        ICommand UnlockSetsCommand { get; }
        ICommand ViewLockSetsCommand { get; }
        ICommand SetPermanentPriorityCommand { get; }
        ICommand SetTemporaryPriorityCommand { get; }
        ICommand ClearPriorityCommand { get; }
        ICommand AddNonConformanceCommand { get; }
        ICommand AddMultiSelectedNonConformanceCommand { get; }
        ICommand AddMultiNonConformanceCommand { get; }
        ICommand NonConformanceAdhocCommand { get; }
        ICommand ViewNonConformanceCommand { get; }
        ICommand PackExtraProcessCommand { get; }
        ICommand PrintBarcodeByCodeCommand { get; }
        ICommand PrintBarcodeByGIAICommand { get; }
        ICommand PrintBarcodeByCodeGroupedCommand { get; }
        ICommand PrintBarcodeByGIAIGroupedCommand { get; }

        ICommand QuickAddStockCommand { get; }
        ICommand StockQuickRemoveCommand { get; }
        ICommand QuickReplaceStockCommand { get; }
        ICommand MultipleReOrderCommand { get; }

        ICommand AddImageCommand { get; }
        ICommand ManageImageCommand { get; }
        ICommand ViewImageCommand { get; }
        ICommand BulkImageCommand { get; }

        ICommand AddDocumentCommand { get; }
        ICommand ManageDocumentCommand { get; }
        ICommand ViewDocumentCommand { get; }
        ICommand BulkDocumentCommand { get; }

        ICommand AddVideoCommand { get; }
        ICommand ManageVideoCommand { get; }
        ICommand ViewVideoCommand { get; }
        ICommand BulkVideoCommand { get; }

        ICommand PacksInDepartmentCommand { get; }

        ICommand DocumentAssistCommand { get; }

        ICommand PrintChecklistCommand { get; }

        ICommand AssignPackGroupCommand { get; }
        ICommand FilterPackGroupCommand { get; }

        /// <summary>
        /// Returns the view model's ImportPackCommand; the CSV part of the name appears only on
        /// this side.
        /// </summary>
        ICommand ImportCSVPackCommand { get; }

        ICommand ReplaceDescriptionCommand { get; }
        ICommand DecontaminationFromPackCommand { get; }
        ICommand DecontaminationMultiPackCommand { get; }
        ICommand DecontaminationAdhocCommand { get; }
        ICommand UpdateCommentCommand { get; }
        ICommand MultipleAddHeaderCommand { get; }
        ICommand BookingShowPackScheduleCommand { get; }
        /// <summary>
        /// The booking commands share the same pass-through as the rest.
        /// </summary>
        ICommand BookingSeedDatabaseCommand { get; }
    }
}
