using System.ComponentModel.Composition;

namespace SyvaVan.Client
{
    /// <summary>
    /// The module selection screen: the menu items of the logged-in modules and the Exit
    /// Application button. Navigated to by name ("MainMenu") and shown in MainRegion at start.
    /// </summary>
    [Export("MainMenu")]
    [Export]
    public partial class MainMenu
    {
        public MainMenu()
        {
            InitializeComponent();
        }

        [Import]
        public ShellViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
