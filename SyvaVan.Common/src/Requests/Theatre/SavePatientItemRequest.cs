/*
 * Sealed save request carrying one PatientItemDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SavePatientItemRequest : SaveEntityRequest<PatientItemDTO> { }
}
