using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the offsite filter area
    /// </summary>
    [EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetTrackingOffsiteStatusAreaRequest : CustomRequest
    {
    }
}
