/*
 * Declares the data loaders the cross-module client uses for modules, non-conformance data,
 * theatre lists, the transfer workstation and many lookup lists. Every method returns void and
 * hands its result to an Action callback parameter, so callers read the data only inside that
 * callback. Most lookup loaders also take a Boolean named includeInactive; a few parameterless
 * loaders return similar lookup types without it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Client.Modules.CrossModule.Services
{

    /// <summary>
    /// Nothing here fixes threading or timing. A caller should not assume its callback has run by
    /// the time a method returns, nor assume which thread it runs on.
    /// </summary>
    public interface ICrossModuleDataService
    {
        void GetAvailableModules(Action<IList<ModuleDTO>> callback);
        void GetAllNonConformanceReasons(Action<IList<ForeignKeyItem>> callback);
        void GetNonConformanceModuleReasons(Action<IList<ForeignKeyItem>> callback);
        void GetAllNonConformanceReturnLocations(Action<IList<NonConformanceReturnLocationDTO>> callback);
        void GetTheatreListForWorkstation(Action<IList<TheatreHeaderDTO>> callback);
        /// <summary>
        /// Delivers a single TransferWorkstationDTO rather than a list, so the callback receives
        /// one object.
        /// </summary>
        void GetTransferWorkstation(Action<TransferWorkstationDTO> callback);
        /// <summary>
        /// These parameterless loaders sit beside GetNCReportIssueTo, GetNCRootCause and
        /// GetNCActionStatus further down, which also return LookupHeaderDTO lists but take
        /// includeInactive. Choose between them by whether the caller needs to set that flag.
        /// </summary>
        void GetAllPatientImpacts(Action<IList<LookupHeaderDTO>> callback);
        void GetAllRootCauses(Action<IList<LookupHeaderDTO>> callback);
        void GetAllNCActionStatuses(Action<IList<LookupHeaderDTO>> callback);
        /// <summary>
        /// Operators arrive as ForeignKeyItem entries, unlike the LookupHeaderDTO lists of its
        /// neighbours.
        /// </summary>
        void GetAllOperators(Action<IList<ForeignKeyItem>> callback);
        void GetAllReportIssueTos(Action<IList<LookupHeaderDTO>> callback);
        /// <summary>
        /// Takes the id before the callback, the reverse of the callback-then-flag order the lookup
        /// loaders use. It hands back one full DTO rather than a list.
        /// </summary>
        void GetPackNonConformanceById(Guid Id, Action<NonConformancePackFullDTO> callback);
        void GetPackItemTypeBases(Action<IList<LookupHeaderDTO>> callback);
        /// <summary>
        /// Lookup loaders from here on take the callback first and includeInactive second, so
        /// positional callers must keep that order.
        /// </summary>
        void GetPackSizes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackItemTypes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackSpecialites(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackGroupIDs(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackSterileMethods(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        /// <summary>
        /// Like GetPackItemTypeBases, this pack lookup has no includeInactive parameter, so the
        /// caller cannot choose how inactive entries are handled.
        /// </summary>
        void GetPackSterileIcons(Action<IList<LookupHeaderDTO>> callback);
        void GetPackManufacturers(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackModels(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
        void GetPackLockReasons(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

         //Limited Use Pack
         void GetLimitedUsePackItemTypes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetLimitedUsePackItemSizes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

        //Implant Pack
         void GetImplantPackItemTypes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetImplantPackItemSizes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

         void GetBudgetHolders(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetCostCentres(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetLevelOnes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetLevelTwos(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

         //NC Stock Items
         void GetStockCategories(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockProductCodes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockItemSizes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockExpenseCodes(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockShelfLocations(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockCaseNames(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         /// <summary>
         /// Washer, storage cabinet and autoclave extra process actions each have their own loader,
         /// separate from GetPackExtraProcessAction.
         /// </summary>
         void GetWasherExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStorageCabinetExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetAutoclaveExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockModuleItemType(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetStockModuleRejectionReason(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);


         void GetNCReportIssueTo(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetNCRootCause(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetNCActionStatus(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetContaminationType(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetLoanKitReason(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetEmailDomainWhitelist(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         /// <summary>
         /// Returns ContactEmailDTO items, the same type the email format and whitelist validators
         /// read their Email value from.
         /// </summary>
         void GetOperatorContactEmails(Action<IList<ContactEmailDTO>> callback);

         //Booking Additional Procedure Types
         void GetBookingProcedureChapter(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetBookingProcedureSpeciality(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

         //Surgeon Preference
         void GetConsultantPreferenceVariant(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

         //Booking Additional Pack Data
         void GetBookingSupplier(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);

         //logistics
         void GetLogisticsJobSkipReason(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetVehicleCheckType(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetWasherProgramType(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
         void GetAutoclaveProgramType(Action<IList<LookupHeaderDTO>> callback, Boolean includeInactive);
    }
}
