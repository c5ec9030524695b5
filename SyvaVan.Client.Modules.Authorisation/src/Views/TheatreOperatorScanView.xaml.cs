/*
 * Code-behind that lets MEF create this user control by its contract name and inject its view
 * model, which is exposed to XAML only through the data context.
 */
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Authorisation.Views
{
    [Export("TheatreOperatorScanView")]
    public partial class TheatreOperatorScanView : UserControl
    {
        /// <summary>
        /// Initalises a new instance of the <see cref="TheatreOperatorScanView"/> class.
        /// </summary>
        public TheatreOperatorScanView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matched by its interface type from the container.
        /// </summary>
        [Import]
        public ITheatreOperatorScanViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
