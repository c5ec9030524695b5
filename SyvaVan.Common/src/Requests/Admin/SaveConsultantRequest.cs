/*
 * Saves a ConsultantFullDTO through SaveEntityRequest, adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class SaveConsultantRequest : SaveEntityRequest<ConsultantFullDTO>
	{
	}
}
