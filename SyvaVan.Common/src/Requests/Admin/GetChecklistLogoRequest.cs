using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrive a checlist logo image by id
    /// </summary>
    [EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetChecklistLogoRequest : GetLogoRequest
    {
    }
}
