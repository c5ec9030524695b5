/*
 * Code-behind for the main workstation management screen, exported under
 * "WorkstationManagementView". Its view model property can be both set by MEF and read back.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for WorkstationManagementView.xaml
    /// </summary>
    [Export("WorkstationManagementView")]
    public partial class WorkstationManagementView : UserControl
    {
        public WorkstationManagementView()
        {
            this.InitializeComponent();
        }

        #region Composition Properties
        [Import]
        public IWorkstationManagementViewModel ViewModel
        {
            get
            {
                // The getter casts DataContext directly. It returns null when DataContext is
                // unset, and throws InvalidCastException if DataContext holds some other type.
                return (IWorkstationManagementViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
