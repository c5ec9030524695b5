namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Lists the data set connections of the legacy reports.
    /// </summary>
    public sealed class GetAllDataSetConnectionRequest : GetEntityListRequest
    {
    }
}
