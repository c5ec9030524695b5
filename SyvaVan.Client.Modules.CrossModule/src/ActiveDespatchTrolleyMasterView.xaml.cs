using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.CrossModule
{
  /// <summary>
  /// Interaction logic for ActiveDespatchTrolleyMasterView.xaml
  /// </summary>
  [Export(typeof(IActiveDespatchTrolleyMasterView))]
  public partial class ActiveDespatchTrolleyMasterView : UserControl, IActiveDespatchTrolleyMasterView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveDespatchTrolleyMasterView" /> class.
    /// </summary>
    public ActiveDespatchTrolleyMasterView()
    {
      // The view is exported by its interface through MEF, so the region and navigation code
      // resolves it by IActiveDespatchTrolleyMasterView.
      this.InitializeComponent();
    }
  }
}
