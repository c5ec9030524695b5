namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply carrying the id of the latest schedule record in EntityId; null when there is none.
    /// </summary>
    public sealed class LatestScheduleIdResponse : EntityIdResponse
    {
    }
}
