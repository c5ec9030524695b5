/*
 * Code-behind for a user control exported to MEF under a string contract name, whose imported view
 * model becomes the data context for its XAML bindings.
 */
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Authorisation.Views
{
    [Export("DatabaseUpdateView")]
    public partial class DatabaseUpdateView : UserControl
    {
        /// <summary>
        /// Initalises a new instance of the <see cref="DatabaseUpdateView"/> class.
        /// </summary>
        public DatabaseUpdateView()
        {
            InitializeComponent();
        }

        [Import]
        public IDatabaseUpdateViewModel ViewModel
        {
            // Write-only; the view model is kept only as the DataContext.
            set { this.DataContext = value; }
        }
    }
}
