/*
 * Declares forty-three sealed recover requests, one per lookup list, each deriving from
 * RecoverEntityRequest and adding nothing. Because every class carries the same data, the concrete
 * type is the only thing that distinguishes them, and Agatha picks a handler by that type. Each
 * name here has a same-suffixed request in RemoveLookupRequests.cs, in the same order.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// The four transfer point lookups come first. Renaming any of them changes the type its
    /// handler is keyed on, so callers and handler have to change together.
    /// </summary>
    public sealed class RecoverLookupTransferPointBudgetHolderRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupTransferPointCostCentreRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupTransferPointLevel1Request : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupTransferPointLevel2Request : RecoverEntityRequest
    {
    }

    /// <summary>
    /// Pack lookups follow. Since these classes add no members, anything that identifies the record
    /// to recover has to come from the base type.
    /// </summary>
    public sealed class RecoverLookupPackSpecialityRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupPackExtraProcessActionRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupPackGroupRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupInstrumentPackItemSizeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupInstrumentPackItemTypeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupPackSterileMethodRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupPackManufacturerRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupPackModelRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupPackLockReasonRequest : RecoverEntityRequest
    {
    }

    /// <summary>
    /// The limited-use and implant item type and size requests hold identical data but are separate
    /// types, so Agatha can route each to its own handler.
    /// </summary>
    public sealed class RecoverLookupLimitedUsePackItemTypeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupLimitedUsePackItemSizeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupImplantPackItemTypeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupImplantPackItemSizeRequest : RecoverEntityRequest
    {
    }

    /// <summary>
    /// Stock item lookups. Being sealed, none of these types can be subclassed, so a handler keyed
    /// on one sees exactly that type.
    /// </summary>
    public sealed class RecoverLookupStockItemCategoryRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockItemProductCodeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockItemSizeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockItemExpenseCodeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockItemShelfLocationRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockItemCaseNameRequest : RecoverEntityRequest
    {
    }

    /// <summary>
    /// The washer, autoclave and storage cabinet extra process actions are three types, not one
    /// request with a discriminator field, so the choice of list travels in the type itself.
    /// </summary>
    public sealed class RecoverLookupWasherExtraProcessActionRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupAutoclaveExtraProcessActionRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStorageCabinetExtraProcessActionRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockModuleItemTypeRequest : RecoverEntityRequest
    {
    }

    /// <summary>
    /// The name drops the Lookup prefix used above. Dispatch goes by type, so the prefix has no
    /// effect on behaviour.
    /// </summary>
    public sealed class RecoverNCReportIssueToRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupStockModuleRejectionReasonRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupNCRootCauseRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupNCActionStatusRequest : RecoverEntityRequest
    {
    }

    /// <summary>
    /// The pack item header recover request has the same empty shape as the lookup ones, and
    /// likewise drops the Lookup prefix.
    /// </summary>
    public sealed class RecoverPackItemHeaderRequest : RecoverEntityRequest
    {

    }

    public sealed class RecoverLookupContaminationTypeRequest : RecoverEntityRequest
    {
    }

    public sealed class RecoverLookupLoanKitReasonRequest : RecoverEntityRequest
    {
    }
    public sealed class RecoverEmailDomainWhitelistRequest : RecoverEntityRequest
    { }
    /// <summary>
    /// The booking and consultant lookups share the same base as the rest, so a client builds them
    /// the same way and changes only the request type it creates.
    /// </summary>
    public sealed class RecoverBookingProcedureChapterRequest : RecoverEntityRequest
    { }
    public sealed class RecoverBookingProcedureSpecialityRequest : RecoverEntityRequest
    { }
    public sealed class RecoverConsultantPreferenceVariantRequest : RecoverEntityRequest
    { }
    public sealed class RecoverBookingSupplierRequest : RecoverEntityRequest
    { }
    public sealed class RecoverLogisticsJobSkipReasonRequest : RecoverEntityRequest
    { }
	
	/// <summary>
	/// The vehicle check, washer program and autoclave program types close the list. Each also has
	/// a same-named Remove request and Save request in the sibling files.
	/// </summary>
	public sealed class RecoverVehicleCheckTypeRequest : RecoverEntityRequest
    { }
	
	public sealed class RecoverWasherProgramTypeRequest : RecoverEntityRequest
    { }
	
	public sealed class RecoverAutoclaveProgramTypeRequest : RecoverEntityRequest
    { }
}
