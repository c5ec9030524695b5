using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the deconstling certified operators
    /// </summary>
    [EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetAllDeconCertOperatorRequest : GetEntityListRequest
    {
    }
}
