/*
 * Fetches lookup lists from the server. Each method builds one request, copies the caller's
 * includeInactiveRecords flag onto it, sends it through ISyncDispatcherService and returns the
 * response's Entities unchanged, so an empty or null list reaches the caller as the server sent
 * it. The methods share no state besides the dispatcher and may be called in any order; each call
 * waits for its own response. Most lists are LookupHeaderDTO in a LookupListResponse, while
 * transfer points, repair service locations and suppliers come back as ForeignKeyItem in response
 * types of their own.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// The blocking form of the lookups: each method dispatches the same Common request as
    /// ILookupsDataService through the sync dispatcher and returns the response's list.
    /// </summary>
    [Export(typeof(ISyncLookupsDataService))]
    public sealed class SyncLookupsDataService : ISyncLookupsDataService
    {
        /// <summary>
        /// The only dependency; every method blocks on it until the server replies.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public SyncLookupsDataService(ISyncDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Covers every pack item type; the instrument, limited-use and implant methods below each
        /// use their own request to get just that kind.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackItemTypes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackItemTypeLookupListRequest, LookupListResponse>(
                new GetPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Same shape as GetAllPackItemTypes, narrowed to instrument item types by the request type
        /// alone.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllInstrumentPackItemTypes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetInstrumentPackItemTypeLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Limited-use item types, selected by the request type.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllLimitedUsePackItemTypes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetLimitedUsePackItemTypeLookupListRequest, LookupListResponse>(
                new GetLimitedUsePackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Implant item types, selected by the request type.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllImplantPackItemTypes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetImplantPackItemTypeLookupListRequest, LookupListResponse>(
                new GetImplantPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Specialities, read through the shared LookupListResponse.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackSpecialities(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackSpecialityLookupListRequest, LookupListResponse>(
                new GetPackSpecialityLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Pack groups; passing false asks the server to leave out inactive groups.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackGroups(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackGroupLookupListRequest, LookupListResponse>(
                new GetPackGroupLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Transfer points are returned as ForeignKeyItem through TransferPointListResponse rather
        /// than as lookup headers.
        /// </summary>
        public IList<ForeignKeyItem> GetAllTransferPoints(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetAllTransferPointRequest, TransferPointListResponse>(
                new GetAllTransferPointRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Sizes are split by item kind like the item types, each with its own request; this one is
        /// for instruments.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllInstrumentPackItemSizes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetInstrumentPackItemSizeLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Sizes for limited-use items.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllLimitedUsePackItemSizes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetLimitedUsePackItemSizeLookupListRequest, LookupListResponse>(
                new GetLimitedUsePackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Sizes for implant items.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllImplantPackItemSizes(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetImplantPackItemSizeLookupListRequest, LookupListResponse>(
                new GetImplantPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Manufacturers and models are fetched separately; the request carries no manufacturer to
        /// filter models by.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackManufacturers(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackManufacturerLookupListRequest, LookupListResponse>(
                new GetPackManufacturerLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// All models regardless of manufacturer, subject only to the inactive flag.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackModels(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackModelLookupListRequest, LookupListResponse>(
                new GetPackModelLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Categories, read through the shared LookupListResponse.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackCategories(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackCategoryLookupListRequest, LookupListResponse>(
                new GetPackCategoryLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Sterilisation methods; wash methods come from a separate request below.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackSterileMethods(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackSterileMethodLookupListRequest, LookupListResponse>(
                new GetPackSterileMethodLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Wash methods, read through the shared LookupListResponse.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackWashMethods(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackWashMethodLookupListRequest, LookupListResponse>(
                new GetPackWashMethodLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Ratings, read through the shared LookupListResponse.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackRatings(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackRatingLookupListRequest, LookupListResponse>(
                new GetPackRatingLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Dispatches GetPackSkillLookupListRequest; the list comes back in the shared
        /// LookupListResponse.
        /// </summary>
        public IList<LookupHeaderDTO> GetAllPackSkillLevels(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetPackSkillLookupListRequest, LookupListResponse>(
                new GetPackSkillLookupListRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Returned as ForeignKeyItem through RepairServiceLocationListResponse.
        /// </summary>
        public IList<ForeignKeyItem> GetAllRepairServiceLocations(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetAllRepairServiceLocationRequest, RepairServiceLocationListResponse>(
                new GetAllRepairServiceLocationRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Returned as ForeignKeyItem through SupplierListResponse.
        /// </summary>
        public IList<ForeignKeyItem> GetAllSuppliers(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetAllSupplierRequest, SupplierListResponse>(
                new GetAllSupplierRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }

        /// <summary>
        /// Shares TransferPointListResponse with GetAllTransferPoints but sends a different
        /// request, so the list the server returns for it can differ from the full one.
        /// </summary>
        public IList<ForeignKeyItem> GetAllTransferPointsAssocatedToWorkstationDisplayLevel(bool includeInactiveRecords)
        {
            return _dispatcherService.DispatchRequest<GetAllTransferPointsAssociatedToWorkstationDisplayLevelRequest, TransferPointListResponse>(
                new GetAllTransferPointsAssociatedToWorkstationDisplayLevelRequest { IncludeInactiveRecords = includeInactiveRecords }).Entities;
        }
    }
}
