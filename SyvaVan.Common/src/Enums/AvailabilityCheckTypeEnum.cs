/*
 * Availability check kinds without explicit values, so each takes its declared position from 0 to
 * 7; inserting or reordering members changes any stored number.
 */
namespace SyvaVan.Common.Enums
{
    public enum AvailabilityCheckTypeEnum
    {
        CheckAlternativeItemHospitalStock,
        CheckAlternativeItemOtherHospital,
        CheckPreferredItemCompressLeadTime,
        CheckAlternativeItemCompressLeadTimeHospitalStock,
        CheckAlternativeItemCompressLeadTimeOtherHospital,
        CheckPreferredItemAssignPriority,
        CheckAlternativeItemAssignPriorityHospitalStock,
        CheckAlternativeItemAssignPriorityOtherHospital
    }
}
