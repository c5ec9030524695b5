/*
 * Header form of a GTIN assignment with an optional assigned-record id.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
	
	public sealed class GTINAssignHeaderDTO : GTINAssignDTO	{
        public Guid? GTINAssignedId { get; set; }
	}
}
