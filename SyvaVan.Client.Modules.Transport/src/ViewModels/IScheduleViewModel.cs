/*
 * Contract of the daily transport schedule screen. It extends the schedule search results with a
 * settable date, the loaded schedule rows, commands for the schedule's actions, read-only
 * permission flags and an interaction request for edit choices.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Interface for the view model of the day's transport schedule
    /// </summary>
    public interface IScheduleViewModel : ISearchResultsViewModel<ScheduleFilterDTO, ViewScheduleHeaderDTO>
    {
        string Title { get; }
        string LocationHeader { get; }
        /// <summary>
        /// Settable, unlike the other members, so the view can change the day shown.
        /// </summary>
        DateTime ScheduleDate { get; set; }
        ObservableCollection<ViewScheduleHeaderDTO> Schedules { get; }

        ICommand AddScheduleCommand { get; }
        ICommand EditScheduleCommand { get; }
        ICommand JobRequestsCommand { get; }
        ICommand CancelJobCommand { get; }
        ICommand ActiveTrolleysCommand { get; }
        ICommand ActiveVehiclesCommand { get; }
        ICommand VehicleCheckHistoryCommand { get; }
        ICommand VehicleCheckForRouteCommand { get; }
        ICommand RefreshCommand { get; }

        /// <summary>
        /// Read-only flags the view can bind to; which command or area each one governs is left to
        /// the implementing view model.
        /// </summary>
        bool IsScheduleAllowed { get; }
        bool IsAddScheduleAllowed { get; }
        bool IsEditScheduleAllowed { get; }
        bool IsManageAllowed { get; }
        bool IsJobRequestsAllowed { get; }
        bool IsCancelJobAllowed { get; }
        bool IsLocateAllowed { get; }
        bool IsActiveTrolleysAllowed { get; }
        bool IsActiveVehiclesAllowed { get; }
        bool IsReportsAllowed { get; }
        bool IsVehicleCheckAllowed { get; }

        /// <summary>
        /// Raised to ask whether an edit changes this slot only or all future routes.
        /// </summary>
        IInteractionRequest EditScheduleRequest { get; }
    }
}
