/*
 * Returns a single boolean IsValid result on a CustomResponse.
 */
namespace SyvaVan.Common.Responses.External
{
    public sealed class ExternalMachineValidationResponse : CustomResponse
    {
        public bool IsValid { get; set; }
    }
}
