/*
 * Sealed save request carrying one PatientTheatreDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SavePatientTheatreRequest : SaveEntityRequest<PatientTheatreDTO> { }
}
