/*
 * Base for transfer objects that can be switched between active and inactive.
 */
namespace SyvaVan.Common.TransferObjects
{
    public abstract class ActivatableObject : TransferObject, IActivatableObject
    {
        public bool IsActive { get; set; }
    }
}
