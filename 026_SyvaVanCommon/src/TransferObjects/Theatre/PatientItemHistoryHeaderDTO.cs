using System.ComponentModel.DataAnnotations;
using Validation;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    /// <summary>
    /// List form of the patient item history.
    /// </summary>
    public sealed class PatientItemHistoryHeaderDTO : PatientItemHistoryDTO
    {
    }
}
