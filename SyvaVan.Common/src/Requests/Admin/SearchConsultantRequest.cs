/*
 * Search request filtered by ConsultantFilterDTO, adding nothing to SearchEntityRequest.
 */
using SyvaVan.Common.TransferObjects.Admin;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class SearchConsultantRequest : SearchEntityRequest<ConsultantFilterDTO>
	{
	}
}
