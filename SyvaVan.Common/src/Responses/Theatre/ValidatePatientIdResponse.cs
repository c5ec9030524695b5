/*
 * Returns a patient id validation result in its own Entity property, not through EntityResponse.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class ValidatePatientIdResponse : CustomResponse
    {
        public ValidatePatientIdDTO Entity { get; set; }
    }
}
