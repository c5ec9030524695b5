/*
 * Edits an existing pack's external decontamination send record. It loads the record by id, lets
 * the user pick a transfer point and enter a send comment, saves it, and can then open the
 * decontamination certificate popup. The lot number comes from the navigation context and is only
 * carried through to that popup's query. Transfer points are loaded through ILookupsDataService
 * when view data is initialised and are shown sorted by description, while adding a new record
 * throws instead of being supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof (IExternalDeconSendViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ExternalDeconSendViewModel : AddEditRecordViewModel<PackExternalDeconDTO>, IExternalDeconSendViewModel
    {
        /// <summary>
        /// Used only for the transfer point lookup; the inherited DataService sends the pack load
        /// and save requests.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _transferPoints;
        private bool _produceDeconCert;
        private int _commentMaxLength = 250;
        /// <summary>
        /// Backs SuppressScanAutoEnter; executing it runs DoNothing and has no effect.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        /// <summary>
        /// Taken from the navigation context on each navigation, and passed on as the LotNumber
        /// query value when the certificate popup is opened.
        /// </summary>
        private string _lotNumber;

        [ImportingConstructor]
        public ExternalDeconSendViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);

            Validator = new PackExternalDeconValidator();
        }

        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }

        /// <summary>
        /// Description, UniqueCode, UserCode and GIAI are read-only views of Model, so they must be
        /// re-raised by hand whenever Model is replaced, as OnNavigateToViewForEditing does.
        /// </summary>
        public string Description
        {
            get
            {
                return Model.Description;
            }
        }

        public string UniqueCode
        {
            get
            {
                return Model.UniqueCode;
            }
        }

        public string UserCode
        {
            get
            {
                return Model.UserCode;
            }
        }

        public string GIAI
        {
            get
            {
                return Model.GIAI;
            }
        }

        /// <summary>
        /// Writes straight into Model, so the save sends whatever was last selected; notification
        /// fires only on an actual change.
        /// </summary>
        public Guid? TransferPointId
        {
            get { return Model.TransferPointId; }
            set
            {
                if (Model.TransferPointId != value)
                {
                    Model.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                }
            }
        }

        public string SendComment
        {
            get { return Model.SendComment; }
            set
            {
                if (Model.SendComment != value)
                {
                    Model.SendComment = value;
                    RaisePropertyChanged(() => SendComment);
                }
            }
        }

        /// <summary>
        /// Read-only; nothing in this class changes it from 250.
        /// </summary>
        public int CommentMaxLength
        {
            get { return _commentMaxLength; }
        }

        /// <summary>
        /// Not stored on Model; it only decides, after a save, whether the certificate popup opens.
        /// </summary>
        public bool ProduceDeconCert
        {
            get { return _produceDeconCert; }
            set
            {
                if (_produceDeconCert != value)
                {
                    _produceDeconCert = value;
                    RaisePropertyChanged(() => ProduceDeconCert);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return _transferPoints; }
            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }

        private void DoNothing()
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            Title = "Send Item For External Decontamination";

            // Read before the base navigation, so _lotNumber is already set by the time a save
            // uses it.
            _lotNumber = GetValueFromContext("LotNumber");

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, System.Action callback)
        {
            DataService.DispatchRequest(new GetPackForExternalDeconRequest { EntityId = id}, 
                (PackExternalDeconResponse response) =>
                {
                    // The whole Model is replaced by the loaded entity, which is why the four
                    // read-only properties are raised here; callback runs last, after the model is
                    // in place.
                    Model = response.Entity;

                    RaisePropertyChanged(() => Description);
                    RaisePropertyChanged(() => UniqueCode);
                    RaisePropertyChanged(() => UserCode);
                    RaisePropertyChanged(() => GIAI);

                    callback();
                });
        }

        /// <summary>
        /// The transfer points the pack can be sent to, for OnTransferPointsLoaded.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _dataService.GetAllTransferPoints(OnTransferPointsLoaded, false);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Only editing an existing pack is supported; the adding path throws
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackExternalDeconDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.EditExternalDecon;
        }

        protected override void DispatchSaveRequest(Action<PackExternalDeconDTO> onSaved)
        {
            DataService.DispatchRequest(new SavePackForExternalDeconRequest { Entity = Model },
                (PackExternalDeconResponse response) =>
                {
                    // onSaved receives the saved entity first; the popup opens afterwards only
                    // when ProduceDeconCert is set.
                    onSaved(response.Entity);
                    if (_produceDeconCert)
                    {

                        // The query carries Model.PackId as "id" and the lot number stored at
                        // navigation; for example, lot L1 gives LotNumber=L1.
                        var uriQuery = new UriQuery {{"id", Model.PackId.ToString()}, {"LotNumber", _lotNumber}};

                        NavigateToView("PopupRegion", "PackDecontaminationView", uriQuery);
                    }
                });

        }

        private void OnTransferPointsLoaded(IList<ForeignKeyItem> list)
        {
            // A new collection is built each time, so the setter raises TransferPoints; sorting by
            // Description turns "Ward B", "Theatre A" into "Theatre A", "Ward B".
            TransferPoints = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }
    }
}
