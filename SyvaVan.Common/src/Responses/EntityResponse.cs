/*
 * Generic base returning a single transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public abstract class EntityResponse<T> : CustomResponse
        where T : ITransferObject
    {
        public T Entity { get; set; }
    }
}
