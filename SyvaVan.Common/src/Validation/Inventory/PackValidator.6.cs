using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed partial class PackValidator : AbstractValidator<PackFullDTO>
    {
    }
}
