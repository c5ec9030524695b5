using System.ComponentModel.Composition;

namespace SyvaVan.Client
{
    /// <summary>
    /// The bar above the main region that holds the login information view.
    /// </summary>
    [Export]
    public partial class LoginBar
    {
        public LoginBar()
        {
            InitializeComponent();
        }
    }
}
