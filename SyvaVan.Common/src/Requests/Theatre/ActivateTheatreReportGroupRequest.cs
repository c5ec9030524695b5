/*
 * Sealed RecoverEntityRequest subclass with no members; only its type identifies theatre report
 * group activation.
 */
namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class ActivateTheatreReportGroupRequest : RecoverEntityRequest
    {
    }
}
