/*
 * Routes authorisation prompts to views as a Prism module. Initialize subscribes to three events,
 * each navigating a fixed view into PopupRegion. It then puts the login info bar into
 * LoginBarRegion and opens the login popup.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.Authorisation
{
    [ModuleExport(typeof(AuthorisationModule))]
    public class AuthorisationModule : Module
    {   
        public override void Initialize()
        {
            EventAggregator.GetEvent<LogInRequiredEvent>().Subscribe(e => ShowLoginView());
            EventAggregator.GetEvent<OperatorScanRequiredEvent>().Subscribe(e => ShowOperatorScanView());
            EventAggregator.GetEvent<TheatreOperatorScanRequiredEvent>().Subscribe(e => ShowTheatreOperatorScanView());

            // Startup shows both views once. Later login popups come only from LogInRequiredEvent,
            // and operator scan popups appear only when their events are published.
            ShowLoginInfoView();
            ShowLoginView();
        }

        private void ShowLoginInfoView()
        {
            RegionManager.RequestNavigate("LoginBarRegion", "LoginInfoView");
        }

        private void ShowLoginView()
        {
            RegionManager.RequestNavigate("PopupRegion", "LoginView");
        }

        private void ShowOperatorScanView()
        {
            RegionManager.RequestNavigate("PopupRegion", "OperatorScanView");
        }

        private void ShowTheatreOperatorScanView()
        {
            RegionManager.RequestNavigate("PopupRegion", "TheatreOperatorScanView");
        }
    }
}
