/*
 * Backs the screen for adding or editing a store location, a record placed in a stock area and
 * described by up to three level values with their own labels. When the view opens, InitViewData
 * queues asynchronous loads of the active stock areas and of the three level lookup lists. For an
 * edit, the record is first fetched by id, and each lookup callback then makes sure the record's
 * stored value is present in its list. Choosing a stock area rewrites the three level labels from
 * that area's header. Saving sends the whole model to the data service, and SaveAndNext sets a
 * flag that makes OnSaved replace the model with a fresh default instead of running the base save
 * handling.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;

using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;
using System.Collections.ObjectModel;
using SyvaVan.Common.Responses;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under IStockStoreLocationAddEditViewModel, and KeepAlive = false lets Prism
    /// drop the instance from its region once navigation leaves it. The edited record lives in the
    /// base class's Model, and nearly every property here reads and writes straight through to it,
    /// raising a change only when the new value differs from the stored one.
    /// </summary>
    [Export(typeof(IStockStoreLocationAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
	public class StockStoreLocationAddEditViewModel : AddEditRecordViewModel<StoreLocationFullDTO>, IStockStoreLocationAddEditViewModel
	{
        /// <summary>
        /// Source of the stock area list and of the three level lookup lists that InitViewData
        /// loads.
        /// </summary>
        private readonly IStockModuleManagementDataService _dataService;

        /// <summary>
        /// Active stock areas ordered by name. ResetStoreLocationLevelLabels searches it for the
        /// selected area and keeps the default labels while it is still null.
        /// </summary>
        private ObservableCollection<StockAreaLocationHeaderDTO> _stockAreaLocationList;
        /// <summary>
        /// Choices for each of the three levels, built from lookup descriptions. The
        /// NewStoreLocationLevel setters append to these fields directly, and in edit mode a stored
        /// value that the lookup lacks is inserted at index 0.
        /// </summary>
        private ObservableCollection<string> _storeLocationLevel1List;
        private ObservableCollection<string> _storeLocationLevel2List;
        private ObservableCollection<string> _storeLocationLevel3List;
		/// <summary>
		/// Exposed through SaveAndNextCommand; the constructor creates it.
		/// </summary>
		private DelegateCommand _saveAndNextCommand;

        /// <summary>
        /// Both arguments are supplied by MEF. The command's enablement comes from CanSave, which
        /// is inherited from the base class, and Validator is set to a StoreLocationValidator built
        /// on the injected level validator.
        /// </summary>
        [ImportingConstructor]
        public StockStoreLocationAddEditViewModel(IStockModuleManagementDataService dataService, IStoreLocationLevelValidator storeLocationLevelValidator)
        {
            _dataService = dataService;
            _saveAndNextCommand = new DelegateCommand(SaveAndNext, CanSave);
            Validator = new StoreLocationValidator(storeLocationLevelValidator);
        }
		
		public ICommand SaveAndNextCommand
		{
			get { return _saveAndNextCommand; }
		}
		
        /// <summary>
        /// Changing the area also rewrites the three level labels, because each area can supply its
        /// own names for them. The labels are reset before the change notification for the id is
        /// raised, and setting the same id again does nothing.
        /// </summary>
        public Guid StockAreaLocationId
        {
            get { return Model.StockAreaLocationId; }
            set 
            {
                if (Model.StockAreaLocationId != value)
                {
                    Model.StockAreaLocationId = value;
                    ResetStoreLocationLevelLabels();
                    RaisePropertyChanged(() => this.StockAreaLocationId);
                }
            }
        }

        public string StockAreaLocationName
        {
            get { return Model.StockAreaLocationName; }
            set
            {
                if (Model.StockAreaLocationName != value)
                {
                    Model.StockAreaLocationName = value;
                    RaisePropertyChanged(() => this.StockAreaLocationName);
                }
            }
        }

        /// <summary>
        /// Display labels for the three levels, stored in the model's label1, label2 and label3
        /// fields so they go out with the save request. In this class they are only written by
        /// ResetStoreLocationLevelLabels and CreateDefaultModel.
        /// </summary>
        public string StoreLocationLevel1Label
        {
            get { return Model.label1; }
            set
            {
                if (Model.label1 != value)
                {
                    Model.label1 = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel1Label);
                }
            }
        }

        public string StoreLocationLevel2Label
        {
            get { return Model.label2; }
            set
            {
                if (Model.label2 != value)
                {
                    Model.label2 = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel2Label);
                }
            }
        }

        public string StoreLocationLevel3Label
        {
            get { return Model.label3; }
            set
            {
                if (Model.label3 != value)
                {
                    Model.label3 = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel3Label);
                }
            }
        }

        public string StoreLocationLevel1
        {
            get { return Model.StoreLocationLevel1; }
            set
            {
                if (Model.StoreLocationLevel1 != value)
                {
                    Model.StoreLocationLevel1 = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel1);
                }
            }
        }

        /// <summary>
        /// Lets a value that is not yet in the level-1 list be added and selected. The setter does
        /// nothing while a level-1 value is already selected, and it ignores null or empty text.
        /// Otherwise it appends the text to the list and selects it. For example, with nothing
        /// selected, setting "Store B" adds it at the end of the list and sets StoreLocationLevel1
        /// to "Store B", which raises that property's change. Reading returns the current
        /// selection.
        /// </summary>
        public string NewStoreLocationLevel1
        {
            get { return StoreLocationLevel1; }
            set
            {
                if(StoreLocationLevel1 != null)
                {
                    return;
                }

                if (!String.IsNullOrEmpty(value))
                {
                    _storeLocationLevel1List.Add(value);
                    StoreLocationLevel1 = value;
                }
            }
        }

        public string StoreLocationLevel2
        {
            get { return Model.StoreLocationLevel2; }
            set
            {
                if (Model.StoreLocationLevel2 != value)
                {
                    Model.StoreLocationLevel2 = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel2);
                }
            }
        }

        /// <summary>
        /// Same rules as NewStoreLocationLevel1, applied to level 2 and its list.
        /// </summary>
        public string NewStoreLocationLevel2
        {
            get { return StoreLocationLevel2; }
            set
            {
                if (StoreLocationLevel2 != null)
                {
                    return;
                }

                if (!String.IsNullOrEmpty(value))
                {
                    _storeLocationLevel2List.Add(value);
                    StoreLocationLevel2 = value;
                }
            }
        }

        public string StoreLocationLevel3
        {
            get { return Model.StoreLocationLevel3; }
            set
            {
                if (Model.StoreLocationLevel3 != value)
                {
                    Model.StoreLocationLevel3 = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel3);
                }
            }
        }

        /// <summary>
        /// Same rules as NewStoreLocationLevel1, applied to level 3 and its list.
        /// </summary>
        public string NewStoreLocationLevel3
        {
            get { return StoreLocationLevel3; }
            set
            {
                if (StoreLocationLevel3 != null)
                {
                    return;
                }

                if (!String.IsNullOrEmpty(value))
                {
                    _storeLocationLevel3List.Add(value);
                    StoreLocationLevel3 = value;
                }
            }
        }
        /// <summary>
        /// Replaced as a whole when the area load finishes. The setter does not recompute the
        /// labels itself, so the load callback calls ResetStoreLocationLevelLabels after assigning
        /// the list.
        /// </summary>
        public ObservableCollection<StockAreaLocationHeaderDTO> StockAreaLocationList
		{
			get { return _stockAreaLocationList; }
			set
			{
				if (_stockAreaLocationList != value)
				{
					_stockAreaLocationList = value;
					RaisePropertyChanged(() => this.StockAreaLocationList);
				}
			}
		}

        /// <summary>
        /// Replacing a level list raises a change only for the list property. The selected value
        /// held on the model is left as it is.
        /// </summary>
        public ObservableCollection<string> StoreLocationLevel1List
        {
            get { return _storeLocationLevel1List; }
            set
            {
                if (_storeLocationLevel1List != value)
                {
                    _storeLocationLevel1List = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel1List);
                }
            }
        }

        public ObservableCollection<string> StoreLocationLevel2List
        {
            get { return _storeLocationLevel2List; }
            set
            {
                if (_storeLocationLevel2List != value)
                {
                    _storeLocationLevel2List = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel2List);
                }
            }
        }

        public ObservableCollection<string> StoreLocationLevel3List
        {
            get { return _storeLocationLevel3List; }
            set
            {
                if (_storeLocationLevel3List != value)
                {
                    _storeLocationLevel3List = value;
                    RaisePropertyChanged(() => this.StoreLocationLevel3List);
                }
            }
        }

		/// <summary>
		/// OnSaved reads this flag, so it has to be set before Save starts.
		/// </summary>
		public void SaveAndNext()
		{
			_isSaveAndNext = true;
			Save();
		}
		
		/// <summary>
		/// Replaces the model with a new default one and then recomputes the labels.
		/// CreateDefaultModel writes only the fixed default labels, while the area it picks may
		/// carry labels of its own.
		/// </summary>
		private void ResetForNextAdd()
		{
			CreateDefaultModel();
			ResetStoreLocationLevelLabels();
		}
		
        /// <summary>
        /// Starts from the fixed defaults. If the area list has loaded and contains the current
        /// StockAreaLocationId, the labels are taken from that area, with " *" appended to levels 2
        /// and 3 but not to level 1. For example, an area with labels Room, Bay and Bin yields
        /// "Room", "Bay *" and "Bin *". If the list is null or no entry matches, the defaults
        /// remain.
        /// </summary>
        private void ResetStoreLocationLevelLabels()
        {
            StoreLocationLevel1Label = "Room";
            StoreLocationLevel2Label = "Rack *";
            StoreLocationLevel3Label = "Shelf *";

            if (StockAreaLocationList != null)
            {
                var stockAreaLocationHeaderDTO = StockAreaLocationList.Where(x => x.Id == StockAreaLocationId).FirstOrDefault();
                if (stockAreaLocationHeaderDTO != null)
                {
                    StoreLocationLevel1Label = stockAreaLocationHeaderDTO.Level1Label;
                    StoreLocationLevel2Label = stockAreaLocationHeaderDTO.Level2Label + " *";
                    StoreLocationLevel3Label = stockAreaLocationHeaderDTO.Level3Label + " *";
                }


            }
		}
		
        protected override void InitViewData()
        {
            base.InitViewData();
            // Only active areas are offered, sorted by LocationName. The labels are recomputed
            // once the list arrives, because before then ResetStoreLocationLevelLabels cannot find
            // any area.
            AddAsyncInitAction<IList<StockAreaLocationHeaderDTO>>(_dataService.GetAllStockAreaLocations,
                                                  list =>
                                                  {
                                                      this.StockAreaLocationList = new ObservableCollection<StockAreaLocationHeaderDTO>(list.Where(x => x.IsActive).OrderBy(x => x.LocationName));
                                                      ResetStoreLocationLevelLabels();
                                                  });

            // When editing, a stored level-1 value that the lookup does not return is inserted at
            // index 0, so the list still contains the current selection. For example, a lookup of
            // A and B with a stored value of C gives C, A, B. When adding, the first lookup entry
            // flagged IsDefault is preselected, and nothing is selected if no entry is flagged.
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_dataService.GetAllStoreLocationsLevel1,
                                                  list =>
                                                  {
                                                      this.StoreLocationLevel1List = new ObservableCollection<string>(list.Select(x => x.Description).ToList());
                                                      if (IsEditing)
                                                      {
                                                          if (!string.IsNullOrEmpty(Model.StoreLocationLevel1))
                                                          {
                                                              if (StoreLocationLevel1List.FirstOrDefault(x => x == Model.StoreLocationLevel1) == null)
                                                              {
                                                                  StoreLocationLevel1List.Insert(0, Model.StoreLocationLevel1);
                                                              }
                                                              this.StoreLocationLevel1 = Model.StoreLocationLevel1;
                                                          }
                                                      }
                                                      else
                                                      {
                                                          var lu = list.FirstOrDefault(x => x.IsDefault);
                                                          if (lu != null)
                                                          {
                                                              StoreLocationLevel1 = lu.Description;
                                                          }
                                                      }
                                                  });
            // Same steps as the level-1 load, applied to level 2 and its list.
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_dataService.GetAllStoreLocationsLevel2,
                                                  list =>
                                                  {
                                                      this.StoreLocationLevel2List = new ObservableCollection<string>(list.Select(x => x.Description).ToList());
                                                      if (IsEditing)
                                                      {
                                                          if (!string.IsNullOrEmpty(Model.StoreLocationLevel2))
                                                          {
                                                              if (_storeLocationLevel2List.FirstOrDefault(x => x == Model.StoreLocationLevel2) == null)
                                                              {
                                                                  _storeLocationLevel2List.Insert(0, Model.StoreLocationLevel2);
                                                              }
                                                              this.StoreLocationLevel2 = Model.StoreLocationLevel2;
                                                          }
                                                      }
                                                      else
                                                      {
                                                          var lu = list.FirstOrDefault(x => x.IsDefault);
                                                          if (lu != null)
                                                          {
                                                              StoreLocationLevel2 = lu.Description;
                                                          }
                                                      }
                                                  });
            // Same steps as the level-1 load, applied to level 3 and its list.
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_dataService.GetAllStoreLocationsLevel3,
                                                  list =>
                                                  {
                                                      this.StoreLocationLevel3List = new ObservableCollection<string>(list.Select(x => x.Description).ToList());
                                                      if (IsEditing)
                                                      {
                                                          if (!string.IsNullOrEmpty(Model.StoreLocationLevel3))
                                                          {
                                                              if (_storeLocationLevel3List.FirstOrDefault(x => x == Model.StoreLocationLevel3) == null)
                                                              {
                                                                  _storeLocationLevel3List.Insert(0, Model.StoreLocationLevel3);
                                                              }
                                                              this.StoreLocationLevel3 = Model.StoreLocationLevel3;
                                                          }
                                                      }
                                                      else
                                                      {
                                                          var lu = list.FirstOrDefault(x => x.IsDefault);
                                                          if (lu != null)
                                                          {
                                                              StoreLocationLevel3 = lu.Description;
                                                          }
                                                      }
                                                  });
        }

        

        

        /// <summary>
        /// The title is set before the base add handling runs.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            this.Title = "Add Stock Store Location";
            base.OnNavigateToViewForAdding();
        }

        /// <summary>
        /// New records start active, with the same fixed labels that ResetStoreLocationLevelLabels
        /// falls back to. The area comes from AuthorizationService.StockAreaLocationId, or a new
        /// Guid when that is null. No level values are set here, so all three start null.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new StoreLocationFullDTO()
            {
                IsActive = true,
                label1 = "Room",
                label2 = "Rack *",
                label3 = "Shelf *",
                StockAreaLocationId = AuthorizationService.StockAreaLocationId ?? new Guid()
            };
        }

        /// <summary>
        /// Loads the record by id and replaces the model with the returned entity before invoking
        /// callback, so the code in callback sees the loaded record. If the record already has
        /// stock, a notification is raised before callback runs.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Stock Store Location";

            DataService.DispatchRequest<GetStoreLocationRequest, StoreLocationResponse>(new GetStoreLocationRequest() { EntityId = id },
               response =>
               {
                   Model = response.Entity;
                   if (Model.HasStock)
                   {
                       RaiseHasStockWarning();
                   }
                   callback();
               });
        }

        /// <summary>
        /// Informational notification only; the edit continues whether or not stock exists.
        /// </summary>
        private void RaiseHasStockWarning()
        {
            RaiseNotificationRequest("Store Location", "Stock(s) exists at selected Store Location.");
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Chooses the permission checked for saving: Add for a new record, Edit for an existing
        /// one.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (!IsEditing)
                return PermissionEnum.Add;

            return PermissionEnum.Edit;
        }

        /// <summary>
        /// Sends the whole model and passes the entity returned by the service, not the local
        /// model, to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<StoreLocationFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveStoreLocationRequest, StoreLocationResponse>(new SaveStoreLocationRequest() { Entity = this.Model },
                                response =>
                                {
                                    onSaved(response.Entity);
                                });
        }

        /// <summary>
        /// For save-and-next, the flag is cleared first so that a later plain save goes through
        /// base.OnSaved again. The model is then reset for another new record, and the base
        /// handling is skipped for this save.
        /// </summary>
        protected override void OnSaved(StoreLocationFullDTO entity)
        {
			if(_isSaveAndNext)
			{
				_isSaveAndNext = false;
				ResetForNextAdd();
				return;
			}
            base.OnSaved(entity);
        }

        /// <summary>
        /// Set by SaveAndNext, then read and cleared by OnSaved.
        /// </summary>
        private bool _isSaveAndNext;
	}
}
