/*
 * Declares the request messages for despatch store locations, pack placement at those locations
 * and despatch trolley handling. Plain operations derive from the entity request bases (search,
 * save, get, list, remove, recover) and add nothing of their own. Requests needing extra inputs
 * derive from CustomRequest and carry them as properties. The search and barcode-search requests
 * share DespatchStoreLocationFilterDTO, so only their class type tells them apart.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SearchDespatchStoreLocationRequest : SearchEntityRequest<DespatchStoreLocationFilterDTO>
    {
    }

    public sealed class SearchDespatchStoreLocationBarcodeRequest : SearchEntityRequest<DespatchStoreLocationFilterDTO>
    {
    }

    public sealed class SaveDespatchStoreLocationRequest : SaveEntityRequest<DespatchStoreLocationDTO>
    {
    }

    public sealed class GetDespatchStoreLocationRequest : GetEntityRequest
    {
    }

    public sealed class GetAllDespatchStoreLocationListRequest : GetEntityListRequest
    {
    }

    public sealed class GetExistingDespatchStoreLocationRequest : CustomRequest
    {
        public DespatchStoreLocationDTO StoreLocation { get; set; }
    }

    public sealed class RemoveDespatchStoreLocationRequest : RemoveEntityRequest
    {

    }

    public sealed class RecoverDespatchStoreLocationRequest : RecoverEntityRequest
    {
    }

    public sealed class GetDespatchStoreLocationsBySiteLocationRequest : GetEntityListRequest
    {
        /// <summary>
        /// Left unset, this is Guid.Empty, not null, so an unset value still reaches the receiver
        /// as a valid Guid.
        /// </summary>
        public Guid SiteLocationId { get; set; }
    }

    public sealed class GetPacksAtDespatchStoreLocationRequest : CustomRequest
    {
        public Guid StoreLocationId { get; set; }
    }

    public sealed class SetPackDespatchStoreLocationRequest : CustomRequest
    {
        public Guid DespatchStoreLocationId { get; set; }
        /// <summary>
        /// Null unless assigned; every id in the list is paired with the single
        /// DespatchStoreLocationId above.
        /// </summary>
        public System.Collections.Generic.IList<Guid> Packs { get; set; }
    }

    public sealed class GetPackForDespatchTransportRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
        public DespatchTypeEnum DespatchType { get; set; }
        /// <summary>
        /// Nullable, unlike the Guid fields elsewhere in this file, so "no value" arrives as null
        /// rather than Guid.Empty.
        /// </summary>
        public Guid? TPId { get; set; }
    }

    public sealed class GetDespatchTrolleyLoadRequest : GetEntityRequest
    {
    }

    /// <summary>
    /// The DTO is written with its namespace because only the Admin and Despatch transfer
    /// namespaces are imported here.
    /// </summary>
    public sealed class SaveDespatchTrolleyPackProcessRequest : SaveEntityRequest<TransferObjects.Inventory.ProcessPackDespatchTrolleyDTO>
    {
    }
}
