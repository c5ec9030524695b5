/*
 * Decides, from a washer's status, the wash area mode and the washer's unload-to-wash-area flag,
 * whether to open the load popup, the unload popup, a load-or-unload choice dialog, or a
 * notification. LoadUnloadWasher holds the decision table; the choice dialog and the direct
 * branches all end in OpenLoadUnloadScreen, which picks the view and the permission the scanned
 * operator must hold. The override check reads a system setting on each call.
 */
namespace SyvaVan.Client.Modules.WashRoom.Services
{
    using System;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Washer;

    [Export(typeof(IWasherLoadUnloadService))]
    public sealed class WasherLoadUnloadService : NavigationAwareViewModel, IWasherLoadUnloadService
    {
        public void LoadUnloadWasher(WasherHeaderDTO washer, bool anyUltrasonicWashers)
        {
            // A null washer is ignored silently.
            if (washer == null)
            {
                return;
            }

            // Inactive is checked before out of service, so a washer that is both reports only
            // that it is not active.
            if (!washer.IsActive)
            {
                this.RaiseNotificationRequest(washer.Name, string.Format("Washer is not Active"));
                return;
            }

            if (washer.OutOfService)
            {
                this.RaiseNotificationRequest(washer.Name, string.Format("Washer is Out Of Service"));
                return;
            }

            switch (washer.Status)
            {
                // These statuses only allow loading, and only in Load, Manual or Both mode; Unload
                // mode gets a message.
                case TrackedEntityStatusEnum.Requested:
                case TrackedEntityStatusEnum.Arrived:
                case TrackedEntityStatusEnum.Unloading:
                case TrackedEntityStatusEnum.Available:
                case TrackedEntityStatusEnum.Loaded:
                    if (AuthorizationService.WashAreaMode == WashAreaModeEnum.Load
                    || AuthorizationService.WashAreaMode == WashAreaModeEnum.Manual
                    || AuthorizationService.WashAreaMode == WashAreaModeEnum.Both)
                    {
                        this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, false);
                    }
                    else
                    {
                        this.RaiseNotificationRequest("Load Washer", string.Format("The Load Washer function is not enabled for this area"));
                    }
                    break;

                // A departed washer can only be unloaded. Load mode opens the unload popup
                // directly, Manual mode needs the override, and Unload mode opens it only without
                // the override, since with it the washer unloads back to the wash area. Both mode
                // has no case here, so nothing happens.
                case TrackedEntityStatusEnum.Departed:
                    switch (AuthorizationService.WashAreaMode)
                    {
                        case WashAreaModeEnum.Load:
                            this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, true);
                            break;

                        case WashAreaModeEnum.Manual:
                            if (OverrideLoginLoadUnloadSetting(washer))
                            {
                                this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, true);
                            }
                            else
                            {
                                this.RaiseNotificationRequest("Unload Washer", string.Format("The Unload Washer function is not enabled for this area"));
                            }
                            break;

                        case WashAreaModeEnum.Unload:
                            if (OverrideLoginLoadUnloadSetting(washer))//if Unload to Wash Area
                            {
                                this.RaiseNotificationRequest("Unload Washer", string.Format("The Unload Washer function is not available for this washer as it unloads back to the Wash Area"));
                            }
                            else
                            {
                                this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, true);
                            }
                            break;
                    }
                    break;

                // A loading or running washer may still take items. Load and Both modes always ask
                // the operator; Manual mode asks only with the override and otherwise opens the
                // load popup; Unload mode follows the same rules as for Departed.
                case TrackedEntityStatusEnum.Loading:
                case TrackedEntityStatusEnum.Running:
                    if (AuthorizationService.WashAreaMode == WashAreaModeEnum.Load
                    || AuthorizationService.WashAreaMode == WashAreaModeEnum.Both)
                    {
                        this.TunnelWasherLoadUnloadChoice(washer, anyUltrasonicWashers);
                    }
                    else //Manual / Unload Only
                    {
                        if (AuthorizationService.WashAreaMode == WashAreaModeEnum.Manual)
                        {
                            if (OverrideLoginLoadUnloadSetting(washer))
                            {
                                this.TunnelWasherLoadUnloadChoice(washer, anyUltrasonicWashers);
                            }
                            else
                            {
                                this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, false);
                            }
                        }
                        else if (AuthorizationService.WashAreaMode == WashAreaModeEnum.Unload)
                        {
                            if (OverrideLoginLoadUnloadSetting(washer)) //If Unload to wash area
                            {
                                this.RaiseNotificationRequest("Unload Washer", string.Format("The Unload Washer function is not available for this washer as it will unload to the Wash Area"));
                            }
                            else
                            {
                                this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, true);
                            }
                        }
                    }

                    break;

                // Any status not listed above is shown by its description in a notification.
                default: this.RaiseNotificationRequest("Unable to action request", string.Format("Unable to proceed as washer is at status {0}", washer.StatusDescr));
                    break;
            }
        }

        /// <summary>
        /// Shows a three-button dialog; the callback gets 1 for Load More Items, 2 for Unload
        /// Items, and any other value, such as Cancel, opens nothing.
        /// </summary>
        private void TunnelWasherLoadUnloadChoice(WasherHeaderDTO washer, bool anyUltrasonicWashers)
        {
            var message = String.Format("The tunnel washer '{0}' has chambers available.{1}{1}Do you want to load more items into the washer?", washer.Name, Environment.NewLine);
            this.RaiseLoadUnloadConfirmRequest("Loading Washer?", message, "_Load More Items", "_Unload Items", "_Cancel", (confirmed) =>
            {
                if (confirmed == 1)
                {
                    this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, false);
                }
                else if (confirmed == 2)
                {
                    this.OpenLoadUnloadScreen(washer, anyUltrasonicWashers, true);
                }
            });
        }

        /// <summary>
        /// True only when the washer unloads to the wash area and the on-screen login override
        /// setting is on; e.g. UnloadToWashArea true with the setting off returns false.
        /// </summary>
        private bool OverrideLoginLoadUnloadSetting(WasherHeaderDTO washer)
        {
            //Only override the wash rooms wash area mode if.  Unloading means setting on washer is Unload Back to Wash Room and setting "on screen login override" is on
            if (washer.UnloadToWashArea && SettingService.GetBooleanSetting(SettingEnum.System_OnScreenLoginOverrideWashRoom))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes the washer Id, machine type and ultrasonic flag as query parameters and opens
        /// WasherUnloadView or WasherLoadView in the popup region behind an operator scan.
        /// </summary>
        private void OpenLoadUnloadScreen(WasherHeaderDTO washer, bool anyUltrasonicWashers, bool isUnloading)
        {
            var queryString = new UriQuery();
            queryString.Add("id", washer.Id.ToString());
            queryString.Add("MachineType", washer.TypeEnum.ToString());
            queryString.Add("AnyUltrasonic", anyUltrasonicWashers.ToString());
            string view = "WasherLoadView";
            if (isUnloading)
            {
                view = "WasherUnloadView";
            }

            this.NavigateToViewWithOperatorScan("PopupRegion", view, GetLoadUnloadPermission(isUnloading, washer.UnloadToWashArea), queryString);
        }

        /// <summary>
        /// Loading needs WashAreaLoad; unloading needs WasherUnload when the washer unloads to the
        /// wash area and WashAreaUnload otherwise. The array always holds exactly one permission,
        /// and the None start value is always overwritten.
        /// </summary>
        private PermissionEnum[] GetLoadUnloadPermission(bool isUnloading, bool unloadToWashArea)
        {
            var permissionEnum = PermissionEnum.None;
            if (isUnloading)
            {
                permissionEnum = unloadToWashArea ? PermissionEnum.WasherUnload : PermissionEnum.WashAreaUnload;
            }
            else
            {
                permissionEnum = PermissionEnum.WashAreaLoad;
            }
            return new[] { permissionEnum };
        }

        /// <summary>
        /// Publishes the dialog request as a ShowLoadUnloadEvent carrying the captions and the
        /// callback that receives the chosen button number.
        /// </summary>
        private void RaiseLoadUnloadConfirmRequest(string title, string content, string loadCaption, string unloadCaption, string cancelCaption, Action<int> callback)
        {
            EventAggregator.GetEvent<ShowLoadUnloadEvent>().Publish(new ShowLoadUnloadEventArgs
            {
                Title = title,
                Content = content,
                LoadCaption = loadCaption,
                UnloadCaption = unloadCaption,
                CancelCaption = cancelCaption,
                CallbackWithConfirmation = callback
            });
        }
    }
}
