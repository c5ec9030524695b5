using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Infrastructure.Events
{
    /// <summary>
    /// Asks the Authorisation module to show the login popup; the payload is not used.
    /// </summary>
    public sealed class LogInRequiredEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Published with true when the server reports that the database must be updated before a
    /// login can succeed.
    /// </summary>
    public sealed class LogInDatabaseUpdateEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Published with the login once the server has accepted it.
    /// </summary>
    public sealed class LoggedInEvent : CompositePresentationEvent<LoginModulesDTO>
    {
    }

    /// <summary>
    /// Published when the user logs out or switches user; the payload is not used.
    /// </summary>
    public sealed class LoggedOutEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Asks the shell to reload the module menu; published with null.
    /// </summary>
    public sealed class LoadModuleMenuEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Published with the module that has just been opened.
    /// </summary>
    public sealed class ModuleLoadedEvent : CompositePresentationEvent<ModuleEnum>
    {
    }

    /// <summary>
    /// Published when the active module is left for the main menu; the payload is not used.
    /// </summary>
    public sealed class ModuleUnloadedEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Asks the Authorisation module to show the operator scan popup for the given requirements.
    /// </summary>
    public sealed class OperatorScanRequiredEvent : CompositePresentationEvent<OperatorRequirements>
    {
    }

    /// <summary>
    /// Asks the Authorisation module to show the theatre operator scan popup.
    /// </summary>
    public sealed class TheatreOperatorScanRequiredEvent : CompositePresentationEvent<OperatorRequirements>
    {
    }

    /// <summary>
    /// Published with the operator whose scan started an operator process.
    /// </summary>
    public sealed class OperatorProcessStartedEvent : CompositePresentationEvent<OperatorPermissionsDTO>
    {
    }

    /// <summary>
    /// Published when the work an operator scan was requested for has ended; the payload is not
    /// used.
    /// </summary>
    public sealed class OperatorProcessCompleteEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Published when the operator scan popup is cancelled; the payload is not used.
    /// </summary>
    public sealed class OperatorScanCancelledEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Published when a scanned operator lacks the permissions a function needs; the payload is not
    /// used.
    /// </summary>
    public sealed class OperatorScanNotAuthorisedEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Carries session and user-control state changes between a module's views.
    /// </summary>
    public sealed class SessionUserControlEvent : CompositePresentationEvent<SessionUserControlEnum>
    {
    }

    /// <summary>
    /// Starts, stops or resets the refresh timers of the open area views.
    /// </summary>
    public sealed class RefreshTimerControlEvent : CompositePresentationEvent<RefreshTimerControlEnum>
    {
    }

    /// <summary>
    /// Asks the shell to open the help file; the payload is not used.
    /// </summary>
    public sealed class ShowHelpEvent : CompositePresentationEvent<object>
    {
    }
}
