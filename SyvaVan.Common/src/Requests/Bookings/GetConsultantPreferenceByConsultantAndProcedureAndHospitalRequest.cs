using System;

namespace SyvaVan.Common.Requests.Bookings
{
    /// <summary>
    /// Finds the id of the consultant preference for one consultant, procedure and hospital.
    /// </summary>
    public sealed class GetConsultantPreferenceByConsultantAndProcedureAndHospitalRequest : CustomRequest
    {
        public Guid ConsultantId { get; set; }

        public Guid ProcedureId { get; set; }

        public Guid HospitalId { get; set; }
    }
}
