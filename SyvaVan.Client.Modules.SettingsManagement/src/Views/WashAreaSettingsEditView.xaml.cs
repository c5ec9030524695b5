/*
 * MEF exports this view as WashAreaSettingsEditView; construction loads the XAML and adjusts
 * tabDetails, after which composition supplies the view model used as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("WashAreaSettingsEditView")]
  public partial class WashAreaSettingsEditView : UserControl
  {
    #region Constructor

    public WashAreaSettingsEditView()
    {
      this.InitializeComponent();
      // Must stay after InitializeComponent, since tabDetails is created by loading the XAML and
      // is unset before it.
      tabDetails.FixTabItemSizes();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IWashAreaSettingsEditViewModel ViewModel
    {
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
