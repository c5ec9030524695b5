/*
 * Gives the client screens one method per lookup list, and every method follows the same pattern.
 * It builds a request, sets its filter properties, and hands the request to the injected
 * dispatcher with a lambda. That lambda passes one property of the response straight to the
 * caller's callback. Results reach the caller only through that callback, since every method
 * returns void. Several methods share a request or response type and differ only in a fixed
 * filter, such as a machine note type or IncludeInactiveRecords forced to false. No response is
 * inspected, filtered or null-checked before the callback sees it.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Autoclave;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Requests.Despatch;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Requests.Stock;
    using SyvaVan.Common.Requests.Theatre;
    using SyvaVan.Common.Requests.Transfer;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Responses.Autoclave;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.Responses.Despatch;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.Responses.Stock;
    using SyvaVan.Common.Responses.Theatre;
    using SyvaVan.Common.Responses.Transfer;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// Each lookup dispatches the Common request for its list (lists of records carry
    /// IncludeInactiveRecords) and hands the response's list to the callback. The lookup requests
    /// are cached by the dispatcher in the "LookupsClient" region.
    /// </summary>
    [Export(typeof(ILookupsDataService))]
    public sealed class LookupsDataService : ILookupsDataService
    {
        /// <summary>
        /// The only dependency and the only state; every method routes its request through it, and
        /// nothing is kept between calls.
        /// </summary>
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Stores the dispatcher as given, without a null check.
        /// </summary>
        [ImportingConstructor]
        public LookupsDataService(IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Fetches one lookup header by id; the lambda forwards response.Entity directly, so
        /// whatever single entity the response carries, null included, reaches the callback.
        /// </summary>
        public void GetLookup(Guid id, Action<LookupHeaderDTO> callback)
        {
            _dispatcherService.DispatchRequest<GetLookupRequest, LookupResponse>(
                new GetLookupRequest { EntityId = id },
                response => callback(response.Entity));
        }

        /// <summary>
        /// Same single-entity shape as GetLookup, but for a machine note, which is delivered as a
        /// ForeignKeyItem rather than a header DTO.
        /// </summary>
        public void GetMachineNote(Guid id, Action<ForeignKeyItem> callback)
        {
            _dispatcherService.DispatchRequest<GetMachineNoteFKIRequest, MachineNoteFKIResponse>(
                new GetMachineNoteFKIRequest { EntityId = id },
                response => callback(response.Entity));
        }

        /// <summary>
        /// The general pack item type list; includeInactiveRecords is set on the request unchanged
        /// and response.Entities goes straight to the callback.
        /// </summary>
        public void GetAllPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackItemTypeLookupListRequest, LookupListResponse>(
                new GetPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// First of four per-category item type lookups (instrument, limited use, implant,
        /// combined); each has its own request type, but all share LookupListResponse.
        /// </summary>
        public void GetAllInstrumentPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetInstrumentPackItemTypeLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Limited-use counterpart of the instrument lookup; only the request type differs, so the
        /// request type alone selects the category.
        /// </summary>
        public void GetAllLimitedUsePackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetLimitedUsePackItemTypeLookupListRequest, LookupListResponse>(
                new GetLimitedUsePackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Implant counterpart; nothing here filters the list by category, which rests entirely on
        /// the request type sent.
        /// </summary>
        public void GetAllImplantPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetImplantPackItemTypeLookupListRequest, LookupListResponse>(
                new GetImplantPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Combined counterpart; the callback gets the combined list as the response holds it, and
        /// the three category lists are not merged on the client.
        /// </summary>
        public void GetAllCombinedPackItemTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetCombinedPackItemTypeLookupListRequest, LookupListResponse>(
                new GetCombinedPackItemTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack specialities as lookup headers, with the caller choosing whether inactive records
        /// are included.
        /// </summary>
        public void GetAllPackSpecialities(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackSpecialityLookupListRequest, LookupListResponse>(
                new GetPackSpecialityLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack groups; same flag pass-through and same LookupListResponse as the other pack header
        /// lookups.
        /// </summary>
        public void GetAllPackGroups(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackGroupLookupListRequest, LookupListResponse>(
                new GetPackGroupLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Extra process actions for packs; its request type drops the word Lookup from its name,
        /// but the response shape matches the other header lists.
        /// </summary>
        public void GetAllPackExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackExtraProcessActionListRequest, LookupListResponse>(
                new GetPackExtraProcessActionListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack lock reasons; callers that want only usable reasons must pass false, because the
        /// flag is not defaulted here.
        /// </summary>
        public void GetAllPackLockReasons(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackLockReasonLookupListRequest, LookupListResponse>(
                new GetPackLockReasonLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// First of four item size lookups that mirror the item type lookups above, category by
        /// category, each with its own request type.
        /// </summary>
        public void GetAllInstrumentPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetInstrumentPackItemSizeLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Limited-use item sizes; only the request type differs from the instrument size lookup.
        /// </summary>
        public void GetAllLimitedUsePackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetLimitedUsePackItemSizeLookupListRequest, LookupListResponse>(
                new GetLimitedUsePackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Implant item sizes; same pattern, with the list passed to the callback unmodified.
        /// </summary>
        public void GetAllImplantPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetImplantPackItemSizeLookupListRequest, LookupListResponse>(
                new GetImplantPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Combined item sizes; the three category size lists are not joined here.
        /// </summary>
        public void GetAllCombinedPackItemSizes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetCombinedPackItemSizeLookupListRequest, LookupListResponse>(
                new GetCombinedPackItemSizeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack manufacturers as lookup headers; the flag decides whether inactive manufacturers
        /// are listed.
        /// </summary>
        public void GetAllPackManufacturers(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackManufacturerLookupListRequest, LookupListResponse>(
                new GetPackManufacturerLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack models; this lookup takes no manufacturer argument, so narrowing to one
        /// manufacturer is left to the caller.
        /// </summary>
        public void GetAllPackModels(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackModelLookupListRequest, LookupListResponse>(
                new GetPackModelLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack categories, filtered only by the inactive flag.
        /// </summary>
        public void GetAllPackCategories(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackCategoryLookupListRequest, LookupListResponse>(
                new GetPackCategoryLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Sterile methods for packs, returned as lookup headers.
        /// </summary>
        public void GetAllPackSterileMethods(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackSterileMethodLookupListRequest, LookupListResponse>(
                new GetPackSterileMethodLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Wash methods for packs, returned as lookup headers.
        /// </summary>
        public void GetAllPackWashMethods(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackWashMethodLookupListRequest, LookupListResponse>(
                new GetPackWashMethodLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack ratings; same single-flag lookup pattern.
        /// </summary>
        public void GetAllPackRatings(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackRatingLookupListRequest, LookupListResponse>(
                new GetPackRatingLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack skill levels; the request type is GetPackSkillLookupListRequest, whose name lacks
        /// the word Level.
        /// </summary>
        public void GetAllPackSkillLevels(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackSkillLookupListRequest, LookupListResponse>(
                new GetPackSkillLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack section groups as lookup headers.
        /// </summary>
        public void GetAllPackSectionGroups(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackSectionGroupLookupListRequest, LookupListResponse>(
                new GetPackSectionGroupLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Pack item headers; the request is not a LookupList request type, yet the method reads
        /// the same LookupListResponse.Entities property.
        /// </summary>
        public void GetAllPackItemHeaders(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetPackItemHeadersRequest, LookupListResponse>(
                new GetPackItemHeadersRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Takes no flag, and IncludeInactiveRecords is always false, so callers cannot ask for
        /// inactive type bases through this method.
        /// </summary>
        public void GetAllActiveInstrumentPackItemTypeBases(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetInstrumentPackItemTypeBaseLookupListRequest, LookupListResponse>(
                new GetInstrumentPackItemTypeBaseLookupListRequest { IncludeInactiveRecords = false },
                response => callback(response.Entities));
        }

        /// <summary>
        /// First of five note lookups in this class that share GetAllMachineNotesByTypeRequest and
        /// MachineNoteListResponse; MachineNoteType alone picks the kind, here WasherNote.
        /// </summary>
        public void GetAllWasherNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllMachineNotesByTypeRequest, MachineNoteListResponse>(
                new GetAllMachineNotesByTypeRequest { MachineNoteType = MachineNoteTypeEnum.WasherNote, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// The same shared request as washer notes, with MachineNoteType set to WasherFailureNote.
        /// </summary>
        public void GetAllWasherFailureNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllMachineNotesByTypeRequest, MachineNoteListResponse>(
                new GetAllMachineNotesByTypeRequest { MachineNoteType = MachineNoteTypeEnum.WasherFailureNote, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Washer extra process actions; the washer counterpart of the pack and autoclave extra
        /// process action lookups.
        /// </summary>
        public void GetAllWasherExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetWasherExtraProcessActionListRequest, LookupListResponse>(
                new GetWasherExtraProcessActionListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Washers as WasherHeaderDTO items rather than plain foreign-key items, so callers receive
        /// the full header objects.
        /// </summary>
        public void GetAllWasherList(Action<IList<Common.TransferObjects.Washer.WasherHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllWasherRequest, WasherListResponse>(
                new GetAllWasherRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Washer carts as WasherCartHeaderDTO items, with the inactive flag passed through.
        /// </summary>
        public void GetAllWasherCartList(Action<IList<Common.TransferObjects.Washer.WasherCartHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllWasherCartRequest, WasherCartListResponse>(
                new GetAllWasherCartRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Washer program types as lookup headers.
        /// </summary>
        public void GetAllWasherProgramTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetWasherProgramTypeLookupListRequest, LookupListResponse>(
                new GetWasherProgramTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Storage cabinet extra process actions; same pattern as the washer and autoclave
        /// versions.
        /// </summary>
        public void GetAllStorageCabinetExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetStorageCabinetExtraProcessActionListRequest, LookupListResponse>(
                new GetStorageCabinetExtraProcessActionListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Storage cabinet notes through the shared machine note request, with MachineNoteType set
        /// to StorageCabinetNote.
        /// </summary>
        public void GetAllStorageCabinetNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllMachineNotesByTypeRequest, MachineNoteListResponse>(
                new GetAllMachineNotesByTypeRequest { MachineNoteType = MachineNoteTypeEnum.StorageCabinetNote, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Autoclave failure notes through the shared machine note request; only the enum value
        /// differs from the washer failure lookup.
        /// </summary>
        public void GetAllAutoclaveFailureNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllMachineNotesByTypeRequest, MachineNoteListResponse>(
                new GetAllMachineNotesByTypeRequest { MachineNoteType = MachineNoteTypeEnum.AutoclaveFailureNote, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Autoclave notes through the shared machine note request, with MachineNoteType set to
        /// AutoclaveNote.
        /// </summary>
        public void GetAllAutoclaveNotes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllMachineNotesByTypeRequest, MachineNoteListResponse>(
                new GetAllMachineNotesByTypeRequest { MachineNoteType = MachineNoteTypeEnum.AutoclaveNote, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Autoclave extra process actions as lookup headers.
        /// </summary>
        public void GetAllAutoclaveExtraProcessActions(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAutoclaveExtraProcessActionListRequest, LookupListResponse>(
                new GetAutoclaveExtraProcessActionListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Autoclaves as AutoclaveHeaderDTO items, mirroring the washer list lookup.
        /// </summary>
        public void GetAllAutoclaveList(Action<IList<Common.TransferObjects.Autoclave.AutoclaveHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllAutoclaveRequest, AutoclaveListResponse>(
                new GetAllAutoclaveRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Autoclave trolleys as AutoclaveTrolleyHeaderDTO items, mirroring the washer cart lookup.
        /// </summary>
        public void GetAllAutoclaveTrolleyList(Action<IList<Common.TransferObjects.Autoclave.AutoclaveTrolleyHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllAutoclaveTrolleyRequest, AutoclaveTrolleyListResponse>(
                new GetAllAutoclaveTrolleyRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Autoclave program types as lookup headers.
        /// </summary>
        public void GetAllAutoclaveProgramTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAutoclaveProgramTypeLookupListRequest, LookupListResponse>(
                new GetAutoclaveProgramTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Despatch trolleys as foreign-key items, read from TrolleyFKListResponse.
        /// </summary>
        public void GetAllDespatchTrolleyList(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTrolleyFKListRequest, TrolleyFKListResponse>(
                new GetTrolleyFKListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Despatch store locations as foreign-key items; the inactive flag is the only filter.
        /// </summary>
        public void GetAllDepatchStoreLocationList(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllDespatchStoreLocationListRequest, DespatchStoreLocationFKListResponse>(
                new GetAllDespatchStoreLocationListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Transfer locations; its request type is its own, but the result is read through
        /// TransferPointListResponse like the transfer point lookups.
        /// </summary>
        public void GetAllTransferLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferLocationRequest, TransferPointListResponse>(
                new GetAllTransferLocationRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// First of several transfer point lookups that share TransferPointListResponse; the
        /// request type alone decides which points come back.
        /// </summary>
        public void GetAllTransferPoints(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointRequest, TransferPointListResponse>(
                new GetAllTransferPointRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// A separate request type from GetAllTransferPoints; nothing here widens or narrows the
        /// list beyond choosing that request.
        /// </summary>
        public void GetAllTransferPointsAll(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointsAllRequest, TransferPointListResponse>(
                new GetAllTransferPointsAllRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Transfer points scoped by the request type to the default site; no site id is passed
        /// from the client.
        /// </summary>
        public void GetAllTransferPointsByDefaultSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointByDefaultSiteRequest, TransferPointListResponse>(
                new GetAllTransferPointByDefaultSiteRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// The default-site list as ForeignKeyItemWithCode, through
        /// TransferPointWithCodeListResponse, so each item carries a code as well as its key.
        /// </summary>
        public void GetAllTransferPointsByDefaultSiteWithPrefixCode(Action<IList<ForeignKeyItemWithCode>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointByDefaultSiteWithPrefixCodeRequest, TransferPointWithCodeListResponse>(
                new GetAllTransferPointByDefaultSiteWithPrefixCodeRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Points tied to the current transfer point; which point is current is not passed here,
        /// and the request carries only the inactive flag.
        /// </summary>
        public void GetAllTransferPointsAssociatedToCurrentTransferPoint(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointsAssociatedToCurrentTransferPointRequest, TransferPointListResponse>(
                new GetAllTransferPointsAssociatedToCurrentTransferPointRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Points tied to the transfer module display level; as with the other scoped lookups, the
        /// only property set on the request is the flag.
        /// </summary>
        public void GetAllTransferPointsByTransferModuleTransferPointDisplayLevel(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointsAssociatedToTransferModuleTransferPointDisplayLevelRequest, TransferPointListResponse>(
                new GetAllTransferPointsAssociatedToTransferModuleTransferPointDisplayLevelRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Cost centres for transfer points as lookup headers.
        /// </summary>
        public void GetAllCostCentres(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTransferPointCostCentreLookupListRequest, LookupListResponse>(
                new GetTransferPointCostCentreLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Budget holders for transfer points as lookup headers.
        /// </summary>
        public void GetAllBudgetHolders(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTransferPointBudgetHolderLookupListRequest, LookupListResponse>(
                new GetTransferPointBudgetHolderLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Level1 lookup values for transfer points; same flag pass-through.
        /// </summary>
        public void GetAllLevel1s(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTransferPointLevel1LookupListRequest, LookupListResponse>(
                new GetTransferPointLevel1LookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Level2 lookup values for transfer points; this call does not depend on the Level1
        /// result.
        /// </summary>
        public void GetAllLevel2s(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTransferPointLevel2LookupListRequest, LookupListResponse>(
                new GetTransferPointLevel2LookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// SLA entries as items with codes, read through the transfer point with-code response
        /// type.
        /// </summary>
        public void GetAllTransferSLA(Action<IList<ForeignKeyItemWithCode>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferSLARequest, TransferPointWithCodeListResponse>(
                new GetAllTransferSLARequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Transfer locations scoped by the request type to the default site, returned as
        /// foreign-key items.
        /// </summary>
        public void GetAllTransferLocationsByDefaultSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferLocationsByDefaultSiteRequest, TransferPointListResponse>(
                new GetAllTransferLocationsByDefaultSiteRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Transfer points whose store location use is allowed, as selected by the request type;
        /// the client applies no filter.
        /// </summary>
        public void GetAllTransferPointsThatAllowStoreLocation(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointsThatAllowStoreLocationRequest, TransferPointListResponse>(
                new GetAllTransferPointsThatAllowStoreLocationRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// The only lookup here keyed by a transfer point id; it sets no IncludeInactiveRecords,
        /// and the id goes onto the request as given.
        /// </summary>
        public void GetAllStoreLocationsByTransferPoint(Action<IList<ForeignKeyItemWithCode>> callback, Guid transferPointId)
        {
            _dispatcherService.DispatchRequest<GetOffsiteStoreLocationsByTransferPointRequest, OffsiteStoreLocationListResponse>(
                new GetOffsiteStoreLocationsByTransferPointRequest { TransferPointId = transferPointId },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Transfer points for the workstation display level; the flag is the only property set.
        /// </summary>
        public void GetAllTransferPointsAssocatedToWorkstationDisplayLevel(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTransferPointsAssociatedToWorkstationDisplayLevelRequest, TransferPointListResponse>(
                new GetAllTransferPointsAssociatedToWorkstationDisplayLevelRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// theatreReportGroupId defaults to null and is copied onto the request unchanged, so
        /// omitting it leaves TheatreReportGroupId null.
        /// </summary>
        public void GetAllTheatreGroups(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords, Guid? theatreReportGroupId = null)
        {
            _dispatcherService.DispatchRequest<GetTheatreGroupListRequest, TheatreGroupListResponse>(
                new GetTheatreGroupListRequest { IncludeInactiveRecords = includeInactiveRecords, TheatreReportGroupId = theatreReportGroupId },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Theatres, with the same optional theatreReportGroupId handling as GetAllTheatreGroups.
        /// </summary>
        public void GetAllTheatres(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords, Guid? theatreReportGroupId = null)
        {
            _dispatcherService.DispatchRequest<GetTheatreListRequest, TheatreListResponse>(
                new GetTheatreListRequest { IncludeInactiveRecords = includeInactiveRecords, TheatreReportGroupId = theatreReportGroupId },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Suppliers used in theatre, read through SupplierListResponse, the same response type
        /// GetSuppliers uses.
        /// </summary>
        public void GetAllTheatreSuppliers(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetSuppliersInTheatreRequest, SupplierListResponse>(
                new GetSuppliersInTheatreRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Theatre products as foreign-key items.
        /// </summary>
        public void GetAllTheatreProducts(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTheatreProductListRequest, TheatreProductListResponse>(
                new GetTheatreProductListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Theatre product types as foreign-key items.
        /// </summary>
        public void GetAllTheatreProductTypes(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTheatreProductTypeListRequest, TheatreProductTypeListResponse>(
                new GetTheatreProductTypeListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// First of four tracking area lookups that send a request with no properties set and
        /// return TrackingStatusAreaDTO items.
        /// </summary>
        public void GetTrackingStatusAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetTrackingStatusAreaRequest, TrackingStatusAreaListResponse>(
                new GetTrackingStatusAreaRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Tracking history areas; same DTO and response type as the status area list, and only the
        /// request type differs.
        /// </summary>
        public void GetTrackingHistoryAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetTrackingHistoryAreaRequest, TrackingStatusAreaListResponse>(
                new GetTrackingHistoryAreaRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// The NC variant of the tracking status area list; same empty request pattern.
        /// </summary>
        public void GetNCTrackingStatusAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetNCTrackingStatusAreaRequest, TrackingStatusAreaListResponse>(
                new GetNCTrackingStatusAreaRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Offsite tracking status areas; same empty request pattern and DTO.
        /// </summary>
        public void GetTrackingOffsiteStatusAreaList(Action<IList<Common.TransferObjects.Admin.TrackingStatusAreaDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetTrackingOffsiteStatusAreaRequest, TrackingStatusAreaListResponse>(
                new GetTrackingOffsiteStatusAreaRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Operators found in tracking history, filtered only by the inactive flag.
        /// </summary>
        public void GetAllTrackingHistoryOperators(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTrackingHistoryOperatorsRequest, OperatorListResponse>(
                new GetAllTrackingHistoryOperatorsRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Adds a status filter; statusList is assigned to the request as given, so an empty or
        /// null list is not turned into anything else.
        /// </summary>
        public void GetAllTrackingHistoryOperatorsByStatus(IList<Common.Enums.TrackedEntityStatusEnum> statusList, Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTrackingHistoryOperatorsByStatusRequest, OperatorListResponse>(
                new GetAllTrackingHistoryOperatorsByStatusRequest { StatusList = statusList, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// As the by-status lookup, with dateFrom also set on the request; no check relates
        /// dateFrom to the current date.
        /// </summary>
        public void GetAllTrackingHistoryOperatorsByStatusAndDateFrom(IList<Common.Enums.TrackedEntityStatusEnum> statusList, Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords, DateTime dateFrom)
        {
            _dispatcherService.DispatchRequest<GetAllTrackingHistoryOperatorsByStatusAndDateFromRequest, OperatorListResponse>(
                new GetAllTrackingHistoryOperatorsByStatusAndDateFromRequest { StatusList = statusList, DateFrom = dateFrom, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Operators found in stock history as foreign-key items.
        /// </summary>
        public void GetAllStockHistoryOperators(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllStockHistoryOperatorsRequest, OperatorListResponse>(
                new GetAllStockHistoryOperatorsRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// operatorType chooses which operator table is read, and it is passed along with the
        /// inactive flag.
        /// </summary>
        public void GetAllOperatorsFromTable(Common.Enums.OperatorLookupTypeEnum operatorType, Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllOperatorsFromTableRequest, OperatorListResponse>(
                new GetAllOperatorsFromTableRequest { OperatorType = operatorType, IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Same request type as GetAllOperators, with IncludeInactiveRecords always false;
        /// GetAllOperators with false builds the same request.
        /// </summary>
        public void GetAllActiveOperators(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllOperatorRequest, OperatorListResponse>(
                new GetAllOperatorRequest { IncludeInactiveRecords = false },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Operators with the caller's inactive flag; the active-only variant above is a
        /// fixed-false shortcut.
        /// </summary>
        public void GetAllOperators(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllOperatorRequest, OperatorListResponse>(
                new GetAllOperatorRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Logins for the site as foreign-key items; no site is passed, so the site is implied by
        /// the request type.
        /// </summary>
        public void GetAllLoginsForSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllLoginsForSiteRequest, LoginListResponse>(
                new GetAllLoginsForSiteRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Consultant preference variants as lookup headers.
        /// </summary>
        public void GetConsultantPreferenceVariantList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetConsultantPreferenceVariantListRequest, LookupListResponse>(
                new GetConsultantPreferenceVariantListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Booking procedure chapters as lookup headers.
        /// </summary>
        public void GetBookingProcedureChapterList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetBookingProcedureChapterListRequest, LookupListResponse>(
                new GetBookingProcedureChapterListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Booking procedure specialities as lookup headers.
        /// </summary>
        public void GetBookingProcedureSpecialityList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetBookingProcedureSpecialityListRequest, LookupListResponse>(
                new GetBookingProcedureSpecialityListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Booking suppliers as lookup headers, a separate request from GetSuppliers and
        /// GetAllTheatreSuppliers.
        /// </summary>
        public void GetBookingSupplierList(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetBookingSupplierListRequest, LookupListResponse>(
                new GetBookingSupplierListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Licensed modules as ModuleDTO items; the request takes no properties, so every call
        /// sends the same empty request.
        /// </summary>
        public void GetAllLicensedModules(Action<IList<Common.TransferObjects.Core.ModuleDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllLicensedModuleRequest, ActiveModuleListResponse>(
                new GetAllLicensedModuleRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Reads response.FailureReasons instead of Entities, so the callback gets plain strings of
        /// reasons already used by the given module.
        /// </summary>
        public void GetAllMachineFailureReasonsUsed(Common.Enums.ModuleEnum module, Action<IList<string>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllFailureReasonsUsedRequest, FailureReasonsListResponse>(
                new GetAllFailureReasonsUsedRequest { ModuleEnum = module },
                response => callback(response.FailureReasons));
        }

        /// <summary>
        /// As the module failure reason lookup, with dateFrom also set; the same
        /// FailureReasonsListResponse property is forwarded.
        /// </summary>
        public void GetAllMachineFailureReasonsUsedFromDate(Common.Enums.ModuleEnum module, DateTime dateFrom, Action<IList<string>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllFailureReasonsUsedFromDateRequest, FailureReasonsListResponse>(
                new GetAllFailureReasonsUsedFromDateRequest { ModuleEnum = module, DateFrom = dateFrom },
                response => callback(response.FailureReasons));
        }

        /// <summary>
        /// Out-of-service reasons as strings, through FailureReasonsListResponse.FailureReasons,
        /// with no module argument.
        /// </summary>
        public void GetAllOutOfServiceReasonsUsed(Action<IList<string>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllOutOfServiceReasonsUsedRequest, FailureReasonsListResponse>(
                new GetAllOutOfServiceReasonsUsedRequest(),
                response => callback(response.FailureReasons));
        }

        /// <summary>
        /// Return-to-service reasons as strings; same response type and property as the
        /// out-of-service lookup.
        /// </summary>
        public void GetAllReturnToServiceReasonsUsed(Action<IList<string>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllReturnToServiceReasonsUsedRequest, FailureReasonsListResponse>(
                new GetAllReturnToServiceReasonsUsedRequest(),
                response => callback(response.FailureReasons));
        }

        /// <summary>
        /// Site locations as foreign-key items.
        /// </summary>
        public void GetAllSiteLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllSiteLocationRequest, SiteLocationListResponse>(
                new GetAllSiteLocationRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Processing site locations; a different request type from GetAllSiteLocations, but the
        /// same SiteLocationListResponse.
        /// </summary>
        public void GetAllProcessingSiteLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllProcessingSiteLocationRequest, SiteLocationListResponse>(
                new GetAllProcessingSiteLocationRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Processing sites as ForeignKeyItemWithCode, so each item carries a code alongside its
        /// key.
        /// </summary>
        public void GetAllProcessingSiteLocationsWithPackPrefix(Action<IList<ForeignKeyItemWithCode>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllProcessingSiteLocationWithCodeRequest, SiteLocationWithCodeListResponse>(
                new GetAllProcessingSiteLocationWithCodeRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Non-conformance reasons with the inactive flag passed through.
        /// </summary>
        public void GetAllNonConformanceReasons(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllNonConformanceReasonRequest, NonConformanceReasonListResponse>(
                new GetAllNonConformanceReasonRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Non-conformance operators; the request carries no inactive flag, so every call sends the
        /// same empty request.
        /// </summary>
        public void GetAllNonConformanceOperators(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllNonConformanceOperatorRequest, NonConformanceOperatorListResponse>(
                new GetAllNonConformanceOperatorRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Operators who last updated non-conformances; also sent as an empty request.
        /// </summary>
        public void GetAllNonConformanceLastUpdateOperators(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllNonConformanceLastUpdateOperatorRequest, NonConformanceLastUpdateOperatorListResponse>(
                new GetAllNonConformanceLastUpdateOperatorRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Non-conformance root causes as lookup headers.
        /// </summary>
        public void GetAllNonConformanceRootCauses(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllNonConformanceRootCauseRequest, LookupListResponse>(
                new GetAllNonConformanceRootCauseRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// NC action statuses as lookup headers, using GetNCActionStatusLookupListRequest.
        /// </summary>
        public void GetAllNonConformanceActionStatuses(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetNCActionStatusLookupListRequest, LookupListResponse>(
                new GetNCActionStatusLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Decon certificate operators, sent as an empty request with no flag.
        /// </summary>
        public void GetAllDeconCertOperators(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllDeconCertOperatorRequest, DeconCertOperatorListResponse>(
                new GetAllDeconCertOperatorRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Suppliers with an explicit inactive flag; the parameterless overload below sends the
        /// same request type.
        /// </summary>
        public void GetSuppliers(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllSupplierRequest, SupplierListResponse>(
                new GetAllSupplierRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Overload without the flag; IncludeInactiveRecords keeps whatever default the request
        /// type gives it, which may differ from what either explicit flag value would select.
        /// </summary>
        public void GetSuppliers(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllSupplierRequest, SupplierListResponse>(
                new GetAllSupplierRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Repair service locations as foreign-key items.
        /// </summary>
        public void GetAllRepairServiceLocations(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllRepairServiceLocationRequest, RepairServiceLocationListResponse>(
                new GetAllRepairServiceLocationRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Contacts as foreign-key items; GetAllEmailContacts uses a different request type with
        /// the same ContactListResponse.
        /// </summary>
        public void GetAllContacts(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllContactRequest, ContactListResponse>(
                new GetAllContactRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Email contacts, a narrower request than GetAllContacts that returns the same response
        /// type.
        /// </summary>
        public void GetAllEmailContacts(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllEmailContactRequest, ContactListResponse>(
                new GetAllEmailContactRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Supervisor override reasons for packs as lookup headers.
        /// </summary>
        public void GetAllSupervisorOverrideReasonForPack(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetSupervisorOverridePackReasonRequest, LookupListResponse>(
                new GetSupervisorOverridePackReasonRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Supervisor override reasons for items; only the request type differs from the pack
        /// variant.
        /// </summary>
        public void GetAllSupervisorOverrideReasonForItem(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetSupervisorOverrideItemReasonRequest, LookupListResponse>(
                new GetSupervisorOverrideItemReasonRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Triggered event types as TriggeredEventTypeDTO items rather than generic headers.
        /// </summary>
        public void GetAllTriggeredEventTypes(Action<IList<TriggeredEventTypeDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetTriggeredEventTypeListRequest, TriggeredEventTypeListResponse>(
                new GetTriggeredEventTypeListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Same request type as GetAllRoles, with IncludeInactiveRecords always false.
        /// </summary>
        public void GetAllActiveRoles(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllRoleRequest, RoleListResponse>(
                new GetAllRoleRequest { IncludeInactiveRecords = false },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Roles with the caller's inactive flag; calling it with false is equivalent to
        /// GetAllActiveRoles.
        /// </summary>
        public void GetAllRoles(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllRoleRequest, RoleListResponse>(
                new GetAllRoleRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Permissions, sent as an empty request, so the result does not depend on any argument.
        /// </summary>
        public void GetAvailablePermissions(Action<IList<ForeignKeyItem>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllPermissionRequest, PermissionListResponse>(
                new GetAllPermissionRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Contamination types as lookup headers.
        /// </summary>
        public void GetAllContaminationTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetContaminationTypeLookupListRequest, LookupListResponse>(
                new GetContaminationTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Theatre item groups as foreign-key items.
        /// </summary>
        public void GetAllTheatreItemGroups(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTheatreItemGroupRequest, TheatreItemGroupListResponse>(
                new GetAllTheatreItemGroupRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Theatre item groups scoped by the request type to the default site.
        /// </summary>
        public void GetTheatreItemGroupsByDefaultSite(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllTheatreItemGroupsByDefaultSiteRequest, TheatreItemGroupListResponse>(
                new GetAllTheatreItemGroupsByDefaultSiteRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// External systems with IncludeInactiveRecords always false; no parameter can widen it.
        /// </summary>
        public void GetActiveExternalSystems(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetActiveExternalSystemLookupListRequest, LookupListResponse>(
                new GetActiveExternalSystemLookupListRequest { IncludeInactiveRecords = false },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Hospitals as foreign-key items.
        /// </summary>
        public void GetAllHospitals(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllHospitalRequest, HospitalListResponse>(
                new GetAllHospitalRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Area statuses for the daily production throughput report, as
        /// ReportProcessingAreaTrackingStatusDTO items, with the flag passed through.
        /// </summary>
        public void GetDailyProductionThroughputAreaStatuses(Action<IList<Common.TransferObjects.Admin.ReportProcessingAreaTrackingStatusDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetDailyProductionThroughputAreaStatusesRequest, ReportProcessingAreaTrackingStatusResponse>(
                new GetDailyProductionThroughputAreaStatusesRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// type selects which enumerated values are returned as EnumeratedValuesDTO items; there is
        /// no inactive flag.
        /// </summary>
        public void GetAllEnumertedValuesByType(Common.Enums.EnumeratedTypeEnum type, Action<IList<Common.TransferObjects.Core.EnumeratedValuesDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllEnumeratedValuesByTypeRequest, EnumeratedValueListResponse>(
                new GetAllEnumeratedValuesByTypeRequest { Type = type },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Stock manufacturers as header DTOs; the request carries no filter.
        /// </summary>
        public void GetAllStockManufacturer(Action<IList<Common.TransferObjects.Stock.StockManufacturerHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllStockManufacturerRequest, StockManufacturerListResponse>(
                new GetAllStockManufacturerRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Stock area locations as header DTOs; unlike the other stock lookups, this one passes an
        /// inactive flag.
        /// </summary>
        public void GetAllStockAreaLocations(Action<IList<Common.TransferObjects.Stock.StockAreaLocationHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>(
                new GetStockAreaLocationsRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Stock suppliers as header DTOs, sent as an empty request.
        /// </summary>
        public void GetAllStockSupplier(Action<IList<Common.TransferObjects.Stock.StockSupplierHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllStockSupplierRequest, StockSupplierListResponse>(
                new GetAllStockSupplierRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Level 3 store locations; the request has no properties set, so no inactive flag reaches
        /// it.
        /// </summary>
        public void GetAllStoreLocationsLevel3(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetStoreLocationLevel3LookupListRequest, LookupListResponse>(
                new GetStoreLocationLevel3LookupListRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Level 2 store locations; this call does not depend on the level 3 or level 1 lookups.
        /// </summary>
        public void GetAllStoreLocationsLevel2(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetStoreLocationLevel2LookupListRequest, LookupListResponse>(
                new GetStoreLocationLevel2LookupListRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Level 1 store locations through the same header response type as the other two levels.
        /// </summary>
        public void GetAllStoreLocationsLevel1(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetStoreLocationLevel1LookupListRequest, LookupListResponse>(
                new GetStoreLocationLevel1LookupListRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Stock module rejection reasons, sent as an empty request.
        /// </summary>
        public void GetAllStockRejectionReason(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetStockModuleRejectionReasonLookupListRequest, LookupListResponse>(
                new GetStockModuleRejectionReasonLookupListRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Stock module item types, sent as an empty request.
        /// </summary>
        public void GetAllStockModuleItemType(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetStockModuleItemTypeLookupListRequest, LookupListResponse>(
                new GetStockModuleItemTypeLookupListRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Dataset connections as foreign-key items; their keys are what the legacy lookups below
        /// take as dataSetConnection.
        /// </summary>
        public void GetAllDataSetConnections(Action<IList<ForeignKeyItem>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetAllDataSetConnectionRequest, DataSetConnectionListResponse>(
                new GetAllDataSetConnectionRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }

        /// <summary>
        /// dataSetConnection is nullable and assigned to the request as given; the callback
        /// receives the positions as plain strings.
        /// </summary>
        public void GetAllLegacyPositions(Guid? dataSetConnection, Action<IList<string>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllLegacyPositionsRequest, LegacyPositionListResponse>(
                new GetAllLegacyPositionsRequest { DataSetConnection = dataSetConnection },
                response => callback(response.Entities));
        }

        /// <summary>
        /// Same nullable connection handling as the legacy positions lookup, but the machines
        /// arrive as integers.
        /// </summary>
        public void GetAllLegacyMachines(Guid? dataSetConnection, Action<IList<int>> callback)
        {
            _dispatcherService.DispatchRequest<GetAllLegacyMachinesRequest, LegacyMachineListResponse>(
                new GetAllLegacyMachinesRequest { DataSetConnection = dataSetConnection },
                response => callback(response.Entities));
        }

        /// <summary>
        /// NC patient impacts as lookup headers, sent as an empty request with no inactive flag.
        /// </summary>
        public void GetPatientImpacts(Action<IList<LookupHeaderDTO>> callback)
        {
            _dispatcherService.DispatchRequest<GetNCPatientImpactLookupListRequest, LookupListResponse>(
                new GetNCPatientImpactLookupListRequest(),
                response => callback(response.Entities));
        }

        /// <summary>
        /// Vehicle check types as lookup headers, with the inactive flag passed through like the
        /// other header lists.
        /// </summary>
        public void GetVehicleCheckTypes(Action<IList<LookupHeaderDTO>> callback, bool includeInactiveRecords)
        {
            _dispatcherService.DispatchRequest<GetVehicleCheckTypeLookupListRequest, LookupListResponse>(
                new GetVehicleCheckTypeLookupListRequest { IncludeInactiveRecords = includeInactiveRecords },
                response => callback(response.Entities));
        }
    }
}
