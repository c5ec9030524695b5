/*
 * Backs the detail screen for one recorded vehicle check. On navigation it reads an id from the
 * navigation context, asks the data service for that check, and then replaces both the model and
 * an ordered list of check items with the response. Scalar properties forward to the model and
 * raise change notifications only when a value differs. Selecting an item re-evaluates the image
 * command, which opens an image viewer popup for that item when it has images.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.TransferObjects.Logistics;
using System.Collections.ObjectModel;
using SyvaVan.Common.Responses.Logistics;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism remove this instance from its region once navigation leaves the
    /// view.
    /// </summary>
    [Export(typeof(IVehicleCheckHistoryDetailViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class VehicleCheckHistoryDetailViewModel : ViewModelWithModel<VehicleCheckFullDTO>, IVehicleCheckHistoryDetailViewModel
    {
        #region Fields

        /// <summary>
        /// Held as the concrete DelegateCommand rather than ICommand so SelectedItem can call
        /// RaiseCanExecuteChanged on it.
        /// </summary>
        private readonly DelegateCommand _viewImageCommand;

        /// <summary>
        /// Stays null until OnNavigatedToView runs, and after that it is replaced as a whole
        /// collection rather than edited in place.
        /// </summary>
        private ObservableCollection<VehicleCheckItemDTO> _vehicleChecks;
        private VehicleCheckItemDTO _selectedItem;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public VehicleCheckHistoryDetailViewModel()
        {
            // Bound controls query CanViewImage, so the command stays disabled until an item that
            // has images is selected.
            _viewImageCommand = new DelegateCommand(ViewImage, CanViewImage);
            // A placeholder model, so the forwarding getters have an object to read before the
            // server response arrives.
            Model = new VehicleCheckFullDTO();
        }

        #endregion Constructors

        #region Properties

        public ICommand ViewImageCommand
        {
            get { return _viewImageCommand; }
        }

        public string Title => "Vehicle Check Details";

        /// <summary>
        /// This setter and every model-backed setter below return early on an equal value, so
        /// bindings raise no notification for unchanged data.
        /// </summary>
        public DateTime CreationDate
        {
            get { return Model.CreationDate; }
            set
            {
                if (Model.CreationDate == value)
                    return;

                Model.CreationDate = value;
                RaisePropertyChanged(() => CreationDate);
            }
        }

        public string VehicleName
        {
            get { return Model.VehicleName; }
            set
            {
                if (Model.VehicleName == value)
                    return;

                Model.VehicleName = value;
                RaisePropertyChanged(() => VehicleName);
            }
        }

        public string DriverName
        {
            get { return Model.DriverName; }
            set
            {
                if (Model.DriverName == value)
                    return;

                Model.DriverName = value;
                RaisePropertyChanged(() => DriverName);
            }
        }

        public string RouteName
        {
            get { return Model.RouteName; }
            set
            {
                if (Model.RouteName == value)
                    return;

                Model.RouteName = value;
                RaisePropertyChanged(() => RouteName);
            }
        }

        public bool HasDefect
        {
            get { return Model.HasDefect; }
            set
            {
                if (Model.HasDefect == value)
                    return;

                Model.HasDefect = value;
                RaisePropertyChanged(() => HasDefect);
            }
        }

        public bool DefectVehicleUsed
        {
            get { return Model.DefectVehicleUsed; }
            set
            {
                if (Model.DefectVehicleUsed == value)
                    return;

                Model.DefectVehicleUsed = value;
                RaisePropertyChanged(() => DefectVehicleUsed);
            }
        }

        public string Comment
        {
            get { return Model.Comment; }
            set
            {
                if (Model.Comment == value)
                    return;

                Model.Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        public string PositionTypeDescription
        {
            get { return Model.PositionTypeDescription; }
            set
            {
                if (Model.PositionTypeDescription == value)
                    return;

                Model.PositionTypeDescription = value;
                RaisePropertyChanged(() => PositionTypeDescription);
            }
        }

        public ObservableCollection<VehicleCheckItemDTO> VehicleChecks
        {
            get { return _vehicleChecks; }
            set
            {
                // This compares references, so assigning a different collection with the same
                // items still raises a notification.
                if (_vehicleChecks == value)
                    return;

                _vehicleChecks = value;
                RaisePropertyChanged(() => VehicleChecks);
            }
        }

        public VehicleCheckItemDTO SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // Without this call, a bound button would keep the enabled state it had for the
                // previously selected item.
                _viewImageCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Properties

        #region Methods
        private bool CanViewImage()
        {
            return SelectedItem != null && SelectedItem.HasImages;
        }

        private void ViewImage()
        {
            // This guards direct calls that bypass CanExecute, such as invoking the command while
            // no item, or an item without images, is selected.
            if (!CanViewImage()) throw new InvalidOperationException();

            if (SelectedItem != null)
            {
                // The image viewer receives the check item's id and MediaSourceEnum.Logistics as
                // "FromFunction".
                var uriQuery = new UriQuery();
                uriQuery.Add("id", SelectedItem.Id.ToString());
                uriQuery.Add("FromFunction", MediaSourceEnum.Logistics.ToString());

                // Opens ImageViewerView in PopupRegion, using the query built above.
                NavigateToView("PopupRegion", "ImageViewerView", uriQuery, null);
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The id is read from the context here, before the base navigation handling runs.
            var fullId = GetIdFromContext(navigationContext);
            // Starting with an empty list clears the items of any earlier check until the new
            // response replaces them.
            VehicleChecks = new ObservableCollection<VehicleCheckItemDTO>();
            base.OnNavigatedToView(navigationContext, callback);

            GetVehicleCheck(fullId);
        }

        /// <summary>
        /// id must have a value, because a null id throws InvalidOperationException at id.Value
        /// before any request is sent.
        /// </summary>
        private void GetVehicleCheck(Guid? id)
        {
            DataService.DispatchRequest<GetVehicleCheckHistoryRequest, VehicleCheckResponse>(
                new GetVehicleCheckHistoryRequest { EntityId = id.Value },
                response =>
                {
                    // The whole model is swapped for the entity in the response, not merged field
                    // by field.
                    Model = response.Entity;
                    // Items are sorted ascending by Order, for example Orders 3, 1, 2 become 1, 2,
                    // 3. OrderBy is stable, so items that share an Order keep their response
                    // order.
                    VehicleChecks = new ObservableCollection<VehicleCheckItemDTO>(response.Entity.VehicleCheckItems.OrderBy(x => x.Order));
                });
        }

        #endregion Methods
    }
}
