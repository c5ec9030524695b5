/*
 * Loads the XAML and, once MEF satisfies the import, makes the IInspectionViewModel the
 * DataContext for every binding in the view.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for InspectionView.xaml
    /// </summary>
    [Export("InspectionView")]
    public partial class InspectionView : UserControl
    {
        public InspectionView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This property has no getter, so the view model can be read back only through
        /// DataContext.
        /// </summary>
        [Import]
        public IInspectionViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
