/*
 * View for choosing quick issue locations, exported under the name SelectQuickIssueLocationView;
 * MEF imports its view model into a write-only property that sets DataContext.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("SelectQuickIssueLocationView")]
  public partial class SelectQuickIssueLocationView : UserControl
  {
    [Import]
    public ISelectQuickIssueLocationViewModel ViewModel
    {
      set { DataContext = value; }
    }

    public SelectQuickIssueLocationView()
    {
      InitializeComponent();
    }
  }
}
