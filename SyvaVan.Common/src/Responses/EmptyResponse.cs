/*
 * Payload-free response, also used as a base by other response types.
 */
namespace SyvaVan.Common.Responses
{
    public class EmptyResponse : CustomResponse
    {
    }
}
