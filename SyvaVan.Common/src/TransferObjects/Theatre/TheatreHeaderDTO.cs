/*
 * Theatre list row adding group name, patient count, assigned flag and deactivation reason.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
	public sealed class TheatreHeaderDTO : TheatreDTO
	{
		public string TheatreGroupName { get; set; }
		public int PatientCount { get; set; }
		public bool IsAssigned { get; set; }
		public string DeactivationReason { get; set; }
		
		public TheatreHeaderDTO()
		{
		}
	}
}
