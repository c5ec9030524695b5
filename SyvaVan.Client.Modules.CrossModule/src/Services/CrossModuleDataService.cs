/*
 * Gives the client's modules one shared place to fetch reference data from the server: lookup
 * lists, non-conformance reasons, operators, theatres and the transfer workstation. Every method
 * builds one request object and hands it to the injected dispatcher with a typed response handler.
 * It returns no value, so the result reaches the caller only when the dispatcher invokes that
 * handler, which forwards one member of the response (usually Entities) to the caller's callback.
 * The only state is the two injected services, set once in the constructor and never reassigned.
 * Two requests take the active module from the authorization service and one takes the local
 * machine name, each read at call time; most lookups forward the caller's includeInactive flag
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.TransferObjects.Transfer;
using System.Windows;
using SyvaVan.Common.TransferObjects.Admin;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.CrossModule.Services
{
    /// <summary>
    /// Exported to MEF under the interface type, so importers get it by asking for
    /// ICrossModuleDataService rather than the concrete class. It keeps no per-call state, so
    /// concurrent calls from different modules do not interfere through this object.
    /// </summary>
    [Export(typeof(ICrossModuleDataService))]
    public sealed class CrossModuleDataService : ICrossModuleDataService
    {
        /// <summary>
        /// Carries every request built here. Each call passes a lambda whose parameter is typed
        /// explicitly (LookupListResponse, OperatorListResponse and so on), and that lambda is the
        /// only path by which a result reaches the caller.
        /// </summary>
        private readonly IDispatcherService _dataService;
        /// <summary>
        /// Used only for its ActiveModule, which scopes the module-specific non-conformance reasons
        /// and the return locations to the module currently in use.
        /// </summary>
        private readonly IAuthorizationService _authorizationService;

        #region Imports

        /// <summary>
        /// MEF supplies both imports here. They are stored as given without null checks, so a
        /// missing service would only show up when a method first dispatches or reads the active
        /// module.
        /// </summary>
        [ImportingConstructor]
        public CrossModuleDataService(IDispatcherService dataService, IAuthorizationService authorizationService)
        {
            _dataService = dataService;
            _authorizationService = authorizationService;
        }

        #endregion

        #region Modules

        /// <summary>
        /// Requests the active modules and passes response.Entities to callback as received.
        /// Nothing is returned, so any work that needs the modules belongs inside callback rather
        /// than after this call.
        /// </summary>
        public void GetAvailableModules(Action<IList<ModuleDTO>> callback)
        {
            _dataService.DispatchRequest(new GetAllActiveModuleRequest(), (ActiveModuleListResponse response) => callback(response.Entities));
        }

        #endregion

        #region NonConformanceReason

        /// <summary>
        /// Fetches non-conformance reasons with no module on the request, in contrast to
        /// GetNonConformanceModuleReasons below. Both use NonConformanceReasonListResponse, so
        /// callers receive the same ForeignKeyItem shape from either.
        /// </summary>
        public void GetAllNonConformanceReasons(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest(new GetAllNonConformanceReasonRequest(),
                (NonConformanceReasonListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// ActiveModule.Value is read when this method runs, not when the response arrives, so
        /// switching modules after the call does not change which module the request names.
        /// </summary>
        public void GetNonConformanceModuleReasons(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest(new GetNonConformanceModuleReasonRequest
            {
                Module = _authorizationService.ActiveModule.Value
            }, (NonConformanceReasonListResponse response) => callback(response.Entities));
        }

        #endregion

        #region NonConformanceReturnLocation

        /// <summary>
        /// Uses the same module scoping as the reasons request, but the result is taken from
        /// ReturnStatuses rather than Entities. A rename on this response type must be mirrored in
        /// the handler.
        /// </summary>
        public void GetAllNonConformanceReturnLocations(Action<IList<NonConformanceReturnLocationDTO>> callback)
        {
            _dataService.DispatchRequest(new GetNonConformanceReturnLocationListRequest
            {
                Module = _authorizationService.ActiveModule.Value
            }, (NonConformanceReturnLocationListResponse response) => callback(response.ReturnStatuses));
        }

        #endregion

        #region Theatre

        /// <summary>
        /// Environment.MachineName is the local computer's NetBIOS name. The request is therefore
        /// keyed to the computer, not to the signed-in user or the active module, and every client
        /// on that machine sends the same name.
        /// </summary>
        public void GetTheatreListForWorkstation(Action<IList<TheatreHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetTheatreForWorkstationListRequest
            {
                WorkstationName = Environment.MachineName
            }, (TheatreForWorkstationListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Transfer Workstation

        /// <summary>
        /// Sends an empty request, so nothing in it identifies the workstation, unlike
        /// GetTheatreListForWorkstation. The single Entity, not a list, is passed to callback.
        /// </summary>
        public void GetTransferWorkstation(Action<TransferWorkstationDTO> callback)
        {
            _dataService.DispatchRequest(new GetTransferWorkstationRequest(), (TransferWorkstationResponse response) => callback(response.Entity));
        }

        #endregion

        #region Root Cause

        /// <summary>
        /// Leaves IncludeInactiveRecords at the request type's default. GetNCRootCause further down
        /// sends the same request type with the caller's flag, so use that method when the flag
        /// must be set explicitly.
        /// </summary>
        public void GetAllRootCauses(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetNCRootCauseLookupListRequest(), (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Action Statuses

        /// <summary>
        /// Same request type as GetNCActionStatus below, but with IncludeInactiveRecords left at
        /// its default instead of taken from a caller flag.
        /// </summary>
        public void GetAllNCActionStatuses(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetNCActionStatusLookupListRequest(), (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Patient Impacts

        /// <summary>
        /// Patient impacts have no flag-taking variant in this service, so the request type's
        /// default for IncludeInactiveRecords is the only behaviour available here.
        /// </summary>
        public void GetAllPatientImpacts(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetNCPatientImpactLookupListRequest(), (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Operators

        /// <summary>
        /// Returns operators as ForeignKeyItem through OperatorListResponse rather than as
        /// LookupHeaderDTO, and the request carries no filter.
        /// </summary>
        public void GetAllOperators(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest(new GetAllOperatorRequest(), (OperatorListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Report Issue To

        /// <summary>
        /// Leaves IncludeInactiveRecords at its default. GetNCReportIssueTo sends the same request
        /// type with a caller-chosen flag.
        /// </summary>
        public void GetAllReportIssueTos(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetNCReportIssueToLookupListRequest(), (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Pack Non Conformance

        /// <summary>
        /// Id is sent unchanged as EntityId, and Guid.Empty is not rejected here but sent like any
        /// other id. The callback receives whatever Entity the response holds.
        /// </summary>
        public void GetPackNonConformanceById(Guid Id, Action<NonConformancePackFullDTO> callback)
        {
            _dataService.DispatchRequest(new GetNonConformancePackRequest { EntityId = Id },
                (NonConformancePackResponse response) => callback(response.Entity));
        }

        #endregion

        #region Instrument

        /// <summary>
        /// Pack item type bases are requested without an includeInactive flag, unlike the
        /// instrument sizes and types that follow.
        /// </summary>
        public void GetPackItemTypeBases(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetInstrumentPackItemTypeBaseLookupListRequest(),
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// The parameter order for the whole instrument group is callback first, then
        /// includeInactive. The flag goes straight into IncludeInactiveRecords, and this service
        /// applies no filtering of its own.
        /// </summary>
        public void GetPackSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetInstrumentPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Follows the GetPackSizes pattern: the flag is forwarded and the response list is handed
        /// on in the order received.
        /// </summary>
        public void GetPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetInstrumentPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// The only lookup here that reorders its result. OrderBy sorts by Description with the
        /// default string comparer and ToList builds a new list, so descriptions Ortho, Cardiac,
        /// ENT arrive as Cardiac, ENT, Ortho. OrderBy is stable, so equal descriptions keep the
        /// response's order. Entities must be non-null, since OrderBy on null throws
        /// ArgumentNullException inside the handler.
        /// </summary>
        public void GetPackSpecialites(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackSpecialityLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities.OrderBy(x=>x.Description).ToList()));
        }

        /// <summary>
        /// Group ids are passed through unsorted, in whatever order the response holds them.
        /// </summary>
        public void GetPackGroupIDs(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackGroupLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// The callback receives the response's own list reference rather than a copy made here.
        /// </summary>
        public void GetPackSterileMethods(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackSterileMethodLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// IncludeInactiveRecords is fixed to false, so callers cannot set the flag for sterile
        /// icons through this service.
        /// </summary>
        public void GetPackSterileIcons(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest(new GetPackSterileIconLookupListRequest { IncludeInactiveRecords = false },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Manufacturers and models below are separate lookups. Neither request depends on the
        /// other's result, so they can be issued in either order.
        /// </summary>
        public void GetPackManufacturers(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackManufacturerLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        public void GetPackModels(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackModelLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Sends a ...ListRequest rather than a ...LookupListRequest, yet the handler still expects
        /// LookupListResponse. The washer, storage cabinet and autoclave extra process actions
        /// further down do the same.
        /// </summary>
        public void GetPackExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackExtraProcessActionListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Lock reasons follow the same pattern: the flag is forwarded and Entities is passed on
        /// untouched.
        /// </summary>
        public void GetPackLockReasons(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetPackLockReasonLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region LimitedUse

        /// <summary>
        /// The limited-use type and size lookups mirror the instrument pair above but send their
        /// own request types, so the two pairs are not interchangeable.
        /// </summary>
        public void GetLimitedUsePackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetLimitedUsePackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        public void GetLimitedUsePackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetLimitedUsePackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Implant

        /// <summary>
        /// Implant types and sizes also use dedicated request types, with the same
        /// callback-then-flag parameter order.
        /// </summary>
        public void GetImplantPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetImplantPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        public void GetImplantPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetImplantPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region Transfer Point

        /// <summary>
        /// The transfer point lookups (budget holders, cost centres, level ones and level twos)
        /// each send an independent request. None reads another's result, so callers may issue them
        /// in any order.
        /// </summary>
        public void GetBudgetHolders(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetTransferPointBudgetHolderLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        public void GetCostCentres(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetTransferPointCostCentreLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }


        /// <summary>
        /// Sends the Level1 request; GetLevelTwos below sends the Level2 one.
        /// </summary>
        public void GetLevelOnes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetTransferPointLevel1LookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        public void GetLevelTwos(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetTransferPointLevel2LookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region Stock Item Category
        /// <summary>
        /// The stock item lookups that follow share one shape: a request carrying the caller's
        /// flag, a LookupListResponse back, and Entities forwarded as received.
        /// </summary>
        public void GetStockCategories(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockItemCategoryLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region Stock Item ProductCode
        public void GetStockProductCodes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockItemProductCodeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region StockItem Size
        public void GetStockItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockItemSizeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region StockItem ExpenceCodes
        /// <summary>
        /// Expense codes arrive as LookupHeaderDTO like every other stock lookup, so callers handle
        /// them the same way.
        /// </summary>
        public void GetStockExpenseCodes(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockItemExpenseCodeLookupListRequest { IncludeInactiveRecords = includeInactive },
               (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region Stock Item ShelfLocation
        /// <summary>
        /// Shelf locations are forwarded unsorted, unlike pack specialities.
        /// </summary>
        public void GetStockShelfLocations(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockItemShelfLocationLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region Stock Item CaseName
        /// <summary>
        /// Case names use their own request type, separate from the other stock item lookups.
        /// </summary>
        public void GetStockCaseNames(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockItemCaseNameLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region Washer ExtraProcessAction
        /// <summary>
        /// Washer, storage cabinet and autoclave extra process actions each have their own request
        /// type, so callers choose the list by method rather than by a parameter.
        /// </summary>
        public void GetWasherExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetWasherExtraProcessActionListRequest { IncludeInactiveRecords = includeInactive }, (LookupListResponse response) => callback(response.Entities));

        }
        #endregion

        #region Storage Cabinet ExtraProcessAction
        public void GetStorageCabinetExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStorageCabinetExtraProcessActionListRequest { IncludeInactiveRecords = includeInactive }, (LookupListResponse response) => callback(response.Entities));

        }
        #endregion

        #region Autoclave ExtraProcessAction
        public void GetAutoclaveExtraProcessAction(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetAutoclaveExtraProcessActionListRequest { IncludeInactiveRecords = includeInactive }, (LookupListResponse response) => callback(response.Entities));

        }
        #endregion

        #region Stock Module ItemType

        /// <summary>
        /// Stock module item types and rejection reasons use requests separate from the stock item
        /// lookups above, with the flag set in an object initializer as elsewhere.
        /// </summary>
        public void GetStockModuleItemType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockModuleItemTypeLookupListRequest
            {
                IncludeInactiveRecords = includeInactive
            }, (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Rejection reasons come back as LookupListResponse and are forwarded without reordering.
        /// </summary>
        public void GetStockModuleRejectionReason(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            _dataService.DispatchRequest(new GetStockModuleRejectionReasonLookupListRequest
            {
                IncludeInactiveRecords = includeInactive
            }, (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region NonConformance
        /// <summary>
        /// Report Issue To List
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="includeInactive"></param>
        public void GetNCReportIssueTo(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Same request type as GetAllReportIssueTos, but IncludeInactiveRecords comes from the
            // caller instead of the request's default.
            _dataService.DispatchRequest(new GetNCReportIssueToLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Root Cause List
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="includeInactive"></param>
        public void GetNCRootCause(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Counterpart of GetAllRootCauses that lets the caller set IncludeInactiveRecords.
            _dataService.DispatchRequest(new GetNCRootCauseLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        /// <summary>
        /// Action Status List
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="includeInactive"></param>
        public void GetNCActionStatus(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Counterpart of GetAllNCActionStatuses with the flag taken from includeInactive.
            _dataService.DispatchRequest(new GetNCActionStatusLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }

        #endregion

        #region ContaminationType
        public void GetContaminationType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Contamination types are forwarded exactly as the response lists them.
            _dataService.DispatchRequest(new GetContaminationTypeLookupListRequest { IncludeInactiveRecords = includeInactive },
              (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region LoanKitReason
        public void GetLoanKitReason(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Loan kit reasons follow the standard lookup pattern with the caller's flag.
            _dataService.DispatchRequest(new GetLoanKitReasonLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));

        }
        #endregion

        #region GetEmailDomainWhitelist
        public void GetEmailDomainWhitelist(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Whitelist entries arrive as LookupHeaderDTO, so a caller comparing email domains
            // reads them from those items.
            _dataService.DispatchRequest(new GetEmailDomainWhitelistLookupListRequest { IncludeInactiveRecords = includeInactive },
              (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region Operator Contact
        public void GetOperatorContactEmails(Action<IList<ContactEmailDTO>> callback)
        {
            // Uses a different response shape, ContactEmailDTO through
            // OperatorContactEmailListResponse. IncludeInactiveRecords is fixed to false
            // regardless of the caller, and no parameter changes it.
            _dataService.DispatchRequest(new GetAllOperatorContactEmailRequest{ IncludeInactiveRecords = false },
              (OperatorContactEmailListResponse response) => callback(response.Entities));
        }

        #endregion

        #region BookingProcedureChapter
        public void GetBookingProcedureChapter(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // The booking procedure chapter and speciality lookups are independent requests, each
            // forwarding the flag unchanged.
            _dataService.DispatchRequest(new GetBookingProcedureChapterListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
                
        }
        #endregion

        #region BookingProcedureSpeciality
        public void GetBookingProcedureSpeciality(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Specialities here come from the booking request, not from the pack speciality
            // lookup, and are not sorted.
            _dataService.DispatchRequest(new GetBookingProcedureSpecialityListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));

        }
        #endregion

        #region ConsultantPreferenceVariant
        public void GetConsultantPreferenceVariant(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Consultant preference variants use the standard flag-forwarding lookup.
            _dataService.DispatchRequest(new GetConsultantPreferenceVariantListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));

        }
        #endregion

        #region BookingSupplier
        public void GetBookingSupplier(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Booking suppliers are passed through in response order.
            _dataService.DispatchRequest(new GetBookingSupplierListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities));
        }
        #endregion

        #region GetLogisticsJobSkipReason
        public void GetLogisticsJobSkipReason(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // The request type's name omits Reason, but the handler still reads a
            // LookupListResponse as the other lookups do.
            _dataService.DispatchRequest(new GetLogisticsJobSkipLookupListRequest { IncludeInactiveRecords = includeInactive },
            (LookupListResponse response) => callback(response.Entities));
        }
        #endregion
        #region GetVehicleCheckType
        public void GetVehicleCheckType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Vehicle check types forward the flag and the response list unchanged.
            _dataService.DispatchRequest(new GetVehicleCheckTypeLookupListRequest { IncludeInactiveRecords=includeInactive },
                (LookupListResponse response) => callback(response.Entities)
            );
        }
        #endregion

        #region GetWasherProgramType
        public void GetWasherProgramType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Washer program types are a separate lookup from the washer extra process actions
            // above.
            _dataService.DispatchRequest(new GetWasherProgramTypeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities)
            );
        }
        #endregion

        #region GetAutoclaveProgramType
        public void GetAutoclaveProgramType(Action<IList<LookupHeaderDTO>> callback, bool includeInactive)
        {
            // Like every method here, callback is not checked for null. A null callback fails only
            // when the response is handled, not when this method is called.
            _dataService.DispatchRequest(new GetAutoclaveProgramTypeLookupListRequest { IncludeInactiveRecords = includeInactive },
                (LookupListResponse response) => callback(response.Entities)
            );
        }
        #endregion
    }
}
