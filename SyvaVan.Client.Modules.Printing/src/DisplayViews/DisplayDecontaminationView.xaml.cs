/*
 * Code-behind for a user control exported by MEF; composition sets its DataContext through the
 * write-only ViewModel import.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Printing.DisplayViewModels;

namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
	[Export("DisplayDecontaminationView")]
	public partial class DisplayDecontaminationView : UserControl
	{
		public DisplayDecontaminationView()
		{
			InitializeComponent();
		}

		[Import]
		public IDisplayDecontaminationViewModel ViewModel
		{
			set { DataContext = value; }
		}
	}
}
