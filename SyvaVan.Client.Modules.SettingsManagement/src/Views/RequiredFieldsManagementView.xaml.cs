/*
 * MEF exports this view as RequiredFieldsManagementView and, after construction, assigns the
 * imported view model as the DataContext for its XAML bindings.
 */
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("RequiredFieldsManagementView")]
  public partial class RequiredFieldsManagementView : UserControl
  {
    #region Constructor

    public RequiredFieldsManagementView()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IRequiredFieldsManagementViewModel ViewModel
    {
      // Write-only; the view model is held only in DataContext, which the XAML bindings read.
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
