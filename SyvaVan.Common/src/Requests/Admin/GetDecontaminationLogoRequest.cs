using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrive a decontamination logo image by id
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetDecontaminationLogoRequest : GetLogoRequest
    {
    }
}
