/*
 * Offers both a list of PackValidationDTO results and a single PackValidationDTO, and either may
 * be left null by the sender.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackDecontaminationValidationResponse : CustomResponse
    {
        public List<PackValidationDTO> PackValidationList { get; set; }

        public PackValidationDTO PackValidation { get; set; }
    }
}
