/*
 * A XAML user control that MEF exports under the contract name "TheatreAddEditView"; its only
 * behaviour is to take the view model MEF imports and use it as its binding source.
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
	[Export("TheatreAddEditView")]
	public partial class TheatreAddEditView : UserControl
	{
		#region Constructor
		public TheatreAddEditView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF sets this after the constructor has run. Assigning the value to DataContext is what
		/// makes the XAML bindings resolve against it.
		/// </summary>
		[Import]
		public ITheatreAddEditViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
