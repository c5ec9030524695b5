/*
 * Groups system settings by area; zero is General, the default value.
 */
namespace SyvaVan.Common.Enums
{
    public enum SystemSettingGroupEnum
    {
        General = 0,
        Email = 1,
        LoanSet = 2,
        Decontamination = 3,
        Security = 4,
        Mobile = 5
    }
}
