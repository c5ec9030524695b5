/*
 * Declares the lookup lists the settings screens load, among them cost centre, pack, stock,
 * washer, autoclave, non-conformance and report choices. Every method returns void and passes its
 * list to the caller's callback, so code that depends on the data must run inside that delegate.
 * Results arrive as LookupHeaderDTO, ReportHeaderDTO or ForeignKeyItem lists. Many lookups come as
 * a pair of overloads, one of which adds an includeInactive flag.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.SettingsManagement.Services
{
	/// <summary>
	/// Nothing in this contract orders the callbacks, so a screen that fills several lists must not
	/// assume one arrives before another.
	/// </summary>
	public interface ISettingsManagementDataService
	{
		//TransferPoint
		void GetCostCentres(System.Action<IList<LookupHeaderDTO>> callback);
		/// <summary>
		/// Passing includeInactive lets the caller decide whether inactive entries appear; the
		/// one-argument overload leaves that decision to the implementation.
		/// </summary>
		void GetCostCentres(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		//Info Tab
		void GetBudgetHolders(System.Action<IList<LookupHeaderDTO>> callback);
		void GetBudgetHolders(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetLevelOnes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetLevelOnes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetLevelTwos(System.Action<IList<LookupHeaderDTO>> callback);
		void GetLevelTwos(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		/// <summary>
		/// Pack expiry periods have only the one-argument form, so no caller can ask for inactive
		/// entries here.
		/// </summary>
		void GetPackExpiryPeriods(System.Action<IList<LookupHeaderDTO>> callback);
		//Reports tab
		void GetCheckLists(System.Action<IList<ReportHeaderDTO>> callback);
		/// <summary>
		/// Each report getter returns ReportHeaderDTO items and none takes the flag. Their
		/// signatures match, so a swapped call still compiles and loads the wrong report list.
		/// </summary>
		void GetTrayFlyerSheets(System.Action<IList<ReportHeaderDTO>> callback);
		void GetMainLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetSecondaryLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetHeavyLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetPriorityLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetMissingLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetFreeFormatLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetItemActionLabels(System.Action<IList<ReportHeaderDTO>> callback);
		void GetDRChecklists(System.Action<IList<ReportHeaderDTO>> callback);
		void GetTrayTags(System.Action<IList<ReportHeaderDTO>> callback);

		//DespatchTrolley
		void GetTransferPoints(System.Action<IList<ForeignKeyItem>> callback);
		void GetRepairServiceLocations(System.Action<IList<ForeignKeyItem>> callback);

		//PackTypes
		void GetPackSpecialites(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackSpecialites(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetPackGroupIDs(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackGroupIDs(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetPackSizes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackSizes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		void GetPackItemTypes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackItemTypes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		void GetPackInstrumentItemTypes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackInstrumentItemTypes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
        void GetPackInstrumentItemTypeBases(System.Action<IList<LookupHeaderDTO>> callback);

		void GetPackManufacturers(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackManufacturers(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetPackModels(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackModels(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetPackSterileMethods(System.Action<IList<LookupHeaderDTO>> callback);
		void GetPackSterileMethods(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		/// <summary>
		/// Limited-use and implant items each split into a type list and a size list with identical
		/// shapes, so the compiler cannot catch a call to the wrong one.
		/// </summary>
		void GetLimitedUsePackItemTypes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetLimitedUsePackItemTypes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetLimitedUsePackItemSizes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetLimitedUsePackItemSizes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		void GetImplantPackItemTypes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetImplantPackItemTypes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetImplantPackItemSizes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetImplantPackItemSizes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		/// <summary>
		/// The six stock lookups each offer both the one-argument form and the flag overload.
		/// </summary>
		void GetStockCategorys(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockCategorys(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetStockProductCodes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockProductCodes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetStockItemSizes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockItemSizes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetStockExpenseCodes(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockExpenseCodes(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetStockShelfLocations(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockShelfLocations(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetStockCaseNames(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockCaseNames(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		/// <summary>
		/// Washer and autoclave extra process actions are separate lists with matching signatures,
		/// so only the method name tells them apart.
		/// </summary>
		void GetWasherExtraProcessAction(System.Action<IList<LookupHeaderDTO>> callback);
		void GetWasherExtraProcessAction(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		void GetAutoclaveExtraProcessAction(System.Action<IList<LookupHeaderDTO>> callback);
		void GetAutoclaveExtraProcessAction(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		void GetStockModuleItemType(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockModuleItemType(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetStockModuleRejectionReason(System.Action<IList<LookupHeaderDTO>> callback);
		void GetStockModuleRejectionReason(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		void GetNCReportIssueTo(System.Action<IList<LookupHeaderDTO>> callback);
		void GetNCReportIssueTo(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		/// <summary>
		/// Non-conform modules come back as ForeignKeyItem and washer types as LookupHeaderDTO;
		/// neither accepts the flag.
		/// </summary>
		void GetNonConformModules(System.Action<IList<ForeignKeyItem>> callback);
		void GetWasherTypes(System.Action<IList<LookupHeaderDTO>> callback);

		void GetNCRootCause(System.Action<IList<LookupHeaderDTO>> callback);
		void GetNCRootCause(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		/// <summary>
		/// NC action status and contamination type exist only with the flag, so every caller must
		/// pass includeInactive explicitly.
		/// </summary>
		void GetNCActionStatus(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);
		void GetContaminationType(System.Action<IList<LookupHeaderDTO>> callback, bool includeInactive);

		/// <summary>
		/// Hospitals are the only ForeignKeyItem list that offers an includeInactive overload.
		/// </summary>
		void GetHospitals(System.Action<IList<ForeignKeyItem>> callback);
		void GetHospitals(System.Action<IList<ForeignKeyItem>> callback, bool includeInactive);
		//VehicleCheck
		void GetVehicleCheckTypes(System.Action<IList<LookupHeaderDTO>> callback);
	}
}
