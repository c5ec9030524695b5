/*
 * Adds no members to PatientItemHistoryDTO and is sealed, so only its type sets it apart.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientItemHistoryHeaderDTO : PatientItemHistoryDTO
    {
    }
}
