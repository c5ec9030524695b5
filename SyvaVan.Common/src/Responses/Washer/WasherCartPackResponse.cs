/*
 * Payload-free result of a washer cart pack request.
 */
namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherCartPackResponse : EmptyResponse
    {
    }
}
