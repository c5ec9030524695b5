/*
 * Menu entry view for administration, ordered among other entries by its sort hint, with its
 * MEF-imported view model as the binding context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Administration.ViewModels;

namespace SyvaVan.Client.Modules.Administration.Views
{
	[Export]
	[ViewSortHint("11")]
	public partial class MenuItemView : UserControl
	{
		public MenuItemView()
		{
			InitializeComponent();
		}

		[Import]
		public IMenuItemViewModel ViewModel
		{
			set
			{
				DataContext = value;
			}
		}
	}
}
