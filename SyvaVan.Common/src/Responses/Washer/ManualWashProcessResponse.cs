/*
 * Payload-free result of a manual wash process request.
 */
namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ManualWashProcessResponse : EmptyResponse
    {
    }
}
