/*
 * Code-behind for the packs-in-area filter view, exported under its contract name; MEF injects the
 * view model through a set-only property that simply becomes the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Despatch.ViewModels;

namespace SyvaVan.Client.Modules.Despatch.Views
{
    /// <summary>
    /// Interaction logic for DespatchPacksInAreaFilterView.xaml
    /// </summary>
    [Export("DespatchPacksInAreaFilterView")]
    public partial class DespatchPacksInAreaFilterView : UserControl
    {
        public DespatchPacksInAreaFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchPacksInAreaFilterViewModel ViewModel
        {
            set 
            { 
                this.DataContext = value; 
            }
        }
    }
}
