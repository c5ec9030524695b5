/*
 * SLA status states: None is 0 and the default, Set is 1, Active is 2.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackSLAStatusEnum
    {
        None,
        Set,
        Active
    }
}
