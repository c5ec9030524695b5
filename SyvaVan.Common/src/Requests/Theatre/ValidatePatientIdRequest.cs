/*
 * Custom request that carries a single patient id string to its handler.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class ValidatePatientIdRequest : CustomRequest {
        public string PatientId {get;set;}
    }
}
