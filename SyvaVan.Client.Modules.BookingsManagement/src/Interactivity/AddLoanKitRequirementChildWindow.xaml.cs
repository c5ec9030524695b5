/*
 * Code-behind for a ChildWindow dialog used to add a loan kit requirement. It loads its XAML on
 * construction and registers a ConfirmationTemplate dependency property of type DataTemplate,
 * which defaults to null.
 */
using Microsoft.Windows.Controls;
using System.Windows;
using SyvaVan.Client.Modules.BookingsManagement.Models;

namespace SyvaVan.Client.Modules.BookingsManagement.Interactivity
{
    /// <summary>
    /// Interaction logic for AddLoanKitRequirementChildWindow.xaml
    /// </summary>
    public partial class AddLoanKitRequirementChildWindow : ChildWindow
    {
        /// <summary>
        /// Initializes a new instance of the AddLoanKitRequirementChildWindow class.
        /// </summary>
        public AddLoanKitRequirementChildWindow()
        {
            // Builds the XAML content, so the window's named elements exist before it is shown.
            this.InitializeComponent();
        }

        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register(
                "ConfirmationTemplate",
                typeof(DataTemplate),
                typeof(AddLoanKitRequirementChildWindow),
                new PropertyMetadata(null));
    }
}
