/*
 * Creates Button-type ribbon controls, which always use the large image size.
 */
using SyvaVan.Client.Infrastructure.Models.Ribbon;

namespace SyvaVan.Client.Infrastructure.ViewModels.Ribbon
{
    /// <summary>
    /// A large ribbon button.
    /// </summary>
    public class ButtonViewModel : ControlViewModel
    {
        /// <summary>
        /// A null image name makes the base name the image after the label without spaces, so "Save
        /// As" gives "SaveAs".
        /// </summary>
        public ButtonViewModel(string label)
            : this(label, null)
        {
        }

        public ButtonViewModel(string label, string imageName)
            : base(ControlType.Button, label, imageName, true)
        {
        }
    }
}
