/*
 * Sealed save request carrying one PatientItemNoteDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SavePatientItemNoteRequest : SaveEntityRequest<PatientItemNoteDTO> { }
}
