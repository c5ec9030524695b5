/*
 * Declares lookup fetches that hand their results to a caller-supplied Action delegate instead of
 * returning them. Every member returns void, so a caller gets its data only inside that delegate
 * and not from the call itself. Most members take a bool includeInactiveRecords and deliver a list
 * of LookupHeaderDTO, ForeignKeyItem or ForeignKeyItemWithCode. A few take a Guid, an enum, a
 * date, a nullable Guid or a status list as extra inputs, and some take only the callback. The
 * contract declares no shared state between members and no required call order.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface ILookupsDataService
    {
        /// <summary>
        /// Fetches a single record by Guid, so the callback receives one LookupHeaderDTO rather
        /// than the lists that the GetAll members deliver.
        /// </summary>
        void GetLookup(Guid id, Action<LookupHeaderDTO> callback);
        /// <summary>
        /// Also keyed by a Guid, but the callback receives a single ForeignKeyItem, not a
        /// LookupHeaderDTO. Callers of these two single-item members therefore handle different
        /// types.
        /// </summary>
        void GetMachineNote(Guid id, Action<ForeignKeyItem> callback);

        /// <summary>
        /// The pack members from here down to GetAllPackItemHeaders share one shape: callback
        /// first, then includeInactiveRecords. The interface gives the flag no default value, so
        /// every call must state it explicitly.
        /// </summary>
        void GetAllPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllInstrumentPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllLimitedUsePackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllImplantPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllCombinedPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackSpecialities(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackGroups(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackLockReasons(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllInstrumentPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllLimitedUsePackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllImplantPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllCombinedPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackManufacturers(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackModels(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackCategories(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackSterileMethods(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackWashMethods(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackRatings(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackSkillLevels(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackSectionGroups(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllPackItemHeaders(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        /// <summary>
        /// Unlike its pack neighbours, this member has no includeInactiveRecords parameter, so the
        /// caller cannot widen the result and any filtering is left to the implementation.
        /// </summary>
        void GetAllActiveInstrumentPackItemTypeBases(Action<IList<LookupHeaderDTO>> callback);

        /// <summary>
        /// The washer and autoclave note lookups deliver ForeignKeyItem lists, while their
        /// extra-process-action and program-type siblings deliver LookupHeaderDTO. A screen that
        /// binds both kinds has to deal with two item types.
        /// </summary>
        void GetAllWasherNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllWasherFailureNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllWasherExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        /// <summary>
        /// The machine and cart lists use header DTOs from the Washer namespace, written fully
        /// qualified because only the Admin and base TransferObjects namespaces are imported here.
        /// The autoclave lists below do the same with the Autoclave namespace.
        /// </summary>
        void GetAllWasherList(Action<IList<Common.TransferObjects.Washer.WasherHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllWasherCartList(Action<IList<Common.TransferObjects.Washer.WasherCartHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllWasherProgramTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);

        void GetAllStorageCabinetExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllStorageCabinetNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetAllAutoclaveFailureNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllAutoclaveNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllAutoclaveExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllAutoclaveList(Action<IList<Common.TransferObjects.Autoclave.AutoclaveHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllAutoclaveTrolleyList(Action<IList<Common.TransferObjects.Autoclave.AutoclaveTrolleyHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllAutoclaveProgramTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);

        void GetAllDespatchTrolleyList(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllDepatchStoreLocationList(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetAllTransferLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTransferPoints(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTransferPointsAll(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTransferPointsByDefaultSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// Takes the same inputs as GetAllTransferPointsByDefaultSite, but the list element is
        /// ForeignKeyItemWithCode. It is the only transfer-point list with that element type, so
        /// callers that need the code must choose this member.
        /// </summary>
        void GetAllTransferPointsByDefaultSiteWithPrefixCode(Action<IList<ForeignKeyItemWithCode>> callback, bool includeInactiveRecords);
        void GetAllTransferPointsAssociatedToCurrentTransferPoint(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTransferPointsByTransferModuleTransferPointDisplayLevel(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllCostCentres(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllBudgetHolders(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllLevel1s(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllLevel2s(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        /// <summary>
        /// Like the prefix-code transfer-point list, the SLA list delivers ForeignKeyItemWithCode
        /// rather than plain ForeignKeyItem.
        /// </summary>
        void GetAllTransferSLA(Action<IList<ForeignKeyItemWithCode>> callback, bool includeInactiveRecords);
        void GetAllTransferLocationsByDefaultSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTransferPointsThatAllowStoreLocation(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// Takes a transfer point Guid in place of includeInactiveRecords. Through this contract, a
        /// caller therefore has no way to ask for inactive store locations to be included or left
        /// out.
        /// </summary>
        void GetAllStoreLocationsByTransferPoint(Action<IList<ForeignKeyItemWithCode>> callback, Guid transferPointId);
        void GetAllTransferPointsAssocatedToWorkstationDisplayLevel(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        /// <summary>
        /// theatreReportGroupId is optional and defaults to null, so callers may omit it. C#
        /// applies optional defaults from the static type at the call site, so a call made through
        /// a concrete class gets that class's own default, not this one.
        /// </summary>
        void GetAllTheatreGroups(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords, Guid? theatreReportGroupId = null);
        void GetAllTheatres(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords, Guid? theatreReportGroupId = null);
        void GetAllTheatreSuppliers(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTheatreProducts(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllTheatreProductTypes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// The four tracking area lists take only a callback, with no inactive flag and no filter,
        /// and all of them deliver TrackingStatusAreaDTO elements.
        /// </summary>
        void GetTrackingStatusAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback);
        void GetTrackingHistoryAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback);
        void GetNCTrackingStatusAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback);
        void GetTrackingOffsiteStatusAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback);
        void GetAllTrackingHistoryOperators(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// Here statusList comes before the callback, which reverses the usual order. The list
        /// holds TrackedEntityStatusEnum values chosen by the caller.
        /// </summary>
        void GetAllTrackingHistoryOperatorsByStatus(IList<Common.Enums.TrackedEntityStatusEnum> statusList, Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// Adds a DateTime dateFrom after the flag, so a positional call must pass statusList,
        /// callback, includeInactiveRecords and dateFrom in that order.
        /// </summary>
        void GetAllTrackingHistoryOperatorsByStatusAndDateFrom(IList<Common.Enums.TrackedEntityStatusEnum> statusList, Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords, DateTime dateFrom);
        void GetAllStockHistoryOperators(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// operatorType selects an OperatorLookupTypeEnum value and, like the status filters above,
        /// is passed before the callback.
        /// </summary>
        void GetAllOperatorsFromTable(Common.Enums.OperatorLookupTypeEnum operatorType, Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// This member takes no flag; GetAllOperators on the next line is the variant that accepts
        /// includeInactiveRecords.
        /// </summary>
        void GetAllActiveOperators(Action<IList<ForeignKeyItem>> callback);
        void GetAllOperators(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllLoginsForSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetConsultantPreferenceVariantList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetBookingProcedureChapterList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetBookingProcedureSpecialityList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetBookingSupplierList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);

        void GetAllLicensedModules(Action<IList<Common.TransferObjects.Core.ModuleDTO>> callback);
        /// <summary>
        /// Delivers plain strings rather than keyed items, and the module enum comes before the
        /// callback. The FromDate variant below inserts dateFrom between those two.
        /// </summary>
        void GetAllMachineFailureReasonsUsed(Common.Enums.ModuleEnum module, Action<IList<string>> callback);
        void GetAllMachineFailureReasonsUsedFromDate(Common.Enums.ModuleEnum module, DateTime dateFrom, Action<IList<string>> callback);
        /// <summary>
        /// The out-of-service and return-to-service reason lookups also deliver strings, and each
        /// takes the callback as its only parameter.
        /// </summary>
        void GetAllOutOfServiceReasonsUsed(Action<IList<string>> callback);
        void GetAllReturnToServiceReasonsUsed(Action<IList<string>> callback);
        void GetAllSiteLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllProcessingSiteLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllProcessingSiteLocationsWithPackPrefix(Action<IList<ForeignKeyItemWithCode>> callback, bool includeInactiveRecords);
        void GetAllNonConformanceReasons(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllNonConformanceOperators(Action<IList<ForeignKeyItem>> callback);
        void GetAllNonConformanceLastUpdateOperators(Action<IList<ForeignKeyItem>> callback);
        void GetAllNonConformanceRootCauses(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllNonConformanceActionStatuses(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);

        void GetAllDeconCertOperators(Action<IList<ForeignKeyItem>> callback);

        /// <summary>
        /// GetSuppliers is overloaded: one form takes includeInactiveRecords and one takes only the
        /// callback. Because the two differ in argument count, a lambda callback resolves to one of
        /// them without ambiguity.
        /// </summary>
        void GetSuppliers(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetSuppliers(Action<IList<ForeignKeyItem>> callback);
        void GetAllRepairServiceLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetAllContacts(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAllEmailContacts(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetAllSupervisorOverrideReasonForPack(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllSupervisorOverrideReasonForItem(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);

        /// <summary>
        /// TriggeredEventTypeDTO is written unqualified, so it resolves through one of the two
        /// imported TransferObjects namespaces.
        /// </summary>
        void GetAllTriggeredEventTypes(Action<IList<TriggeredEventTypeDTO>> callback, bool includeInactiveRecords);

        void GetAllActiveRoles(Action<IList<ForeignKeyItem>> callback);
        void GetAllRoles(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetAvailablePermissions(Action<IList<ForeignKeyItem>> callback);

        void GetAllContaminationTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);

        void GetAllTheatreItemGroups(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        void GetTheatreItemGroupsByDefaultSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetActiveExternalSystems(Action<IList<LookupHeaderDTO>> callback);

        void GetAllHospitals(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);

        void GetDailyProductionThroughputAreaStatuses(Action<IList<Common.TransferObjects.Admin.ReportProcessingAreaTrackingStatusDTO>> callback, bool includeInactiveRecords);

        /// <summary>
        /// The EnumeratedTypeEnum argument comes before the callback, and the list element is
        /// EnumeratedValuesDTO from the Core namespace.
        /// </summary>
        void GetAllEnumertedValuesByType(Common.Enums.EnumeratedTypeEnum type, Action<IList<Common.TransferObjects.Core.EnumeratedValuesDTO>> callback);
        /// <summary>
        /// Among the stock and store-location members down to GetAllStockModuleItemType, only
        /// GetAllStockAreaLocations takes includeInactiveRecords; the others take just a callback.
        /// </summary>
        void GetAllStockManufacturer(Action<IList<Common.TransferObjects.Stock.StockManufacturerHeaderDTO>> callback);
        void GetAllStockAreaLocations(Action<IList<Common.TransferObjects.Stock.StockAreaLocationHeaderDTO>> callback, bool includeInactiveRecords);
        void GetAllStockSupplier(Action<IList<Common.TransferObjects.Stock.StockSupplierHeaderDTO>> callback);
        void GetAllStoreLocationsLevel3(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStoreLocationsLevel2(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStoreLocationsLevel1(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStockRejectionReason(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStockModuleItemType(Action<IList<LookupHeaderDTO>> callback);

        void GetAllDataSetConnections(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords);
        /// <summary>
        /// dataSetConnection is a nullable Guid placed before the callback, so null is a valid
        /// argument by type. The positions arrive as strings.
        /// </summary>
        void GetAllLegacyPositions(Guid? dataSetConnection, Action<IList<string>> callback);
        /// <summary>
        /// Takes the same nullable connection filter as the positions call, but its callback
        /// receives a list of int values.
        /// </summary>
        void GetAllLegacyMachines(Guid? dataSetConnection, Action<IList<int>> callback);

        void GetPatientImpacts(Action<IList<LookupHeaderDTO>> callback);

        void GetVehicleCheckTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords);
    }
}
