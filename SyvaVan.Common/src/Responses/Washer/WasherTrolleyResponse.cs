/*
 * Payload-free result of a washer trolley request.
 */
namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherTrolleyResponse : EmptyResponse
    {
    }
}
