/*
 * Edits the rank of one availability check shown in a popup. The base class drives navigation:
 * OnNavigatedToView reads the MaxRank parameter, and OnNavigateToViewForEditing fetches the record
 * by id, makes the response entity the Model, then calls the callback. Rank reads and writes
 * straight through to Model, and Description is read-only. Saving sends the whole Model back, then
 * clears the dirty flag and navigates back.
 */
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IAvailabilityCheckEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AvailabilityCheckEditViewModel : AddEditRecordViewModel<AvailabilityCheckDTO>, IAvailabilityCheckEditViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public AvailabilityCheckEditViewModel()
        {

        }

        #endregion

        #region Properties

        public int Rank
        {
            get { return Model.Rank; }
            set
            {
                // Notifies only when the value really differs, so binding the same number again
                // raises nothing.
                if (Model.Rank != value)
                {
                    Model.Rank = value;
                    RaisePropertyChanged(() => Rank);
                }
            }
        }

        public string Description
        {
            get { return Model.Description; }
        }

        private bool _isDirty;

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                    // Dirty state feeds save enablement, so the save command re-evaluates whenever
                    // the flag flips.
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Upper bound for Rank, set once per navigation. The management list passes its result
        /// count, so with 5 rows this becomes 5.
        /// </summary>
        private int _maxRank;

        public int MaxRank
        {
            get { return _maxRank; }
        }

        #endregion

        #region Methods
        protected override void CreateDefaultModel()
        {
            Model = new AvailabilityCheckDTO();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The parameter must hold a decimal integer string, otherwise int.Parse throws and the
            // navigation handler fails.
            _maxRank = int.Parse(navigationContext.Parameters["MaxRank"]);
        }
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit the Rank of the Availability Check";

            DataService.DispatchRequest(new GetAvailabilityCheckRequest { EntityId = id },
                (AvailabilityCheckResponse response) =>
                {
                    Model = response.Entity;
                    callback();
                });
        }

        protected override void DispatchSaveRequest(Action<AvailabilityCheckDTO> onSaved)
        {
            DataService.DispatchRequest(new SaveAvailabilityCheckRequest
                {
                    Entity = Model
                }, (AvailabilityCheckResponse response) =>
                {
                    // Writing the field instead of IsDirty skips the property change and the
                    // save-command refresh, and the view is left right after.
                    _isDirty = false;
                    GoBack();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving is gated by ViewList, the same permission the list checks before it enables
            // its edit command.
            return PermissionEnum.ViewList;
        }
        #endregion
    }
}
