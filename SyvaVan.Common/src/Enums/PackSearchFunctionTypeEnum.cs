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
    }
}
