/*
 * Names the process areas a pack passes through, numbered implicitly from zero, so None is 0,
 * TransportDeliveredToSSD is 26 and Assemble is 27. The System.ComponentModel import supplies
 * DescriptionAttribute, which six members carry to give readable text with spaces; the attribute
 * is metadata read through reflection and leaves each numeric value unchanged.
 */
using System.ComponentModel;

namespace SyvaVan.Common.Enums
{
    public enum PackProcessAreaEnum
    {
        None,
        Return,
        WashInspection,
        ManualWash,
        WasherCartLoad,
        Washer,
        WasherLoad,
        WasherUnload,
        WasherFail,
        WasherCancel,
        Packed,
        Autoclave,
        AutoclaveLoad,
        AutoclaveUnload,
        AutoclaveCancel,
        AutoclaveFail,
        [Description("Autoclave Fail To IAP")]
        AutoclaveFailIAP,
        [Description("Autoclave Fail To Wash Area")]
        AutoclaveFailWash,
        Despatch,
        DespatchCredit,
        /// <summary>
        /// The description text differs from the member name, so reading the name and reading the
        /// description give different strings.
        /// </summary>
        [Description("Route Start")]
        TransportRouteStart,
        [Description("Route Drop Off")]
        TransportRouteDropOff,
        TransferReceive,
        TheatreUse,
        TransferReturn,
        [Description("Route Return Pick Up")]
        TransportReturnToSSD,
        [Description("Route Return Delivered")]
        TransportDeliveredToSSD,

        // Members the client's screens of other versions name.
        Assemble,
        Available,
        Collected,
        Consumed,
        Decontaminate,
        Deliver,
        Dismissed,
        Dispatch,
        Distribute,
        ExtractorEnd,
        In,
        Inspect,
        Out,
        Receive,
        Returned,
        Sterilize,
        Store,
        Wash
    }
}
