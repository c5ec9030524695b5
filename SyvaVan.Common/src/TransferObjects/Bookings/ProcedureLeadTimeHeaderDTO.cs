/*
 * Header form of a procedure lead time; it adds no fields.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    using SyvaVan.Common;
	
	public class ProcedureLeadTimeHeaderDTO : ProcedureLeadTimeDTO	{
		public ProcedureLeadTimeHeaderDTO(){}		
	}
}
