/*
 * Starts the client as a Prism MEF application and then sets up logging and licence data when it
 * runs as a network-deployed ClickOnce install. Prism's base Run drives the startup: it builds the
 * MEF catalog from the listed module assemblies, asks the container for the shell, then shows it
 * and fills its regions. After that, log4net is configured from the application config. Under
 * ClickOnce, file appenders are moved into the deployment data directory. A LicenceId query
 * parameter from the activation URI is merged into a key~value file in that same directory.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Administration;
using SyvaVan.Client.Modules.Authorisation;
using SyvaVan.Client.Modules.Autoclave;
using SyvaVan.Client.Modules.Booking;
using SyvaVan.Client.Modules.Compliance;
using SyvaVan.Client.Modules.Despatch;
using SyvaVan.Client.Modules.IAP;
using SyvaVan.Client.Modules.LoanKit;
using SyvaVan.Client.Modules.Reporting;
using SyvaVan.Client.Modules.Stock;
using SyvaVan.Client.Modules.WashRoom;
using SyvaVan.Client.Modules.LocateRecord;
using SyvaVan.Client.Modules.Printing;
using SyvaVan.Client.Modules.Theatre;
using SyvaVan.Client.Modules.Transfer;
using SyvaVan.Client.Modules.StorageCabinet;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Transport;
using SyvaVan.Client.Modules.InventoryManagement;
using SyvaVan.Client.Modules.StockManagement;
using SyvaVan.Client.Modules.UserManagement;
using SyvaVan.Client.Modules.SettingsManagement;
using SyvaVan.Client.Modules.ImagesDocumentsManagement;
using SyvaVan.Client.Modules.ViewManagement;
using SyvaVan.Client.Modules.TheatreManagement;
using SyvaVan.Client.Modules.StockModuleManagement;
using Microsoft.Practices.Prism.Logging;
using System.ComponentModel.Composition.Hosting;
using SyvaVan.Client.Modules.Help;
using SyvaVan.Client.Modules.WorkstationManagement;
using SyvaVan.Client.Modules.BookingsManagement;
using SyvaVan.Client.Modules.CrossModule;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Repository;
using System.Deployment.Application;

namespace SyvaVan.Client
{
    public sealed class Bootstrapper : MefBootstrapper
    {

        #region Methods
        #region Public Methods
        /// <summary>
        /// The order matters: the base run finishes the whole Prism startup, including showing the
        /// shell, before any of the logging or licence steps below run.
        /// </summary>
        public override void Run(bool runWithDefaultConfiguration)
        {
            base.Run(runWithDefaultConfiguration);
            // log4net is configured only after the shell is up, so appender settings read from
            // config apply from here on.
            XmlConfigurator.Configure();

            if (ApplicationDeployment.IsNetworkDeployed)
            {
                // Only FileAppender instances are changed; other appender types keep their
                // configured targets.
                foreach (IAppender a in LogManager.GetRepository().GetAppenders())
                {
                    if (a is FileAppender)
                    {
                        // Change the file location for ClickOnce apps.
                        var asp = a as FileAppender;
                        // This is a plain string replace of the literal C:\Temp\ prefix. A path
                        // such as C:\Temp\client.log gets the data directory text in place of that
                        // prefix, and a path without the prefix is left unchanged.
                        asp.File = asp.File.Replace(@"C:\Temp\", ApplicationDeployment.CurrentDeployment.DataDirectory);
                        // log4net appenders pick up property changes only when ActivateOptions is
                        // called, so without this the new File value would not be used.
                        asp.ActivateOptions();
                    }
                }
                // Nothing is read from the URL when the application was not activated through one
                // with an ActivationUri.
                if (ApplicationDeployment.CurrentDeployment.ActivationUri != null)
                {
                    var urlParameters = System.Web.HttpUtility.ParseQueryString(ApplicationDeployment.CurrentDeployment.ActivationUri.Query);
                    if (urlParameters != null)
                    {
                        // The licence file is read and rewritten only when a LicenceId key is
                        // present in the query string, even if its value is blank.
                        if (urlParameters.Get("LicenceId") != null)
                        {
                            var keyValuePairs = new Dictionary<string, string>();
                            // Each line is split on '~', with the first part as the key and the
                            // second as the value. A line with no '~' makes a[1] throw, and a
                            // repeated key makes ToDictionary throw. If the file is missing, the
                            // merge starts from an empty dictionary.
                            if (File.Exists($@"{ApplicationDeployment.CurrentDeployment.DataDirectory}\ConnectionInformation"))
                                keyValuePairs = File.ReadAllLines($@"{ApplicationDeployment.CurrentDeployment.DataDirectory}\ConnectionInformation")
                                               .Select(l => l.Split('~'))
                                               .ToDictionary(a => a[0], a => a[1]);
                            // A blank or whitespace-only LicenceId keeps any stored value, though
                            // the file is still rewritten below. For example, ?LicenceId=%20
                            // leaves LicenceId~ABC as it was.
                            if (urlParameters.Get("LicenceId").Trim() != string.Empty)
                                keyValuePairs["LicenceId"] = urlParameters.Get("LicenceId");
                            // Entries are written back as key~value lines, the same format that is
                            // parsed above, so the other keys survive each launch.
                            var lines = keyValuePairs.Select(d => $"{d.Key}~{d.Value}").ToList();
                            // WriteAllLines replaces the whole file, creating it if it does not
                            // exist.
                            File.WriteAllLines($@"{ApplicationDeployment.CurrentDeployment.DataDirectory}\ConnectionInformation", lines);
                        }
                    }
                }
            }
        }

        private NameValueCollection GetQueryStringParameters()
        {
            // When the application is not network deployed, the caller gets an empty collection
            // rather than null.
            var nvc = new NameValueCollection();
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                nvc = System.Web.HttpUtility.ParseQueryString(ApplicationDeployment.CurrentDeployment.ActivationUri.Query);
            }
            return nvc;
        }

        #endregion

        #region Protected Methods

        protected override DependencyObject CreateShell()
        {
            // The shell comes from the MEF container, so its imports are satisfied before Prism
            // uses it.
            return this.Container.GetExportedValue<Shell>();
        }

        protected override void InitializeShell()
        {
            // The base call runs first so Prism can attach its region manager to the shell before
            // the region lookup below.
            base.InitializeShell();

            // The shell is set as the application's main window, then shown, before any views are
            // registered.
            Application.Current.MainWindow = (Window)this.Shell;
            Application.Current.MainWindow.Show();


            // RegisterViewWithRegion ties a view type to a region name, so Prism creates MainMenu
            // and LoginBar when those regions are populated.
            IRegionManager rm = RegionManager.GetRegionManager(this.Shell);
            rm.RegisterViewWithRegion("MainRegion", typeof(MainMenu));
            rm.RegisterViewWithRegion("LoginRegion", typeof(LoginBar));
        }

        protected override void ConfigureAggregateCatalog()
        {
            // The base catalog is kept, and each module's assembly is added to it so MEF can
            // discover that module's exports and module classes.
            base.ConfigureAggregateCatalog();

            // Each entry names one type only to find its assembly. The client assembly and the
            // assembly of IDispatcherService are added first, followed by the feature modules.
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Bootstrapper).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(IDispatcherService).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AuthorisationModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ReportingModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AdministrationModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(DespatchModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(IAPModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(WashRoomModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TheatreModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TransferModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AutoclaveModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ComplianceModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(StockModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TransportModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(BookingModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(LoanKitModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(StorageCabinetModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(InventoryManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(StockManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(UserManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(SettingsManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ImagesDocumentsManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ViewManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TheatreManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(StockModuleManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(HelpModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(WorkstationManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(BookingsManagementModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Modules.LocateRecord.LocateRecordModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Modules.LocateRecord.LockUnLockPackModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(CrossModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Printing).Assembly));
        }



        #endregion
        #region Public Methods

        public bool ValidateCertificate(object sender, X509Certificate cert, X509Chain chain,
        SslPolicyErrors policyErrors)
        {
            // The certificate is accepted only when the SSL policy check reports no errors. A name
            // mismatch, a chain error or a missing certificate all return false.
            return policyErrors == SslPolicyErrors.None;
        }
        #endregion
        #endregion
    }
}
