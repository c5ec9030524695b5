/*
 * Pairs a login Id with an operator Id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class SessionDTO : TransferObject
    {
        public Guid LoginId { get; set; }
        public Guid OperatorId { get; set; }
    }
}
