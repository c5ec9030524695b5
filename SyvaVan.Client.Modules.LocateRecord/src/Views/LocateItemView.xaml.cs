/*
 * Locate item screen, exported as "LocateItemView" so region navigation can resolve it by name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.LocateRecord.ViewModels;

namespace SyvaVan.Client.Modules.LocateRecord.Views
{
    [Export("LocateItemView")]
    public partial class LocateItemView : UserControl
    {
        public LocateItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF assigns this after construction, making the view model the DataContext.
        /// </summary>
        [Import]
        public ILocateItemViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
