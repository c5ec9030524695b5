using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.Ribbon;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Infrastructure.Modules
{
    /// <summary>
    /// Base of a module's ribbon menu: the subclass supplies the tabs, and its buttons get
    /// commands that open a view in ViewRegionName once the operator's permissions allow it.
    /// </summary>
    public abstract class ModuleMenuService
    {
        [Import]
        public IDelegateCommandService DelegateCommandService { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The region the menu's views open in.
        /// </summary>
        public virtual string ViewRegionName
        {
            get { return "MainRegion"; }
        }

        public abstract IList<TabViewModel> GetAvailableTabs();

        /// <summary>
        /// A command that opens the view with no permission check.
        /// </summary>
        protected ICommand CreateDefaultCommand(string viewName)
        {
            return new Microsoft.Practices.Prism.Commands.DelegateCommand(() => NavigateToView(viewName, null));
        }

        protected ICommand CreateDefaultCommand(string viewName, PermissionEnum permission, bool requireOperatorScan, UriQuery query = null)
        {
            return CreateDefaultCommand(viewName, new List<PermissionEnum> { permission }, requireOperatorScan, query);
        }

        /// <summary>
        /// A command that opens the view (with the query) when the operator holds every
        /// permission; otherwise the user is told access is denied.
        /// </summary>
        protected ICommand CreateDefaultCommand(string viewName, IList<PermissionEnum> permissions, bool requireOperatorScan, UriQuery query = null)
        {
            return DelegateCommandService.CreateDelegateCommand(
                allowed =>
                {
                    if (allowed)
                    {
                        NavigateToView(viewName, query);
                    }
                    else
                    {
                        EventAggregator.GetEvent<ShowNotifcationEvent>().Publish(new ShowNotificationEventArgs
                        {
                            Type = NotificationTypeEnum.Warning,
                            Title = "Access Denied",
                            Content = "You do not have sufficient permissions to access this function",
                            OKButtonCaption = "OK",
                            Callback = () => { }
                        });
                    }
                },
                () => true,
                permissions,
                requireOperatorScan);
        }

        private void NavigateToView(string viewName, UriQuery query)
        {
            string target = viewName + (query != null ? query.ToString() : string.Empty);
            RegionManager.RequestNavigate(ViewRegionName, new Uri(target, UriKind.Relative));
        }
    }
}
