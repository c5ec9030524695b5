namespace SyvaVan.Common.TransferObjects.Admin
{
    /// <summary>
    /// One CSV row of a pack item group import, read by LINQtoCSV. No caller names the columns of
    /// the row, so none are declared here.
    /// </summary>
    public sealed class PackItemGroupImportDataLineDTO : TransferObject
    {
    }
}
