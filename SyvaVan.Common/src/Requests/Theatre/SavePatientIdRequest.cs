/*
 * Sealed save request carrying one PatientIdDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SavePatientIdRequest : SaveEntityRequest<PatientIdDTO> { }
}
