/*
 * Binds the XAML of this control to the IMissingPackDetailViewModel that MEF imports, with no
 * further logic in code-behind.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for MissingPackDetailView.xaml
    /// </summary>
    [Export("MissingPackDetailView")]
    public partial class MissingPackDetailView : UserControl
    {
        public MissingPackDetailView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF assigns this during composition; until then DataContext is whatever the control
        /// inherits from its parent.
        /// </summary>
        [Import]
        public IMissingPackDetailViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
