/*
 * Header form of a patient item; it adds no members.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
	public sealed class PatientItemHeaderDTO : PatientItemDTO
	{

		public PatientItemHeaderDTO()
		{
		}

	}
}
