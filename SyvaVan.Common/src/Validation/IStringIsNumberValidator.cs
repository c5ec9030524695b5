/*
 * A single check returning whether a given string holds a number.
 */
namespace SyvaVan.Common.Validation
{
    public interface IStringIsNumberValidator
    {
        bool IsStringANumber(string context);
    }
}
