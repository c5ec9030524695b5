/*
 * Generic base returning a list of transfer objects; the list stays null until assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public abstract class EntityListResponse<T> : CustomResponse
        where T : ITransferObject
    {
        public IList<T> Entities { get; set; }
    }
}
