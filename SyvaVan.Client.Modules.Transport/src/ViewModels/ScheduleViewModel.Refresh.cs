namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// The grid's refresh timer: a search every ScheduleRefreshSeconds while the view is active.
    /// </summary>
    public sealed partial class ScheduleViewModel
    {
        /// <summary>
        /// Created once, at the rate read from the system settings during navigation; a setting of
        /// 0 leaves the grid without automatic refresh.
        /// </summary>
        private void RefreshTimerStart()
        {
            if (_gridRefreshSeconds <= 0)
            {
                return;
            }

            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_gridRefreshSeconds * 1000, RefreshView);
            }

            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }
        }
    }
}
