/*
 * Holds a RequiredFieldCountDTO in the RequiredFieldCount property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class RequiredFieldCountResponse : CustomResponse
    {
        public RequiredFieldCountDTO RequiredFieldCount { get; set; }
    }
}
