/*
 * Sealed BooleanResponse subtype declaring no members of its own.
 */
namespace SyvaVan.Common.Responses.Core
{
    public sealed class ValidateEmailWhitelistResponse : BooleanResponse
    {
    }
}
