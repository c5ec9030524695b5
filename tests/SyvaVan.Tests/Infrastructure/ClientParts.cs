using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Tests.Infrastructure
{
    /// <summary>
    /// The client's real parts composed by MEF as the Bootstrapper composes them: the services a
    /// screen imports, the Prism stub's event aggregator and region manager (with the regions
    /// named), the MEF service locator, and the parts under test.
    /// </summary>
    public sealed class ClientParts
    {
        /// <summary>
        /// The services every NavigationAwareViewModel imports.
        /// </summary>
        public static readonly Type[] ScreenServices =
        {
            typeof(DispatcherService), typeof(AuthorizationService), typeof(SettingsService),
            typeof(PrinterService), typeof(TimerService), typeof(SoundPlayerService)
        };

        public ClientParts(Type[] parts, params string[] regionNames)
        {
            Container = new CompositionContainer(new TypeCatalog(ScreenServices.Concat(parts)));
            Container.ComposeExportedValue<IEventAggregator>(Events);
            Container.ComposeExportedValue<IRegionManager>(Regions);
            foreach (var name in regionNames)
            {
                Regions.Regions.Add(new SingleActiveRegion { Name = name });
            }

            var locator = new MefServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => locator);

            // The client's response cache lives for the process: each test starts without it.
            Get<IDispatcherService>().Invalidate("SiteSettingsClient");
            Get<IDispatcherService>().Invalidate("LookupsClient");
        }

        public CompositionContainer Container { get; private set; }

        public EventAggregator Events { get; } = new EventAggregator();

        public RegionManager Regions { get; } = new RegionManager();

        public IAuthorizationService Authorization
        {
            get { return Container.GetExportedValue<IAuthorizationService>(); }
        }

        public T Get<T>()
        {
            return Container.GetExportedValue<T>();
        }

        /// <summary>
        /// The views and view models the named region holds.
        /// </summary>
        public object[] ViewsIn(string regionName)
        {
            return Regions.Regions[regionName].Views.Cast<object>().ToArray();
        }

        /// <summary>
        /// Exports the view model under a view name, so navigations to that name reach it, as they
        /// reach the view whose DataContext it is; a stand-in view when none is given.
        /// </summary>
        public T AddView<T>(string viewName, T view)
        {
            Container.ComposeExportedValue<object>(viewName, view);
            return view;
        }

        public NavigationRecorder AddView(string viewName)
        {
            return AddView(viewName, new NavigationRecorder());
        }

        /// <summary>
        /// Navigates the region to the exported part of that name, as a view names it.
        /// </summary>
        public void Navigate(string regionName, string target)
        {
            NavigationResult result = null;
            Regions.RequestNavigate(regionName, new Uri(target, UriKind.Relative), r => result = r);
            if (result.Result != true)
            {
                throw new InvalidOperationException("Navigation to " + target + " failed.", result.Error);
            }
        }
    }

    /// <summary>
    /// A view a navigation can reach; keeps the context of every navigation to it.
    /// </summary>
    public sealed class NavigationRecorder : INavigationAware
    {
        public List<NavigationContext> NavigatedTo { get; } = new List<NavigationContext>();

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            NavigatedTo.Add(navigationContext);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }

    public static class ClientPartsScreens
    {
        /// <summary>
        /// A screen whose constructor builds WPF types Mono cannot load, made without that
        /// constructor: its base class's constructor runs and MEF composes its imports; the
        /// commands the constructor would build do nothing.
        /// </summary>
        public static T WithoutItsConstructor<T>(this ClientParts parts)
        {
            var screen = (T)FormatterServices.GetUninitializedObject(typeof(T));
            typeof(T).BaseType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(screen, null);
            parts.Container.SatisfyImportsOnce(screen);
            foreach (var command in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(DelegateCommand)))
            {
                command.SetValue(screen, new DelegateCommand(() => { }));
            }
            return screen;
        }
    }
}
