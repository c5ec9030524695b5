/*
 * Checks whether the item screens' lookups, transfer points and suppliers are active with one
 * synchronous server request per check. Each check sends the entity's id and reads IsActive from
 * the response. An id the server cannot resolve (null response or entity) counts as inactive.
 * Nothing is cached, so repeated validation repeats the round trip.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.InventoryManagement.CustomValidation
{
    /// <summary>
    /// Answers whether a lookup, transfer point or supplier an item names is still active, by
    /// asking the server for it (the item screens' validators call it while the user edits). One
    /// the server does not know counts as not active.
    /// </summary>
    [Export(typeof(ILookupValidator))]
    public sealed class LookupValidator : ILookupValidator
    {
        /// <summary>
        /// This service returns the server's response directly from the call, which lets a
        /// validator answer with a bool at once.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public LookupValidator(ISyncDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Every lookup kind shares this one GetLookupRequest keyed only by id, so the
        /// kind-specific methods below differ in name only.
        /// </summary>
        private bool IsLookupActive(Guid id)
        {
            var response = _dispatcherService.DispatchRequest<GetLookupRequest, LookupResponse>(new GetLookupRequest { EntityId = id });
            // A missing response or entity yields false rather than an exception.
            return response != null && response.Entity != null && response.Entity.IsActive;
        }

        /// <summary>
        /// Each of these forwards to the shared lookup check. The kind is not sent, so an id of
        /// another lookup kind is judged by that lookup's own IsActive.
        /// </summary>
        public bool IsPackItemTypeActive(Guid id) { return IsLookupActive(id); }
        public bool IsInstrumentPackItemTypeActive(Guid id) { return IsLookupActive(id); }
        public bool IsLimitedUsePackItemTypeActive(Guid id) { return IsLookupActive(id); }
        public bool IsImplantPackItemTypeActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackSpecialityActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackGroupActive(Guid id) { return IsLookupActive(id); }
        public bool IsInstrumentPackItemSizeActive(Guid id) { return IsLookupActive(id); }
        public bool IsLimitedUsePackItemSizeActive(Guid id) { return IsLookupActive(id); }
        public bool IsImplantPackItemSizeActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackManufacturerActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackModelActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackCategoryActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackSterileMethodActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackWashMethodActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackRatingActive(Guid id) { return IsLookupActive(id); }
        public bool IsPackSkillLevelActive(Guid id) { return IsLookupActive(id); }

        public bool IsTransferPointActive(Guid id)
        {
            // Transfer points have their own request and response types, but the same active rule
            // applies.
            var response = _dispatcherService.DispatchRequest<GetTransferPointRequest, TransferPointResponse>(new GetTransferPointRequest { EntityId = id });
            return response != null && response.Entity != null && response.Entity.IsActive;
        }

        public bool IsSupplierActive(Guid id)
        {
            var response = _dispatcherService.DispatchRequest<GetSupplierRequest, SupplierResponse>(new GetSupplierRequest { EntityId = id });
            // The null checks mirror the lookup case: an unknown supplier is not active.
            return response != null && response.Entity != null && response.Entity.IsActive;
        }
    }
}
