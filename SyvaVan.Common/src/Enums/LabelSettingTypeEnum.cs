/*
 * Label setting kinds with explicit values; LB378 is zero, so it is the default for an unset
 * field.
 */
namespace SyvaVan.Common.Enums
{
    public enum LabelSettingTypeEnum
    {
        LB378 = 0,
        LB379 = 1,
        LB085 = 2,
        LB266 = 3,
        LB268 = 4,
        LB993 = 5,
        Tag = 6,
        TagWide = 7,

        // Members the client's screens of other versions name.
        AddPackItems = 8,
        AutomatedIssues = 9,
        BatchPack = 10,
        ContainerSeal = 11,
        ContainerSealJob = 12,
        Label378 = 13,
        Label379 = 14,
        /// <summary>
        /// This name begins with the letter Ø and must be written that way wherever it is used.
        /// </summary>
        Ø993ExternalStickyLabel = 15
    }
}
