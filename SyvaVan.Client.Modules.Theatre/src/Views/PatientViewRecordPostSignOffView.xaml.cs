using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    /// <summary>
    /// Interaction logic for PatientViewRecordPostSignOffView.xaml
    /// </summary>
    [Export("PatientViewRecordPostSignOffView")]
    public partial class PatientViewRecordPostSignOffView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PatientViewRecordPostSignOffView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model that backs this view.
        /// </summary>
        [Import]
        public IPatientViewRecordPostSignOffViewModel ViewModel
        {
            // The view model is stored as the DataContext, so the getter casts it back and fails
            // if a different DataContext type was set.
            get { return (IPatientViewRecordPostSignOffViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
