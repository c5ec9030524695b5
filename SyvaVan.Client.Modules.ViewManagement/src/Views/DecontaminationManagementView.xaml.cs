/*
 * Code-behind for the decontamination management screen. It is exported under its name and gets
 * its view model by MEF property import.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("DecontaminationManagementView")]
    public partial class DecontaminationManagementView : UserControl
    {
        public DecontaminationManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Setting DataContext from this import makes the view model the binding source for the
        /// whole control.
        /// </summary>
        [Import]
        public IDecontaminationManagementViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
