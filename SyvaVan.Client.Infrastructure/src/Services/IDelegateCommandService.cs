/*
 * Builds Prism DelegateCommands that tie a click handler and a can-click check to one or several
 * permissions, an operator-scan flag and optionally an enabling setting. The four overloads differ
 * only in single or multiple permissions and in whether the setting is passed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Infrastructure.Services {
    public interface IDelegateCommandService {
        /// <summary>
        /// onClick receives a bool argument; canClick is the caller's own enablement check.
        /// </summary>
        DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, PermissionEnum permission, bool requireOperatorScan);

        DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, IEnumerable<PermissionEnum> permissions, bool requireOperatorScan);

        /// <summary>
        /// enablerSetting is nullable, so callers may pass null.
        /// </summary>
        DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, PermissionEnum permission, bool requireOperatorScan, SettingEnum? enablerSetting);

        DelegateCommand CreateDelegateCommand(Action<bool> onClick, Func<bool> canClick, IEnumerable<PermissionEnum> permissions, bool requireOperatorScan, SettingEnum? enablerSetting);
    }
}
