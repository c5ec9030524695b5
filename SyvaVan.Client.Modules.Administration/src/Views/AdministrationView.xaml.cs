/*
 * Hosts the administration area as a named MEF export, with a new instance for each request, and
 * sets the imported view model as its data context for binding.
 */
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Administration.ViewModels;

namespace SyvaVan.Client.Modules.Administration.Views
{
	[Export("AdministrationView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class AdministrationView : UserControl
	{
		public AdministrationView()
		{
			InitializeComponent();
		}

		[Import]
		public IAdministrationViewModel ViewModel
		{
			set
			{
				DataContext = value;
			}
		}
	}
}
