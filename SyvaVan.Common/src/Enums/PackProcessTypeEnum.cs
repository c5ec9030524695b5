/*
 * Names the actions applied to packs, with values implicit from zero in declaration order: None is
 * 0, FailPack is 4, SetPriorityOn is 8, SetPriorityOff is 9, RouteReturnDelivered is 18 and
 * AddItem is 19. Pairs such as SetPriorityOn and SetPriorityOff are separate members rather than
 * flags, so each value holds exactly one action. Adding members anywhere but the end would
 * renumber every member after them.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackProcessTypeEnum
    {
        None,
        Add,
        EditQuantity,
        Remove,
        FailPack,
        RemovePackList,
        FailPackToIAP,
        FailPackToWasher,
        SetPriorityOn,
        SetPriorityOff,
        UpdatePackTransferPoint,
        UpdateTrolleyTransferPoint,
        CancelRequest,
        EditPatientRef,
        ReturnPacks,
        RouteStart,
        RouteDropOff,
        RouteReturnPickUp,
        RouteReturnDelivered,

        // Members the client's screens of other versions name.
        AddItem,
        AddPack,
        AddToRegister,
        CancelReturns,
        ClearPriority,
        Delete,
        Edit,
        EditItemQuantity,
        EditPatientId,
        EditRegister,
        EditTransferPoint,
        EditTrolleyTransferPoint,
        Failed,
        FailedAutoclave,
        FailedAutoclaveToPacking,
        FailedAutoclaveToWash,
        Insert,
        LoadToWasher,
        LoadUpdate,
        ManualWashAddedToManualWash,
        ManualWashCancel,
        ManualWashRemovedFromManualWash,
        New,
        RemoveFromRegister,
        RemoveItem,
        RemovePack,
        SaveProcess,
        SetPriority,
        Update,
        UpdateItem
    }
}
