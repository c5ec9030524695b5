namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request object for Get.
    /// </summary>
    public sealed class GetDepatchedScheduledRoutesRequest : CustomRequest
    {
    }
}
