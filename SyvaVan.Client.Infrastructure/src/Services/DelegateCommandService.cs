/*
 * Three overloads turn a single permission into a one-element array and pass a null enabler
 * setting, so every command is built by the five-argument overload. That overload fixes the
 * permission list once, then gives the DelegateCommand an execute delegate that either hands the
 * check to an operator scan or checks the current operator at once, and a can-execute delegate
 * that combines canClick with the optional boolean setting.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism.Commands;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Builds commands guarded by operator permissions. With requireOperatorScan the operator is
    /// asked to scan and the scan's outcome is passed to onClick; otherwise onClick gets whether
    /// the operator already scanned holds every permission (PermissionEnum.None needs none).
    /// </summary>
    [Export(typeof(IDelegateCommandService))]
    public sealed class DelegateCommandService : IDelegateCommandService
    {
        private readonly IAuthorizationService _authorizationService;
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public DelegateCommandService(IAuthorizationService authorizationService, ISettingsService settingsService)
        {
            _authorizationService = authorizationService;
            _settingsService = settingsService;
        }

        public DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, PermissionEnum permission, bool requireOperatorScan)
        {
            return CreateDelegateCommand(onClick, canClick, new[] { permission }, requireOperatorScan, null);
        }

        public DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, IEnumerable<PermissionEnum> permissions, bool requireOperatorScan)
        {
            return CreateDelegateCommand(onClick, canClick, permissions, requireOperatorScan, null);
        }

        public DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, PermissionEnum permission, bool requireOperatorScan, SettingEnum? enablerSetting)
        {
            return CreateDelegateCommand(onClick, canClick, new[] { permission }, requireOperatorScan, enablerSetting);
        }

        /// <summary>
        /// The command can run when canClick allows it and, if an enabler setting is named, that
        /// setting is on.
        /// </summary>
        public DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, IEnumerable<PermissionEnum> permissions, bool requireOperatorScan, SettingEnum? enablerSetting)
        {
            // A null list becomes empty, and ToArray takes a copy at creation, so later changes to
            // the caller's collection do not affect the command.
            PermissionEnum[] required = (permissions ?? Enumerable.Empty<PermissionEnum>()).ToArray();

            // A null canClick counts as allowed. A null enablerSetting skips the setting check
            // entirely.
            return new DelegateCommand(
                () =>
                {
                    if (requireOperatorScan)
                    {
                        // onClick is passed on as the scan's callback, so the value it receives
                        // comes from however the authorization service handles that scan.
                        _authorizationService.RaiseOperatorScanRequest(new OperatorRequirements
                        {
                            PermissionsRequired = required,
                            Callback = onClick
                        });
                    }
                    else
                    {
                        // For {None, X}, None always passes and X depends on HasPermission, so the
                        // result is false if X is missing. An empty list makes All true, so
                        // onClick(true).
                        onClick(required.All(p => p == PermissionEnum.None || _authorizationService.HasPermission(p)));
                    }
                },
                () => (canClick == null || canClick())
                      && (!enablerSetting.HasValue || _settingsService.GetBooleanSetting(enablerSetting.Value)));
        }
    }
}
