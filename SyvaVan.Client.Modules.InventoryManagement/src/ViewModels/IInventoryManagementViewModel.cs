/*
 * Drives the main inventory grid: searches packs with PackFilterDTO and shows InventoryGridDTO
 * rows through the shared search-results base. It declares the commands for every inventory
 * action, from editing and bulk updates to printing, media, non-conformance, decontamination and
 * booking. InventoryController reads most of these commands and returns the same instances, so
 * this view model decides when each one can run. A rename here has to be matched in the
 * controller's getters.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Also supplies DeactivateCommand through its base interface, which the controller returns as
    /// its delete command.
    /// </summary>
    public interface IInventoryManagementViewModel :
        ISearchResultsViewModel<PackFilterDTO, InventoryGridDTO>
    {
        ICommand FilterInventoryCommand { get; }
        ICommand LocateInventoryCommand { get; }

        /// <summary>
        /// The quick-find and clear-quick-filter commands have no counterpart in
        /// InventoryController, so they are reachable only through this view model.
        /// </summary>
        ICommand QuickFindFilterCommand { get; }
        ICommand ClearQuickFilterCommand { get; }

        ICommand AddInventoryCommand { get; }
        /// <summary>
        /// Returned by the controller under the name UpdateInventoryCommand.
        /// </summary>
        ICommand BulkUpdateCommand { get; }
        ICommand EditInventoryCommand { get; }
        ICommand ViewInventoryDetailsCommand { get; }
        ICommand DuplicateInventoryCommand { get; }
        ICommand UpdateAlertCommand { get; }
        ICommand CostAdjustmentCommand { get; }
        ICommand UpdateCommentCommand { get; }
        ICommand RepairCommand { get; }
        ICommand ServiceCommand { get; }
        ICommand ReturnCommand { get; }
        ICommand MissingInventoryCommand { get; }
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
        /// <summary>
        /// Returned by the controller under the name ImportCSVPackCommand.
        /// </summary>
        ICommand ImportPackCommand { get; }

        ICommand QuickAddStockCommand { get; }
        ICommand StockQuickRemoveCommand { get; }
        ICommand QuickReplaceStockCommand { get; }
        ICommand MultipleReOrderCommand { get; }
        ICommand VersionsCommand { get; }

        ICommand ArchivedPacksCommand { get; }

        ICommand AssignPackGroupCommand { get; }
        ICommand FilterPackGroupCommand { get; }

        ICommand PacksInDepartmentCommand { get; }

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

        ICommand DocumentAssistCommand { get; }

        /// <summary>
        /// The tag-label, pack-label, print-test and print-select commands are not forwarded by
        /// InventoryController. The checklist command is the only print command here, apart from
        /// the barcode commands, that the controller exposes.
        /// </summary>
        ICommand PrintTagLabelCommand { get; }

        ICommand PrintChecklistCommand { get; }
        ICommand PrintPackLabelsCommand { get; }
        ICommand PrintTestCommand { get; }
        ICommand PrintSelectCommand { get; }

        ICommand ReplaceDescriptionCommand { get; }
        ICommand DecontaminationFromPackCommand { get; }
        ICommand DecontaminationMultiPackCommand { get; }
        ICommand DecontaminationAdhocCommand { get; }
        ICommand MultipleAddHeaderCommand { get; }

        ICommand BookingShowPackScheduleCommand { get; }
        ICommand BookingSeedDatabaseCommand { get; }
    }
}
