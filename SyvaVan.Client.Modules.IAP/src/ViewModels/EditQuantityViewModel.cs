/*
 * Carries minimum, maximum and selected quantities as plain integers, unchecked against one
 * another and without change notification.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    public sealed class EditQuantityViewModel
    {
        public int MaxQuantity { get; set; }
        public int MinQuantity { get; set; }
        public int SelectedQuantity { get; set; }
    }
}
