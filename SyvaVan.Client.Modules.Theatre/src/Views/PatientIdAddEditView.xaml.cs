/*
 * Code-behind for a control exported to MEF as "PatientIdAddEditView". The imported view model
 * becomes its DataContext, so the XAML binds to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("PatientIdAddEditView")]
    public partial class PatientIdAddEditView : UserControl
    {
        public PatientIdAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IPatientIdAddEditViewModel ViewModel
        {
            // The property is write-only, so the view model is reachable only through DataContext.
            set { DataContext = value; }
        }
    }
}
