/*
 * A XAML user control that MEF exports as "TheatreProductManagementView". It binds to whichever
 * view model MEF supplies through the import below.
 */
using System.Windows.Controls;
using System.Windows.Markup;

using Microsoft.Practices.Prism.Logging;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
	[Export("TheatreProductManagementView")]
	public partial class TheatreProductManagementView : UserControl
	{
		#region Constructor
		public TheatreProductManagementView()
		{
			this.InitializeComponent();
		}

		#endregion
		#region Imports
		/// <summary>
		/// MEF assigns the view model after the constructor. The setter only stores it in
		/// DataContext, so the bindings pick it up from that point on.
		/// </summary>
		[Import]
		public ITheatreProductManagementViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
