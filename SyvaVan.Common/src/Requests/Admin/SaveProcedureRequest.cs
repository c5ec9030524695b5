/*
 * Saves a ProcedureFullDTO through SaveEntityRequest, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class SaveProcedureRequest : SaveEntityRequest<ProcedureFullDTO>
	{
	}
}
