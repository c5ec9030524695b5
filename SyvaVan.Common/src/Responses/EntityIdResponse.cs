/*
 * Returns an optional entity identifier, left null unless a handler sets it.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public class EntityIdResponse : CustomResponse
    {
        public Guid? EntityId { get; set; }
    }
}
