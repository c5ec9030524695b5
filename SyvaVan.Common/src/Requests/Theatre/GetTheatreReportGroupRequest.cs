/*
 * Sealed GetEntityRequest subclass with no members; only its type marks a theatre report group
 * fetch.
 */
namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetTheatreReportGroupRequest : GetEntityRequest
    {
    }
}
