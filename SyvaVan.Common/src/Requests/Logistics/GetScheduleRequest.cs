using Agatha.Common;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request to get a schedule
    /// </summary>    
    public sealed class GetScheduleRequest : GetEntityRequest
    {
    }
}
