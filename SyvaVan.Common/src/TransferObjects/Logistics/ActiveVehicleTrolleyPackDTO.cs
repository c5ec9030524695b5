/*
 * Identifies one pack on a trolley by its unique code, user code, GIAI and description.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ActiveVehicleTrolleyPackDTO : TransferObject
    {
        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }
    }
}
