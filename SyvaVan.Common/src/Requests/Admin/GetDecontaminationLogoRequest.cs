using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrive a decontamination logo image by id
    /// </summary>
    [EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetDecontaminationLogoRequest : GetLogoRequest
    {
    }
}
