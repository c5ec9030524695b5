/*
 * GetEntityRequest with unloading and refresh flags, plus an optional chamber number that is null
 * when not overridden.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetWasherLoadRequest : GetEntityRequest
    {
        public bool isUnloading { get; set; }
        public bool isRefresh { get; set; }

        public int? ChamberNumberOverride { get; set; }
    }
}
