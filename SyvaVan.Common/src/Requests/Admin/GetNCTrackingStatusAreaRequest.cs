using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// <para>Retrieves a full list of all the non conformance area locations
    /// (Non Conformance Area Locations)</para>
    /// </summary>
    [EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetNCTrackingStatusAreaRequest : CustomRequest
    {
    }
}
