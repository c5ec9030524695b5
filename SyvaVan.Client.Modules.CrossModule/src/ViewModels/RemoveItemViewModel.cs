/*
 * Removes a stock item from use as missing, sent for repair or service, or pending. The item is
 * loaded by id for editing only, because adding throws. The chosen action type decides which
 * fields are usable, and it sets Model.Type. The action list is built locally, and the
 * repair/service locations load asynchronously into Initialise. Initialise then picks the default
 * action from a setting. Concession fields live in an optional sub-record that is created on
 * demand. Saving requires an action type and attaches the lot number that came in with the
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export( typeof( IRemoveItemViewModel ) )]
    [RegionMemberLifetime( KeepAlive = false )]
    public sealed class RemoveItemViewModel : AddEditRecordViewModel<PackItemActionRemoveDTO>, IRemoveItemViewModel
    {
        #region Fields
        private readonly SyvaVan.Client.Infrastructure.Services.ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItemWithCode> _actionList;
        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;
        private ForeignKeyItemWithCode _selectedActionType;
        private bool _canSelectLocation;
        private bool _canSelectConcession;
        /// <summary>
        /// Kept as the raw navigation text and only parsed into Model.PackLot at save time.
        /// </summary>
        private string _packLotNumber;
        /// <summary>
        /// Held only by this view model; nothing here copies it into Model.
        /// </summary>
        private string _printLabelText;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public RemoveItemViewModel( SyvaVan.Client.Infrastructure.Services.ILookupsDataService dataService )
        {
            _dataService = dataService;
            Validator = new PackItemActionRemoveValidator();
        }
        #endregion

        #region IRemoveItemViewModel Implementation
        public string Title
        {
            get
            {
                return "Remove Stock Item";
            }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
        }

        public string Description
        {
            get { return Model.Description; }
        }

        public string UserCode
        {
            get { return Model.UserCode; }
        }

        /// <summary>
        /// The switch runs on every assignment, even when the value is unchanged, so reassigning
        /// the same action re-applies its field rules. A null action or an unlisted code leaves the
        /// fields and Model.Type as they were.
        /// </summary>
        public ForeignKeyItemWithCode SelectedActionType
        {
            get { return _selectedActionType; }
            set
            {
                if( _selectedActionType != value )
                {
                    _selectedActionType = value;
                    RaisePropertyChanged( () => SelectedActionType );
                }

                if( _selectedActionType != null )
                {
                    switch( _selectedActionType.Code )
                    {
                        // A missing item has no location, so any chosen location is cleared.
                        case "Missing":
                            RepairServiceLocationId = null;
                            CanSelectLocation = false;
                            CanSelectConcession = true;
                            Model.Type = RepairServiceTypeEnum.Missing;
                            break;
                        case "Repair":
                        case "Service":
                            CanSelectLocation = true;
                            CanSelectConcession = true;
                            // Only fills in a location when none is chosen yet and the list has
                            // loaded; an existing choice is kept.
                            if( !RepairServiceLocationId.HasValue && RepairServiceLocationList != null && RepairServiceLocationList.Any() )
                            {
                                RepairServiceLocationId = RepairServiceLocationList.FirstOrDefault().Id;
                            }
                            Model.Type = _selectedActionType.Code == "Repair" ?
                                RepairServiceTypeEnum.Repair :
                                RepairServiceTypeEnum.Service;
                            break;
						case "Pending":
							RepairServiceLocationId = null;
							CanSelectLocation = true;
							AllowConcession = false; // always unset
							CanSelectConcession = false; // always hidden
							PrintLabel = true;
							Model.Type = RepairServiceTypeEnum.Pending;
							break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises a change on every assignment, with no equality check, unlike the neighbouring
        /// properties.
        /// </summary>
        public int QuantityToRemove
        {
            get { return Model.QuantityToRemove; }
            set
            {
                Model.QuantityToRemove = value;
                RaisePropertyChanged( () => QuantityToRemove );
            }
        }

        public int RemovableQuantity
        {
            get { return Model.RemovableQuantity; }
            set
            {
                if( Model.RemovableQuantity != value )
                {
                    Model.RemovableQuantity = value;
                    RaisePropertyChanged( () => RemovableQuantity );
                }
            }
        }

        public bool CanSelectLocation
        {
            get { return _canSelectLocation; }
            set
            {
                if( _canSelectLocation != value )
                {
                    _canSelectLocation = value;
                    RaisePropertyChanged( () => CanSelectLocation );
                }
            }
        }

        public bool CanSelectConcession
        {
            get { return _canSelectConcession; }
            set
            {
                if( _canSelectConcession != value )
                {
                    _canSelectConcession = value;
                    RaisePropertyChanged( () => CanSelectConcession );
                }
            }
        }

        public Guid? RepairServiceLocationId
        {
            get { return Model.RepairServiceLocationId; }
            set
            {
                if( Model.RepairServiceLocationId != value )
                {
                    Model.RepairServiceLocationId = value;
                    RaisePropertyChanged( () => RepairServiceLocationId );
                }
            }
        }

        public string Reason
        {
            get { return Model.Reason; }
            set
            {
                if( Model.Reason != value )
                {
                    Model.Reason = value;
                    RaisePropertyChanged( () => Reason );
                }
            }
        }

        public decimal Cost
        {
            get { return Model.Cost; }
            set
            {
                if( Model.Cost != value )
                {
                    Model.Cost = value;
                    RaisePropertyChanged( () => Cost );
                }
            }
        }

        /// <summary>
        /// Turning the flag on creates an empty concession record if none exists. Turning it off
        /// keeps any existing record. The save command is re-evaluated because its availability may
        /// depend on this flag.
        /// </summary>
        public bool AllowConcession
        {
            get { return Model.AllowConcession; }
            set
            {
                if( Model.AllowConcession != value )
                {
                    Model.AllowConcession = value;
                    if( Model.AllowConcession && Model.PackConcession == null )
                    {
                        Model.PackConcession = new PackConcessionDTO();
                    }
                    RaisePropertyChanged( () => AllowConcession );
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Reads null, and ignores writes, while no concession record exists. A change also
        /// re-raises AllowConcession so views bound to it refresh.
        /// </summary>
        public DateTime? ConcessionExpiryDate
        {
            get 
            {
                if( Model.PackConcession != null )
                {
                    return Model.PackConcession.ConcessionExpiryDate;
                }

                return null; 
            }
            set 
            {
                if( Model.PackConcession != null )
                {
                    if( Model.PackConcession.ConcessionExpiryDate != value )
                    {
                        Model.PackConcession.ConcessionExpiryDate = value;
                        RaisePropertyChanged( () => ConcessionExpiryDate );
                        RaisePropertyChanged( () => AllowConcession );
                    }
                }
            }
        }

        /// <summary>
        /// Reads false, and ignores writes, without a concession record. A change re-raises the
        /// expiry date and AllowConcession as well.
        /// </summary>
        public bool LockOnConcessionExpiryDate
        {
            get { return Model.PackConcession != null && Model.PackConcession.LockOnConcessionExpiryDate; }
            set
            {
                if( Model.PackConcession != null && Model.PackConcession.LockOnConcessionExpiryDate != value )
                {
                    Model.PackConcession.LockOnConcessionExpiryDate = value;
                    RaisePropertyChanged( () => LockOnConcessionExpiryDate );
                    RaisePropertyChanged( () => ConcessionExpiryDate );
                    RaisePropertyChanged( () => AllowConcession );
                }
            }
        }

        /// <summary>
        /// Like the other concession properties, Comment reads as empty and ignores assignments
        /// when no concession record exists.
        /// </summary>
        public string Comment
        {
            get { return Model.PackConcession != null ? Model.PackConcession.Comment : string.Empty; }
            set
            {
                if( Model.PackConcession != null && Model.PackConcession.Comment != value )
                {
                    Model.PackConcession.Comment = value;
                    RaisePropertyChanged( () => Comment );
                }
            }
        }

        public bool PrintLabel
        {
            get { return Model.PrintLabel; }
            set
            {
                if( Model.PrintLabel != value )
                {
                    Model.PrintLabel = value;
                    RaisePropertyChanged( () => PrintLabel );
                }
            }
        }

        public string PrintLabelText
        {
            get { return _printLabelText; }
            set
            {
                if( _printLabelText != value )
                {
                    _printLabelText = value;
                    RaisePropertyChanged( () => PrintLabelText );
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> RepairServiceLocationList
        {
            get { return _repairServiceLocationList; }
            set
            {
                if( _repairServiceLocationList != value )
                {
                    _repairServiceLocationList = value;
                    RaisePropertyChanged( () => RepairServiceLocationList );
                }
            }
        }

        public ObservableCollection<ForeignKeyItemWithCode> ActionList
        {
            get { return _actionList; }
            set
            {
                if( _actionList != value )
                {
                    _actionList = value;
                    RaisePropertyChanged( () => ActionList );
                }
            }
        }
        #endregion

        #region AddEditRecordViewModel
        /// <summary>
        /// New models start with a removable quantity of 1, though editing replaces the model with
        /// the loaded entity.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PackItemActionRemoveDTO();
            Model.RemovableQuantity = 1;
        }

        /// <summary>
        /// The actions an item can be removed for (their codes are the RepairServiceTypeEnum names
        /// SelectedActionType reads), then the repair and service locations, which Initialise takes.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // Each code is the enum name that SelectedActionType's switch matches, and the
            // default-action setting is matched against it too. The ids are fresh Guids on every
            // load, so only Code identifies an entry.
            ActionList = new ObservableCollection<ForeignKeyItemWithCode>(
                new[] { RepairServiceTypeEnum.Missing, RepairServiceTypeEnum.Repair, RepairServiceTypeEnum.Service, RepairServiceTypeEnum.Pending }
                    .Select( t => new ForeignKeyItemWithCode( Guid.NewGuid(), t.ToString(), true, t.ToString() ) ) );
            // The locations arrive asynchronously, so the default action is chosen in Initialise
            // rather than here.
            _dataService.GetAllRepairServiceLocations( Initialise, false );
        }

        public override void OnNavigatedToView( NavigationContext navigationContext, Action callback )
        {
            // An empty or missing value leaves PackLot untouched on save.
            _packLotNumber = GetValueFromContext( "LotNumber" );

            base.OnNavigatedToView( navigationContext, callback );
        }

        protected override void OnNavigateToViewForAdding()
        {
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing( Guid id, Action callback )
        {
            // Error reporting stays off while the entity loads, so the transient model is not
            // flagged before it is replaced. It is switched back on before the callback.
            IsErrorReportingDisabled = true;

            DataService.DispatchRequest<GetItemForActionRemoveRequest, RemoveItemResponse>(
                new GetItemForActionRemoveRequest()
                {
                    EntityId = id
                },
                response =>
                {
                    Model = response.Entity;

                    IsErrorReportingDisabled = false;

                    callback( );
                } );
        }

        /// <summary>
        /// A null action type means no Model.Type was chosen, so saving stays blocked until one is
        /// picked.
        /// </summary>
        public override bool CanSave()
        {
            if( _selectedActionType == null )
                return false;

            return base.CanSave();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CanRemoveStock;
        }

        protected override void DispatchSaveRequest( Action<PackItemActionRemoveDTO> onSaved )
        {
            if( !string.IsNullOrEmpty( _packLotNumber ) )
            {
                // int.Parse throws FormatException if the navigation text is not an integer.
                Model.PackLot = int.Parse( _packLotNumber );
            }

            DataService.DispatchRequest<RemoveItemRequest, RemoveItemResponse>(
                new RemoveItemRequest()
                {
                    Entity = Model
                },
                response => onSaved( response.Entity ) );
        }

        protected override ValidationResult Validate()
        {
            return Validator.Validate( Model, ruleSet: ValidationLevel.None.ToString() );
        }
        #endregion
        
        #region Private Methods
		/// <summary>
		/// A null list leaves any existing locations in place; otherwise they are sorted by
		/// Description. The setting's code selects the default action. If nothing matches, the
		/// action stays null and CanSave stays false.
		/// </summary>
		private void Initialise( IList<ForeignKeyItem> items )
        {
            if( items != null )
            {
                RepairServiceLocationList =
                    new ObservableCollection<ForeignKeyItem>( items.OrderBy( x => x.Description ) );
            }
            var defaultActionType = SettingService.GetStringSetting( SettingEnum.StockRemovalDefaultActionType );
            var actionType = ActionList.FirstOrDefault( x => x.Code == defaultActionType );
            SelectedActionType = actionType;

            if( actionType != null && RepairServiceLocationList != null && RepairServiceLocationList.Any() )
            {
                // Unlike the setter, this always picks the first location. A location already on a
                // loaded model is therefore replaced when the default action is Repair or Service.
                if( actionType.Code == "Repair" ||
                    actionType.Code == "Service" )
                {
                    RepairServiceLocationId = RepairServiceLocationList.First().Id;
                }
            }
        }
        #endregion
	}
}
