/*
 * A WPF user control that MEF exports under a string contract name. When composed, MEF sets the
 * imported ViewModel property, which stores the view model as the control's DataContext so the
 * XAML bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Windows;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for CostAdjustmentManagementView.xaml
	/// </summary>
	[Export("CostAdjustmentManagementView")]

	public partial class CostAdjustmentManagementView : UserControl
	{

		public CostAdjustmentManagementView()
		{
			this.InitializeComponent();

		}


        [Import]
        public ICostAdjustmentManagementViewModel ViewModel
        {
            get
            {
                // The getter reads back whatever DataContext holds: a null DataContext gives null,
                // and an object of any other type makes this cast throw.
                return (ICostAdjustmentManagementViewModel)this.DataContext;
            }
			set
			{
                this.DataContext = value;
			}
        }
	}
}
