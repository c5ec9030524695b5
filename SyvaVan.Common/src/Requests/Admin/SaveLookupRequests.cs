/*
 * Declares sealed save requests for lookup lists, every one typed on
 * SaveEntityRequest<LookupFullDTO>, so all lookups send the same payload shape. Because the DTO is
 * shared, the request type alone decides which list a saved record goes to. A change to
 * LookupFullDTO affects every request in this file.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// The transfer point level 2 save request carries a LookupFullDTO like the others. The generic
    /// argument fixes the payload type at compile time.
    /// </summary>
    public sealed class SaveLookupTransferPointLevel2Request : SaveEntityRequest<LookupFullDTO>
    {

    }


    /// <summary>
    /// Pack lookups. The same DTO class could be sent under any of these types, so callers must
    /// choose the type that matches the target list.
    /// </summary>
    public sealed class SaveLookupPackSpecialityRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupPackExtraProcessActionRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupPackGroupRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupInstrumentPackItemSizeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupInstrumentPackItemTypeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupPackSterileMethodRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupPackManufacturerRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupPackModelRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupPackLockReasonRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    /// <summary>
    /// The limited-use and implant type and size saves share identical payloads and differ only by
    /// request type.
    /// </summary>
    public sealed class SaveLookupLimitedUsePackItemTypeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupLimitedUsePackItemSizeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupImplantPackItemTypeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupImplantPackItemSizeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    /// <summary>
    /// Stock item lookups, with the same payload and shape as above.
    /// </summary>
    public sealed class SaveLookupStockItemCategoryRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockItemProductCodeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockItemSizeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockItemExpenseCodeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockItemShelfLocationRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockItemCaseNameRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    /// <summary>
    /// The washer, autoclave and storage cabinet extra process actions are split by type, not by a
    /// field in LookupFullDTO.
    /// </summary>
    public sealed class SaveLookupWasherExtraProcessActionRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupAutoclaveExtraProcessActionRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStorageCabinetExtraProcessActionRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockModuleItemTypeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    /// <summary>
    /// The pack item header save request uses the same LookupFullDTO payload as the lookup saves.
    /// </summary>
    public sealed class SavePackItemHeaderRequest : SaveEntityRequest<LookupFullDTO>
    {

    }

    public sealed class SaveNCReportToRequest : SaveEntityRequest<LookupFullDTO>
    { }

    public sealed class SaveLookupNCRootCauseRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupNCActionStatusRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupStockModuleRejectionReasonRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupContaminationTypeRequest : SaveEntityRequest<LookupFullDTO>
    {
    }

    public sealed class SaveLookupLoanKitReasonRequest : SaveEntityRequest<LookupFullDTO>
    {
    }
    /// <summary>
    /// The email domain whitelist and the booking and consultant lookups follow, still on
    /// LookupFullDTO.
    /// </summary>
    public sealed class SaveEmailDomainWhitelistRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveBookingProcedureChapterRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveBookingProcedureSpecialityRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveConsultantPreferenceVariantRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveBookingSupplierRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveLogisticsJobSkipReasonRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    /// <summary>
    /// The vehicle check, washer program and autoclave program types close the list with the same
    /// payload.
    /// </summary>
    public sealed class SaveVehicleCheckTypeRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveWasherProgramTypeRequest : SaveEntityRequest<LookupFullDTO>
    {

    }
    public sealed class SaveAutoclaveProgramTypeRequest : SaveEntityRequest<LookupFullDTO>
    { }
}
