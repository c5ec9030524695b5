using System.Windows;
using System.Globalization;
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            //This fixes the date problem in text boxes etc. due changing to UK date format under Windows 10
            //See http://stackoverflow.com/questions/3286175/how-do-i-change-the-datepicker-format/5219171#5219171
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
        }

        [System.STAThread]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            SplashScreen splashScreen = new SplashScreen("resources/hesplashscreen.png");
            splashScreen.Show(true);
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

    }
}
