using System.Windows.Controls;
using System.Windows.Markup;

using Microsoft.Practices.Prism.Logging;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
	[Export("TheatreManagementView")]
	public partial class TheatreManagementView : UserControl
	{
		#region Constructor
		/// <summary>
		/// A XAML user control that MEF exports as "TheatreManagementView", which binds to the view
		/// model that MEF imports.
		/// </summary>
		public TheatreManagementView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF sets this after the constructor. Placing the value in DataContext binds the whole
		/// control, including any nested regions that inherit it.
		/// </summary>
		[Import]
		public ITheatreManagementViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
