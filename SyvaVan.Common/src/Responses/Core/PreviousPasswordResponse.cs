/*
 * Unsealed BooleanResponse subtype declaring no members; derived types are allowed.
 */
namespace SyvaVan.Common.Responses.Core
{
    public class PreviousPasswordResponse: BooleanResponse
    {

       
    }
}
