/*
 * Payload-free result of a washer pack request.
 */
namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherPackResponse : EmptyResponse
    {
    }
}
