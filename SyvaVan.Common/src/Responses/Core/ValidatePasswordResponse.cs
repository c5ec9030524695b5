/*
 * Unsealed CustomResponse subtype adding one IsValid flag, false unless set.
 */
namespace SyvaVan.Common.Responses.Core
{
    public class ValidatePasswordResponse : CustomResponse
    {
        public bool IsValid { get; set; }
    }
}
