/*
 * Defines the contract for the reporting hub view model, with one get-only command per report
 * grouped into regions, plus navigation callbacks inherited from Prism.
 */
namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// Inheriting INavigationAware obliges implementers to provide Prism's IsNavigationTarget,
    /// OnNavigatedTo and OnNavigatedFrom, so the region navigation service can notify the view
    /// model when it is navigated to or away from.
    /// </summary>
    public interface IReportingViewModel : INavigationAware
    {
        /// <summary>
        /// Commands before the first region cover pack-level reports. Adding a report here means
        /// adding a property and implementing it in every class that implements this interface.
        /// </summary>
        ICommand PackHistoryCommand { get; }
        ICommand PackPriorityHistoryCommand { get; }
        ICommand PackNonConformanceHistoryCommand { get; }
        ICommand CurrentMissingItemsCommand { get; }
        ICommand PackSMVCostCommand { get; }
        ICommand PackDurationCommand { get; }
        ICommand PackAlertCommand { get; }
        ICommand PackAlertHistoryCommand { get; }
        ICommand SLAComplianceCommand { get; }
        ICommand PackLockHistoryCommand { get; }
        ICommand PackConcessionCommand { get; }
        ICommand ItemActionHistoryCommand { get; }

        #region Wash Area

        /// <summary>
        /// Wash area report commands; region directives only group members for the editor and do
        /// not change the compiled interface.
        /// </summary>
        ICommand WashAreaReturnsPackDetailCommand { get; }
        ICommand WashAreaReturnsByLocationCommand { get; }
        ICommand WashAreaReturnsByLocationGroupedCommand { get; }
        ICommand WashAreaReturnsPatientCommand { get; }
        ICommand WashAreaReturnsPickListCommand { get; }
        ICommand WashAreaPackDetailCommand { get; }
        ICommand WashAreaWasherStatusCommand { get; }
        ICommand WashAreaDailyMachineCommand { get; }
        ICommand WashAreaManualWashCommand { get; }
        ICommand WashAreaScopeCheckCommand { get; }

        #endregion

        #region IAP
        /// <summary>
        /// IAP report commands, including batch issue, work order history and the two packing
        /// commands.
        /// </summary>
        ICommand IAPPackingPackDetailCommand { get; }
        ICommand IAPPackingPackDetailSummaryCommand { get; }
        ICommand IAPProcessPackDetailCommand { get; }
        ICommand BatchIssueCommand { get; }
        ICommand WorkOrderHistoryCommand { get; }
        ICommand VacuumPackingCommand { get; }
        ICommand TyphoonPackingCommand { get; }
        #endregion

        #region Autoclave
        ICommand AutoclavePackDetailCommand { get; }
        ICommand AutoclaveStatusCommand { get; }
        ICommand AutoclaveDailyMachineCommand { get; }
        #endregion

        #region Despatch
        ICommand DespatchPackInvoiceCommand { get; }
        ICommand DespatchPackInvoiceLocationSummaryCommand { get; }
        ICommand DespatchPackInvoiceSummaryCommand { get; }
        ICommand DespatchProductionSummaryCommand { get; }
        ICommand DespatchAdditionalChargeCommand { get; }
        ICommand DespatchStockSummaryCommand { get; }
        ICommand DespatchPackTypeSummaryCommand { get; }
        ICommand DespatchTransferCommand { get; }
        ICommand DespatchInstrumentBandingCommand { get; }
        ICommand DespatchCostByLocationCommand { get; }
        #endregion

        #region Operator
        ICommand OperatorProductionCommand { get; }
        #endregion

        #region Work At Hand
        ICommand OperatorProductionHoursCommand { get; }
        ICommand LegacyAuditReportCommand { get; }
        #endregion
        /// <summary>
        /// These last four commands sit outside every region, so editor folding never hides them.
        /// </summary>
        ICommand ProductionHoursSettingCommand { get; }
        ICommand OutOfServiceCommand { get; }
        ICommand StockModuleHistoryCommand { get; }
        ICommand DailyProductionThroughputCommand { get; }
    }
}
