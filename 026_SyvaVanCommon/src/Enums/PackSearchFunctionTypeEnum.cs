namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// the set of CSSD pack search fuction type
    /// </summary>
    public enum PackSearchFunctionTypeEnum
    {
        NotSet,
        PackExtraProcess,
        PackExternalDeconSend,
        PackExternalDeconReturn,
        PackItemBatchAdd,

        // Members the client's screens of other versions name.
        AutoclaveExtraProcess,
        DeconByImplant,
        ExtraProcess,
        PackBuild,
        PackExternalDeconReceive,
        PackForExtraProcess,
        SendByImplant,
    }
}
