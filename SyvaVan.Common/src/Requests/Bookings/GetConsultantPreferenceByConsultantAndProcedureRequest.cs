using System;

namespace SyvaVan.Common.Requests.Bookings
{
    /// <summary>
    /// Finds the consultant preference for one consultant and procedure, narrowed by hospital and
    /// variant where they are given.
    /// </summary>
    public sealed class GetConsultantPreferenceByConsultantAndProcedureRequest : CustomRequest
    {
        public Guid ConsultantId { get; set; }

        public Guid ProcedureId { get; set; }

        /// <summary>
        /// The hospital; null when the check is not for one hospital.
        /// </summary>
        public Guid? TransferPointId { get; set; }

        public string Variant { get; set; }
    }
}
