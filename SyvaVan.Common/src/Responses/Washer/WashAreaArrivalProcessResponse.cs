/*
 * Payload-free result of a wash area arrival process.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WashAreaArrivalProcessResponse : EmptyResponse
    {
    }
}
