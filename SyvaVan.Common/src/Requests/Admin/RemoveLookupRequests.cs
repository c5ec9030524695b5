/*
 * Declares forty-three sealed remove requests, one per lookup list, each deriving from
 * RemoveEntityRequest with no members of its own. Their names and order mirror
 * RecoverLookupRequests.cs, and here too only the concrete type distinguishes one request from
 * another. Agatha resolves the handler from that type, so adding, renaming or moving a class
 * changes what a handler must be registered for.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// The four transfer point lookups. Anything identifying the record to remove has to come from
    /// RemoveEntityRequest, since these classes add nothing.
    /// </summary>
    public sealed class RemoveLookupTransferPointBudgetHolderRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupTransferPointCostCentreRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupTransferPointLevel1Request : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupTransferPointLevel2Request : RemoveEntityRequest
    {
    }

    /// <summary>
    /// Pack lookups. Each is its own sealed type, so no request for one pack list can be passed off
    /// as another through inheritance.
    /// </summary>
    public sealed class RemoveLookupPackSpecialityRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupPackExtraProcessActionRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupPackGroupRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupInstrumentPackItemSizeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupInstrumentPackItemTypeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupPackSterileMethodRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupPackManufacturerRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupPackModelRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupPackLockReasonRequest : RemoveEntityRequest
    {
    }

    /// <summary>
    /// Limited-use and implant item type and size requests hold the same data and stay separate
    /// only through their types.
    /// </summary>
    public sealed class RemoveLookupLimitedUsePackItemTypeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupLimitedUsePackItemSizeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupImplantPackItemTypeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupImplantPackItemSizeRequest : RemoveEntityRequest
    {
    }

    /// <summary>
    /// Stock item lookups, with the same shape as every request above.
    /// </summary>
    public sealed class RemoveLookupStockItemCategoryRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockItemProductCodeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockItemSizeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockItemExpenseCodeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockItemShelfLocationRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockItemCaseNameRequest : RemoveEntityRequest
    {
    }

    /// <summary>
    /// The washer, autoclave and storage cabinet extra process actions are kept as three types, so
    /// the target list is carried by the type rather than a field.
    /// </summary>
    public sealed class RemoveLookupWasherExtraProcessActionRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupAutoclaveExtraProcessActionRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStorageCabinetExtraProcessActionRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockModuleItemTypeRequest : RemoveEntityRequest
    {
    }

    /// <summary>
    /// Drops the Lookup prefix. Since only the type matters to dispatch, the prefix changes
    /// nothing.
    /// </summary>
    public sealed class RemoveNCReportIssueToRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupStockModuleRejectionReasonRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupNCRootCauseRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupNCActionStatusRequest : RemoveEntityRequest
    {
    }

    /// <summary>
    /// The pack item header remove request uses the same empty shape and drops the Lookup prefix as
    /// well.
    /// </summary>
    public sealed class RemovePackItemHeaderRequest : RemoveEntityRequest
    {

    }

    public sealed class RemoveLookupContaminationTypeRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveLookupLoanKitReasonRequest : RemoveEntityRequest
    {
    }
    /// <summary>
    /// From here on the classes use a compact empty body, which declares the same thing as the
    /// longer form above.
    /// </summary>
    public sealed class RemoveEmailDomainWhitelistRequest : RemoveEntityRequest
    { }
    public sealed class RemoveBookingProcedureChapterRequest : RemoveEntityRequest
    { }
    public sealed class RemoveBookingProcedureSpecialityRequest : RemoveEntityRequest
    { }
    public sealed class RemoveConsultantPreferenceVariantRequest : RemoveEntityRequest
    { }
    public sealed class RemoveBookingSupplierRequest : RemoveEntityRequest
    { }
    public sealed class RemoveLogisticsJobSkipReasonRequest : RemoveEntityRequest
    { }
	
	/// <summary>
	/// The vehicle check, washer program and autoclave program types close the list, matching the
	/// recover requests of the same names.
	/// </summary>
	public sealed class RemoveVehicleCheckTypeRequest : RemoveEntityRequest
    { }
	
	public sealed class RemoveWasherProgramTypeRequest : RemoveEntityRequest
    { }
	
	public sealed class RemoveAutoclaveProgramTypeRequest : RemoveEntityRequest
    { }
}
