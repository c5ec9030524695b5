/*
 * A XAML user control that MEF exports as "TheatreProductAddEditView". MEF's imported view model
 * becomes its binding source.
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
	[Export("TheatreProductAddEditView")]
	public partial class TheatreProductAddEditView : UserControl
	{
		#region Constructor
		public TheatreProductAddEditView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF fills this after InitializeComponent has run. Until the setter assigns DataContext,
		/// the controls have nothing to bind to.
		/// </summary>
		[Import]
		public ITheatreProductAddEditViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
