/*
 * Search request filtered by ProcedureFilterDTO, adding nothing to its base.
 */
using SyvaVan.Common.TransferObjects.Admin;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class SearchProcedureRequest : SearchEntityRequest<ProcedureFilterDTO>
	{
	}
}
