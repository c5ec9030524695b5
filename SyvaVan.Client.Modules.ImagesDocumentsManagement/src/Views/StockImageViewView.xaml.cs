/*
 * A MEF-exported control for viewing one stock image. Its imported view model becomes the
 * DataContext, so the XAML bindings show and drive that image's data.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for StockImageViewView.xaml
	/// </summary>
	[Export("StockImageViewView")]
	public partial class StockImageViewView : UserControl
	{
		public StockImageViewView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MEF assigns this after construction. Setting it rebinds the whole control to the new
		/// view model.
		/// </summary>
		[Import]
		public IStockImageViewViewModel ViewModel
		{
			set { this.DataContext = value; }
		}

		private void RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			 
		}
	}
}
