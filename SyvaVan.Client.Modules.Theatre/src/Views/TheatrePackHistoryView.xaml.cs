using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    /// <summary>
    /// Summary description for TheatrePackHistoryView.
    /// </summary>
    [Export("TheatrePackHistoryView")]
    public partial class TheatrePackHistoryView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TheatrePackHistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model that backs this view.
        /// </summary>
        [Import]
        public ITheatrePackHistoryViewModel ViewModel
        {
            // The view model is the DataContext itself, so setting either one replaces the other,
            // and the cast fails for any other DataContext type.
            get { return (ITheatrePackHistoryViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
