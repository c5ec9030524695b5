/*
 * Theatre data adding the Id of its theatre group.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Theatre
{
	public sealed class TheatreFullDTO : TheatreDTO
	{
		public TheatreFullDTO()
		{
		}

		public Guid TheatreGroupId { get; set; }
	}
}
