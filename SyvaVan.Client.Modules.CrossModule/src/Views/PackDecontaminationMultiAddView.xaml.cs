/*
 * Exports "PackDecontaminationMultiAddView", a UserControl whose DataContext is the imported
 * IPackDecontaminationMultiAddViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("PackDecontaminationMultiAddView")]
   public partial class PackDecontaminationMultiAddView: UserControl
   {
      public PackDecontaminationMultiAddView()
      {
         InitializeComponent();
      }

      [Import]
      public IPackDecontaminationMultiAddViewModel ViewModel
      {
         // Reads the model back by casting DataContext. The result is null before the import runs,
         // and the cast throws if DataContext holds some other type.
         get { return (IPackDecontaminationMultiAddViewModel)DataContext; }
         set { DataContext = value; }
      }
    }
}
