/*
 * Fetches the lookup lists, report header lists and foreign-key lists that the settings management
 * screens use. Each method builds one request object and hands it to the injected dispatcher
 * together with a response handler. The methods return nothing: the caller's callback is run from
 * inside that handler with the response's Entities, so the dispatcher decides when and on which
 * thread it runs. Most lists have a pair of overloads, where the single-argument form forwards to
 * the two-argument form with includeInactive set to false. The dispatcher reference is the only
 * state; nothing is cached, so every call builds and dispatches a new request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;


namespace SyvaVan.Client.Modules.SettingsManagement.Services
{
    /// <summary>
    /// Registered with MEF under the interface type, so importers asking for
    /// ISettingsManagementDataService receive this class. No creation policy attribute is applied
    /// here, so whether importers share one instance is left to MEF's defaults and the importing
    /// side.
    /// </summary>
    [Export(typeof(ISettingsManagementDataService))]
    public class SettingsManagementDataService : ISettingsManagementDataService
    {
        /// <summary>
        /// Set once in the constructor and read by every request method. Because the class keeps
        /// nothing else, two calls for the same list are independent round trips.
        /// </summary>
        private readonly IDispatcherService _dataService;

        /// <summary>
        /// This constructor will only be called by the MEF container
        /// </summary>
        [ImportingConstructor]
        public SettingsManagementDataService(IDispatcherService dataService)
        {
            // The injected dispatcher is stored as given, and every later request goes through
            // this one instance.
            _dataService = dataService;
        }

        /// <summary>
        /// Active-only shortcut. It forwards with includeInactive false, the same value every
        /// forwarding single-argument overload in this class passes.
        /// </summary>
        public void GetCostCentres(Action<IList<LookupHeaderDTO>> callback)
        {
            GetCostCentres(callback, false);
        }

        /// <summary>
        /// Gets its result indirectly. The method itself returns at once with nothing, and the list
        /// only reaches the caller through the callback once the dispatcher invokes the handler
        /// below.
        /// </summary>
        public void GetCostCentres(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // The flag travels to the request in IncludeInactiveRecords, and the two generic
            // arguments tie this request type to LookupListResponse, so the handler's response
            // parameter is typed for that response.
            _dataService.DispatchRequest<GetTransferPointCostCentreLookupListRequest, LookupListResponse>(
                new GetTransferPointCostCentreLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    // Entities is handed over as the response holds it, with no filtering, copying
                    // or sorting. An empty list reaches the callback empty, and the order is
                    // whatever the response carries.
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Same forwarding pattern as GetCostCentres, passing false so inactive budget holders are
        /// left out of the request.
        /// </summary>
        public void GetBudgetHolders(Action<IList<LookupHeaderDTO>> callback)
        {
            GetBudgetHolders(callback, false);
        }

        /// <summary>
        /// Identical in shape to the cost centre method; only the request type differs, and that
        /// type alone decides which list is asked for.
        /// </summary>
        public void GetBudgetHolders(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetTransferPointBudgetHolderLookupListRequest, LookupListResponse>(
                new GetTransferPointBudgetHolderLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetLevelOnes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetLevelOnes(callback, false);
        }

        /// <summary>
        /// Level one and level two lists use separate request types, and neither call waits for or
        /// feeds the other. A screen that needs both can issue them in any order, and nothing here
        /// orders their callbacks relative to each other.
        /// </summary>
        public void GetLevelOnes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetTransferPointLevel1LookupListRequest, LookupListResponse>(
                new GetTransferPointLevel1LookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false, mirroring GetLevelOnes.
        /// </summary>
        public void GetLevelTwos(Action<IList<LookupHeaderDTO>> callback)
        {
            GetLevelTwos(callback, false);
        }

        public void GetLevelTwos(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Dispatches the level two request with the caller's flag, and the handler passes
            // Entities straight through.
            _dataService.DispatchRequest<GetTransferPointLevel2LookupListRequest, LookupListResponse>(
                new GetTransferPointLevel2LookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Has no includeInactive overload. The request is created with no properties set, so any
        /// filtering of expiry periods depends on that request type's defaults and on whatever
        /// handles it.
        /// </summary>
        public void GetPackExpiryPeriods(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackExpiryPeriodLookupListRequest, LookupListResponse>(new GetPackExpiryPeriodLookupListRequest(), response =>
            {
                callback(response.Entities);
            });
        }
      
        /// <summary>
        /// Report header lists all follow one pattern: a request with no properties set, paired
        /// with ReportListResponse, whose ReportHeaderDTO entities go straight to the callback. The
        /// eleven report methods below differ only in the request type they send.
        /// </summary>
        public void GetCheckLists(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllCheckListsRequest, ReportListResponse>(new GetAllCheckListsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Tray flyer sheets use the same ReportListResponse pairing as the checklists.
        /// </summary>
        public void GetTrayFlyerSheets(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllTrayFlyerSheetsRequest, ReportListResponse>(new GetAllTrayFlyerSheetsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// The main label list; the callback receives the response's own list object, because no
        /// copy is made here.
        /// </summary>
        public void GetMainLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllMainLabelsRequest, ReportListResponse>(new GetAllMainLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Secondary labels, dispatched with a request that has no properties set.
        /// </summary>
        public void GetSecondaryLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllSecondaryLabelsRequest, ReportListResponse>(new GetAllSecondaryLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Heavy labels, following the same report pattern.
        /// </summary>
        public void GetHeavyLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllHeavyLabelsRequest, ReportListResponse>(new GetAllHeavyLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Priority labels; nothing in this method narrows or reorders the result.
        /// </summary>
        public void GetPriorityLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllPriorityLabelsRequest, ReportListResponse>(new GetAllPriorityLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Missing labels use the same report pattern.
        /// </summary>
        public void GetMissingLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllMissingLabelsRequest, ReportListResponse>(new GetAllMissingLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Free-format labels; the callback is typed for ReportHeaderDTO items, not lookup headers.
        /// </summary>
        public void GetFreeFormatLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllFreeFormatLabelsRequest, ReportListResponse>(new GetAllFreeFormatLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Item action labels, following the same report pattern.
        /// </summary>
        public void GetItemActionLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllItemActionLabelsRequest, ReportListResponse>(new GetAllItemActionLabelsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// DR checklists use their own request type, separate from GetCheckLists, so the two lists
        /// are fetched independently.
        /// </summary>
        public void GetDRChecklists(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllDRChecklistsRequest, ReportListResponse>(new GetAllDRChecklistsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Tray tags close the set of report lists.
        /// </summary>
        public void GetTrayTags(Action<IList<ReportHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllTrayTagsRequest, ReportListResponse>(new GetAllTrayTagsRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Transfer points come back as ForeignKeyItem through TransferPointListResponse rather
        /// than as lookup headers. A caller must therefore supply a callback typed for that item,
        /// and no inactive filter can be passed.
        /// </summary>
        public void GetTransferPoints(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetAllTransferPointRequest, TransferPointListResponse>(new GetAllTransferPointRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Repair service locations also yield ForeignKeyItem, through their own list response
        /// type, and are requested with no properties set.
        /// </summary>
        public void GetRepairServiceLocations(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetAllRepairServiceLocationRequest, RepairServiceLocationListResponse>(new GetAllRepairServiceLocationRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Forwards with includeInactive false to the only method in the class that reshapes its
        /// result before the callback.
        /// </summary>
        public void GetPackSpecialites(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackSpecialites(callback, false);
        }

        /// <summary>
        /// Dispatches the pack speciality request with the caller's flag. The handler below orders
        /// the entities before handing them on.
        /// </summary>
        public void GetPackSpecialites(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetPackSpecialityLookupListRequest, LookupListResponse>(
                new GetPackSpecialityLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    // The entities are ordered by Description and copied into a new List, so the
                    // callback never sees the response's original list. With string descriptions
                    // "Ortho", "Cardiac" and "ENT", the callback receives Cardiac, ENT, Ortho.
                    // OrderBy is stable, so entries with equal descriptions keep the order the
                    // response gave them.
                    callback(response.Entities.OrderBy(x => x.Description).ToList());
                });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetPackGroupIDs(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackGroupIDs(callback, false);
        }

        /// <summary>
        /// Pack groups are passed through unsorted, unlike pack specialities.
        /// </summary>
        public void GetPackGroupIDs(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetPackGroupLookupListRequest, LookupListResponse>(
                new GetPackGroupLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetPackSizes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackSizes(callback, false);
        }

        /// <summary>
        /// Dispatches the instrument pack item size request. The method name and the request type
        /// differ, so trace it by the request type.
        /// </summary>
        public void GetPackSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetInstrumentPackItemSizeLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemSizeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetPackItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackItemTypes(callback, false);
        }

        /// <summary>
        /// Pack item types, with the caller's inactive flag carried on the request.
        /// </summary>
        public void GetPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetPackItemTypeLookupListRequest, LookupListResponse>(
                new GetPackItemTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetPackInstrumentItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackInstrumentItemTypes(callback, false);
        }

        public void GetPackInstrumentItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Instrument pack item types have a request type separate from the plain pack item
            // types above, so the two lists are fetched independently.
            _dataService.DispatchRequest<GetInstrumentPackItemTypeLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Has no includeInactive overload; the request is sent with no properties set.
        /// </summary>
        public void GetPackInstrumentItemTypeBases(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetInstrumentPackItemTypeBaseLookupListRequest, LookupListResponse>(new GetInstrumentPackItemTypeBaseLookupListRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetPackManufacturers(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackManufacturers(callback, false);
        }

        /// <summary>
        /// Manufacturers and models, below, are separate requests. Nothing here relates a model to
        /// its manufacturer, so any pairing is up to the caller.
        /// </summary>
        public void GetPackManufacturers(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetPackManufacturerLookupListRequest, LookupListResponse>(
                new GetPackManufacturerLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetPackModels(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackModels(callback, false);
        }

        /// <summary>
        /// Pack models, with the inactive flag taken from the caller.
        /// </summary>
        public void GetPackModels(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetPackModelLookupListRequest, LookupListResponse>(
                new GetPackModelLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetPackSterileMethods(Action<IList<LookupHeaderDTO>> callback)
        {
            GetPackSterileMethods(callback, false);
        }

        /// <summary>
        /// Sterile methods, passed through unsorted.
        /// </summary>
        public void GetPackSterileMethods(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetPackSterileMethodLookupListRequest, LookupListResponse>(
                new GetPackSterileMethodLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetLimitedUsePackItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetLimitedUsePackItemTypes(callback, false);
        }

        /// <summary>
        /// The limited-use type and size lists, below, mirror the implant pair further down, each
        /// with its own request type.
        /// </summary>
        public void GetLimitedUsePackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetLimitedUsePackItemTypeLookupListRequest, LookupListResponse>(
                new GetLimitedUsePackItemTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetLimitedUsePackItemSizes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetLimitedUsePackItemSizes(callback, false);
        }

        /// <summary>
        /// Limited-use item sizes with the caller's flag.
        /// </summary>
        public void GetLimitedUsePackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetLimitedUsePackItemSizeLookupListRequest, LookupListResponse>(
                new GetLimitedUsePackItemSizeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetImplantPackItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetImplantPackItemTypes(callback, false);
        }

        /// <summary>
        /// Implant pack item types with the caller's flag.
        /// </summary>
        public void GetImplantPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetImplantPackItemTypeLookupListRequest, LookupListResponse>(
                new GetImplantPackItemTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetImplantPackItemSizes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetImplantPackItemSizes(callback, false);
        }

        /// <summary>
        /// Implant pack item sizes with the caller's flag.
        /// </summary>
        public void GetImplantPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetImplantPackItemSizeLookupListRequest, LookupListResponse>(
                new GetImplantPackItemSizeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false; the method name is spelled as the interface
        /// declares it.
        /// </summary>
        public void GetStockCategorys(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockCategorys(callback, false);
        }

        /// <summary>
        /// The stock item category request, passed through unchanged.
        /// </summary>
        public void GetStockCategorys(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockItemCategoryLookupListRequest, LookupListResponse>(
                new GetStockItemCategoryLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetStockProductCodes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockProductCodes(callback, false);
        }

        /// <summary>
        /// Stock product codes with the caller's flag.
        /// </summary>
        public void GetStockProductCodes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockItemProductCodeLookupListRequest, LookupListResponse>(
                new GetStockItemProductCodeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetStockItemSizes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockItemSizes(callback, false);
        }

        /// <summary>
        /// Stock item sizes, separate from the pack and implant size lists.
        /// </summary>
        public void GetStockItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockItemSizeLookupListRequest, LookupListResponse>(
                new GetStockItemSizeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetStockExpenseCodes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockExpenseCodes(callback, false);
        }

        /// <summary>
        /// Stock expense codes with the caller's flag.
        /// </summary>
        public void GetStockExpenseCodes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockItemExpenseCodeLookupListRequest, LookupListResponse>(
                new GetStockItemExpenseCodeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetStockShelfLocations(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockShelfLocations(callback, false);
        }

        /// <summary>
        /// Stock shelf locations with the caller's flag.
        /// </summary>
        public void GetStockShelfLocations(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockItemShelfLocationLookupListRequest, LookupListResponse>(
                new GetStockItemShelfLocationLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetStockCaseNames(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockCaseNames(callback, false);
        }

        /// <summary>
        /// Stock case names with the caller's flag.
        /// </summary>
        public void GetStockCaseNames(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockItemCaseNameLookupListRequest, LookupListResponse>(
                new GetStockItemCaseNameLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetWasherExtraProcessAction(Action<IList<LookupHeaderDTO>> callback)
        {
            GetWasherExtraProcessAction(callback, false);
        }

        /// <summary>
        /// The washer and autoclave extra process actions use request types without the LookupList
        /// suffix, yet they still pair with LookupListResponse, so the callback shape is the same
        /// as the other lookups.
        /// </summary>
        public void GetWasherExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetWasherExtraProcessActionListRequest, LookupListResponse>(
               new GetWasherExtraProcessActionListRequest() { IncludeInactiveRecords = includeInactive }, response =>
               {
                   callback(response.Entities);
               });
        }

        public void GetAutoclaveExtraProcessAction(Action<IList<LookupHeaderDTO>> callback)
        {
            GetAutoclaveExtraProcessAction(callback, false);
        }

        /// <summary>
        /// Autoclave extra process actions with the caller's flag.
        /// </summary>
        public void GetAutoclaveExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetAutoclaveExtraProcessActionListRequest, LookupListResponse>(
               new GetAutoclaveExtraProcessActionListRequest() { IncludeInactiveRecords = includeInactive }, response =>
               {
                   callback(response.Entities);
               });
        }

        public void GetStockModuleItemType(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockModuleItemType(callback, false);
        }

        /// <summary>
        /// Stock module item types with the caller's flag.
        /// </summary>
        public void GetStockModuleItemType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockModuleItemTypeLookupListRequest, LookupListResponse>(
                new GetStockModuleItemTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetNCReportIssueTo(Action<IList<LookupHeaderDTO>> callback)
        {
            GetNCReportIssueTo(callback, false);
        }

        /// <summary>
        /// The non-conformance issue-to lookup with the caller's flag.
        /// </summary>
        public void GetNCReportIssueTo(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetNCReportIssueToLookupListRequest, LookupListResponse>(
                new GetNCReportIssueToLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Non-conformance modules come back as ForeignKeyItem through ModuleListResponse. The
        /// request has no properties set and no inactive variant is offered.
        /// </summary>
        public void GetNonConformModules(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetNonConformModuleRequest, ModuleListResponse>(new GetNonConformModuleRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Washer types have no includeInactive overload, unlike the washer extra process actions
        /// above.
        /// </summary>
        public void GetWasherTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetWasherTypeLookupListRequest, LookupListResponse>(new GetWasherTypeLookupListRequest(), response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetNCRootCause(Action<IList<LookupHeaderDTO>> callback)
        {
            GetNCRootCause(callback, false);
        }

        /// <summary>
        /// Root causes are passed through as received.
        /// </summary>
        public void GetNCRootCause(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetNCRootCauseLookupListRequest, LookupListResponse>(
                new GetNCRootCauseLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Only the two-argument form exists, so every caller must choose whether inactive action
        /// statuses are included. There is no active-only shortcut like the one GetNCRootCause has.
        /// </summary>
        public void GetNCActionStatus(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetNCActionStatusLookupListRequest, LookupListResponse>(
                new GetNCActionStatusLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Also two-argument only; the caller's flag goes to IncludeInactiveRecords exactly as in
        /// the paired methods.
        /// </summary>
        public void GetContaminationType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
             _dataService.DispatchRequest<GetContaminationTypeLookupListRequest, LookupListResponse>(
                new GetContaminationTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetStockModuleRejectionReason(Action<IList<LookupHeaderDTO>> callback)
        {
            GetStockModuleRejectionReason(callback, false);
        }

        /// <summary>
        /// Stock module rejection reasons with the caller's flag.
        /// </summary>
        public void GetStockModuleRejectionReason(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetStockModuleRejectionReasonLookupListRequest, LookupListResponse>(
                new GetStockModuleRejectionReasonLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Forwards with includeInactive false, so only active hospitals are requested by default.
        /// </summary>
        public void GetHospitals(Action<IList<ForeignKeyItem>> callback)
        {
            GetHospitals(callback, false);
        }

        /// <summary>
        /// The hospital list yields ForeignKeyItem through HospitalListResponse, yet it still
        /// accepts the inactive flag. The object initializer without parentheses builds the request
        /// the same way as the other methods.
        /// </summary>
        public void GetHospitals(Action<IList<ForeignKeyItem>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetAllHospitalRequest, HospitalListResponse>(new GetAllHospitalRequest { IncludeInactiveRecords = includeInactive }, response =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// Forwards with includeInactive false.
        /// </summary>
        public void GetVehicleCheckTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            GetVehicleCheckTypes(callback, false);
        }

        /// <summary>
        /// Vehicle check types follow the standard lookup pattern: the flag goes on the request and
        /// Entities goes straight to the callback.
        /// </summary>
        public void GetVehicleCheckTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest<GetVehicleCheckTypeLookupListRequest, LookupListResponse>(
                new GetVehicleCheckTypeLookupListRequest() { IncludeInactiveRecords = includeInactive }, response =>
                {
                    callback(response.Entities);
                });
        }
    }
}
