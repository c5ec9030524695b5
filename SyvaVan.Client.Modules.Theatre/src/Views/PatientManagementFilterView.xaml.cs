using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    /// <summary>
    /// PatientManagementFilterView 
    /// </summary>
    [Export("PatientManagementFilterView")]
    public partial class PatientManagementFilterView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PatientManagementFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the view model that backs this view.
        /// </summary>
        [Import]
        public IPatientManagementFilterViewModel ViewModel
        {
            // Only a setter is provided, because MEF injection only needs to assign the view model
            // as the DataContext.
            set { DataContext = value; }
        }
    }
}
