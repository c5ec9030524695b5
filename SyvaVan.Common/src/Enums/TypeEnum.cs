/*
 * Has one member, Warning, at zero, so every default value is Warning.
 */
namespace SyvaVan.Common.Enums
{
    public enum TypeEnum
    {
        Warning = 0
    }
}
