/*
 * Binds the warning XAML to the IWarningViewModel imported by MEF by setting it as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for WarningView.xaml
    /// </summary>
    [Export("WarningView")]
    public partial class WarningView : UserControl
    {
        public WarningView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Assigned by MEF after the constructor, so bindings have no source until composition
        /// completes.
        /// </summary>
        [Import]
        public IWarningViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
