/*
 * Exposes the general fields of the pack being added or edited to the view by wrapping properties
 * of Model, a PackFullDTO; most setters write through only when the value differs and then raise
 * PropertyChanged. Some setters do more. The three pack item type ids, and separately the three
 * size ids, are kept mutually exclusive by nulling the siblings whenever one is set. Changes to
 * user code, GIAI and type ids make the matching assign commands re-query whether they can run.
 * The complexity inputs recompute TotalStockComplexity. Three comment slots map onto indexes 0 to
 * 2 through shared helpers, while the alert list, selected alert, watermark and value-only flag
 * live in fields rather than in Model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Security.AccessControl;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Models;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class AddEditInventoryViewModel :
           AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        #region properties

        /// <summary>
        /// Setting a non-null id clears the instrument and implant type ids, so at most one of the
        /// three pack item type ids holds a value. Example: with ImplantPackItemTypeId set,
        /// assigning a limited use id runs the implant setter with null. That setter then raises
        /// its own change and refreshes the command. It does not cascade further, because its null
        /// value skips the clearing branch.
        /// </summary>
        public Guid? LimitedUsePackItemTypeId
        {
            get
            {
                return Model.LimitedUsePackItemTypeId;
            }
            set
            {
                // The equality guard stops a binding that writes back the same value from raising
                // notifications and re-clearing siblings again.
                if (Model.LimitedUsePackItemTypeId != value)
                {
                    // The model is written before the siblings are cleared, so the nested setters
                    // already see this id as set when they run.
                    Model.LimitedUsePackItemTypeId = value;
                    // Only a non-null assignment clears the siblings. Assigning null leaves the
                    // others alone, which is what ends the chain when siblings are nulled from
                    // here.
                    if (value != null)
                    {
                        InstrumentPackItemTypeId = null;
                        ImplantPackItemTypeId = null;
                    }
                    base.RaisePropertyChanged(() => LimitedUsePackItemTypeId);
                    // The assign user code command is told to re-evaluate whether it can run once
                    // the type has changed.
                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Uses the same exclusivity as LimitedUsePackItemTypeId. A non-null implant id clears the
        /// instrument and limited use type ids through their setters, so each cleared sibling
        /// raises its own notification.
        /// </summary>
        public Guid? ImplantPackItemTypeId
        {
            get
            {
                return Model.ImplantPackItemTypeId;
            }
            set
            {
                if (Model.ImplantPackItemTypeId != value)
                {
                    Model.ImplantPackItemTypeId = value;
                    if (value != null)
                    {
                        InstrumentPackItemTypeId = null;
                        LimitedUsePackItemTypeId = null;
                    }
                    base.RaisePropertyChanged(() => ImplantPackItemTypeId);
                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int FlagCycle
        {
            get
            {
                return Model.FlagCycle;
            }
            set
            {
                if (Model.FlagCycle != value)
                {
                    Model.FlagCycle = value;
                    base.RaisePropertyChanged(() => FlagCycle);
                }
            }
        }

        public string FlagMessage
        {
            get
            {
                return Model.FlagMessage;
            }
            set
            {
                if (Model.FlagMessage != value)
                {
                    Model.FlagMessage = value;
                    base.RaisePropertyChanged(() => FlagMessage);
                }
            }
        }

        public Guid? SpecialityId
        {
            get
            {
                return Model.SpecialityId;
            }
            set
            {
                if (Model.SpecialityId != value)
                {
                    Model.SpecialityId = value;
                    base.RaisePropertyChanged(() => SpecialityId);
                }
            }
        }

        /// <summary>
        /// Besides storing the code, this tracks whether automatic assignment is allowed and
        /// refreshes the assign user code command to match.
        /// </summary>
        public string UserCode
        {
            get
            {
                return Model.UserCode;
            }
            set
            {
                if (Model.UserCode != value)
                {
                    Model.UserCode = value;
                    base.RaisePropertyChanged(() => UserCode);

                    // Auto-assignment is allowed only while the code is null or empty. Example:
                    // clearing "A12" to "" turns _canAutoAssignUserCode back on, while typing any
                    // character turns it off.
                    if (string.IsNullOrEmpty(Model.UserCode))
                        _canAutoAssignUserCode = true;
                    else
                        _canAutoAssignUserCode = false;

                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Held in a private field rather than in Model, so the watermark text is display state and
        /// is not part of the record.
        /// </summary>
        public string UserCodeWatermark
        {
            get
            {
                return _userCodeWatermark;
            }
            set
            {
                if (_userCodeWatermark != value)
                {
                    _userCodeWatermark = value;
                    base.RaisePropertyChanged(() => UserCodeWatermark);
                }
            }
        }

        public string Product
        {
            get
            {
                return Model.Product;
            }
            set
            {
                if (Model.Product != value)
                {
                    Model.Product = value;
                    base.RaisePropertyChanged(() => Product);
                }
            }
        }

        /// <summary>
        /// After the GIAI changes, the assign GIAI command is told to re-query whether it can run.
        /// </summary>
        public string GIAI
        {
            get
            {
                return Model.GIAI;
            }
            set
            {
                if (Model.GIAI != value)
                {
                    Model.GIAI = value;
                    base.RaisePropertyChanged(() => GIAI);
                    _assignGIAICodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid? PackGroupId
        {
            get
            {
                return Model.PackGroupId;
            }
            set
            {
                if (Model.PackGroupId != value)
                {
                    Model.PackGroupId = value;
                    base.RaisePropertyChanged(() => PackGroupId);
                }
            }
        }

        public Guid? PackSkillLevelId
        {
            get
            {
                return Model.PackSkillLevelId;
            }
            set
            {
                if(Model.PackSkillLevelId != value)
                {
                    Model.PackSkillLevelId = value;
                    base.RaisePropertyChanged(() => PackSkillLevelId);
                }
            }
        }

        /// <summary>
        /// TransferPointUserCodePrefixCheck runs only after the model holds the new id and the
        /// change has been announced, so it reads the updated transfer point.
        /// </summary>
        public Guid DefaultTransferPointId
        {
            get
            {
                return Model.DefaultTransferPointId;
            }
            set
            {
                if (Model.DefaultTransferPointId != value)
                {
                    Model.DefaultTransferPointId = value;
                    base.RaisePropertyChanged(() => DefaultTransferPointId);
                    TransferPointUserCodePrefixCheck();
                }
            }
        }

        public Guid? PackCategoryId
        {
            get
            {
                return Model.PackCategoryId;
            }
            set
            {
                if (Model.PackCategoryId != value)
                {
                    Model.PackCategoryId = value;
                    base.RaisePropertyChanged(() => PackCategoryId);
                }
            }
        }

        /// <summary>
        /// A null weight and a weight of 0 compare as different, so switching between them counts
        /// as a change and is stored and announced.
        /// </summary>
        public decimal? Weight
        {
            get
            {
                return Model.Weight;
            }
            set
            {
                if (Model.Weight != value)
                {
                    Model.Weight = value;
                    base.RaisePropertyChanged(() => Weight);
                }
            }
        }

        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    base.RaisePropertyChanged(() => Description);
                }
            }
        }

        public string QualityControl
        {
            get
            {
                return Model.QualityControl;
            }
            set
            {
                if (Model.QualityControl != value)
                {
                    Model.QualityControl = value;
                    base.RaisePropertyChanged(() => QualityControl);
                }
            }
        }
        
        /// <summary>
        /// Size ids follow the same rule as type ids: a non-null instrument size clears the limited
        /// use and implant sizes through their setters, leaving at most one size id set.
        /// </summary>
        public Guid? InstrumentPackItemSizeId
        {
            get
            {
                return Model.InstrumentPackItemSizeId;
            }
            set
            {
                if (Model.InstrumentPackItemSizeId != value)
                {
                    Model.InstrumentPackItemSizeId = value;
                    if (value != null)
                    {
                        LimitedUsePackItemSizeId = null;
                        ImplantPackItemSizeId = null;
                    }
                    base.RaisePropertyChanged(() => InstrumentPackItemSizeId);
                }
            }
        }

        /// <summary>
        /// A non-null limited use size clears the instrument and implant sizes. Assigning null
        /// leaves the other two unchanged.
        /// </summary>
        public Guid? LimitedUsePackItemSizeId
        {
            get
            {
                return Model.LimitedUsePackItemSizeId;
            }
            set
            {
                if (Model.LimitedUsePackItemSizeId != value)
                {
                    Model.LimitedUsePackItemSizeId = value;
                    if (value != null)
                    {
                        InstrumentPackItemSizeId = null;
                        ImplantPackItemSizeId = null;
                    }
                    base.RaisePropertyChanged(() => LimitedUsePackItemSizeId);
                }
            }
        }

        /// <summary>
        /// A non-null implant size clears the instrument and limited use sizes. The nested null
        /// assignments stop there because null skips the clearing branch.
        /// </summary>
        public Guid? ImplantPackItemSizeId
        {
            get
            {
                return Model.ImplantPackItemSizeId;
            }
            set
            {
                if (Model.ImplantPackItemSizeId != value)
                {
                    Model.ImplantPackItemSizeId = value;
                    if (value != null)
                    {
                        InstrumentPackItemSizeId = null;
                        LimitedUsePackItemSizeId = null;
                    }
                    base.RaisePropertyChanged(() => ImplantPackItemSizeId);
                }
            }
        }
        
        public Guid? PackManufacturerId
        {
            get
            {
                return Model.PackManufacturerId;
            }
            set
            {
                if (Model.PackManufacturerId != value)
                {
                    Model.PackManufacturerId = value;
                    base.RaisePropertyChanged(() => PackManufacturerId);
                }
            }
        }

        public Guid? PackModelId
        {
            get
            {
                return Model.PackModelId;
            }
            set
            {
                if (Model.PackModelId != value)
                {
                    Model.PackModelId = value;
                    base.RaisePropertyChanged(() => PackModelId);
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                return Model.SerialNumber;
            }
            set
            {
                if (Model.SerialNumber != value)
                {
                    Model.SerialNumber = value;
                    base.RaisePropertyChanged(() => SerialNumber);
                }
            }
        }

        public Guid? PackRatingId
        {
            get
            {
                return Model.PackRatingId;
            }
            set
            {
                if (Model.PackRatingId != value)
                {
                    Model.PackRatingId = value;
                    base.RaisePropertyChanged(() => PackRatingId);
                }
            }
        }

        public Guid OwnerSiteId
        {
            get
            {
                return Model.OwnerSiteId;
            }
            set
            {
                if (Model.OwnerSiteId != value)
                {
                    Model.OwnerSiteId = value;
                    base.RaisePropertyChanged(() => OwnerSiteId);
                }
            }
        }

        public Guid? SupplierId
        {
            get
            {
                return Model.SupplierId;
            }
            set
            {
                if (Model.SupplierId != value)
                {
                    Model.SupplierId = value;
                    base.RaisePropertyChanged(() => SupplierId);
                }
            }
        }

        public float? TraySMV
        {
            get
            {
                return Model.TraySMV;
            }
            set
            {
                if (Model.TraySMV != value)
                {
                    Model.TraySMV = value;
                    base.RaisePropertyChanged(() => TraySMV);
                }
            }
        }

        public float? TrayCost
        {
            get
            {
                return Model.TrayCost;
            }
            set
            {
                if (Model.TrayCost != value)
                {
                    Model.TrayCost = value;
                    base.RaisePropertyChanged(() => TrayCost);
                }
            }
        }

        public float? StockSMV
        {
            get
            {
                return Model.StockSMV;
            }
            set
            {
                if (Model.StockSMV != value)
                {
                    Model.StockSMV = value;
                    base.RaisePropertyChanged(() => StockSMV);
                }
            }
        }

        public float? StockCost
        {
            get
            {
                return Model.StockCost;
            }
            set
            {
                if (Model.StockCost != value)
                {
                    Model.StockCost = value;
                    base.RaisePropertyChanged(() => StockCost);
                }
            }
        }

        /// <summary>
        /// The model is updated before SetTotalStockComplexity runs, because that method reads
        /// Model.ComplexityRating to build the total.
        /// </summary>
        public int? ComplexityRating
        {
            get
            {
                return Model.ComplexityRating;
            }
            set
            {
                if (Model.ComplexityRating != value)
                {
                    Model.ComplexityRating = value;
                    SetTotalStockComplexity();
                    base.RaisePropertyChanged(() => ComplexityRating);
                }
            }
        }

        /// <summary>
        /// Kept in a field rather than written to Model. A change still triggers a recalculation
        /// and notification of TotalStockComplexity before this property's own notification.
        /// </summary>
        public bool? IsPackValueOnly
        {
            get
            {
                return _isPackValueOnly;
            }
            set
            {
                if (_isPackValueOnly != value)
                {
                    _isPackValueOnly = value;
                    SetTotalStockComplexity();
                    base.RaisePropertyChanged(() => IsPackValueOnly);
                }
            }
        }

        /// <summary>
        /// The value is mirrored into Model.IncludeStockInRating before recalculating, because
        /// SetTotalStockComplexity decides whether to add item complexity from the model flag, not
        /// from this field.
        /// </summary>
        public bool? IsIncludeStockTotal
        {
            get
            {
                return _isIncludeStockTotal;
            }
            set
            {
                if(_isIncludeStockTotal != value)
                {
                    _isIncludeStockTotal = value;
                    Model.IncludeStockInRating = value;
                    SetTotalStockComplexity();
                    base.RaisePropertyChanged(() => IsIncludeStockTotal);
                }
            }
        }

        /// <summary>
        /// Recomputes the total from Model and always announces it. A null pack rating counts as 0.
        /// When stock is included, each item adds its rating times its quantity less its missing
        /// quantity. An item whose product is null adds nothing, since LINQ's nullable Sum skips
        /// nulls.
        /// </summary>
        private void SetTotalStockComplexity()
        {
            // A null IncludeStockInRating is treated like false, so only an explicit true adds the
            // items.
            if (Model.IncludeStockInRating != null && Model.IncludeStockInRating.Value == true)
            {
                // Example: pack rating 5, one item with rating 2, quantity 3 and 1 missing, and
                // another with rating 4, quantity 1 and none missing, gives 5 + 2 × 2 + 4 × 1 =
                // 13.
                _totalStockComplexity = Model.ComplexityRating.GetValueOrDefault() + 
                    (int)Model.Items.Sum(i => 
                        i.ComplexityRating * (i.Quantity - i.MissingQuantity)).Value;
            }
            else
            {
                // Without the stock flag, the total is just the pack rating, or 0 when that rating
                // is null.
                _totalStockComplexity = Model.ComplexityRating.GetValueOrDefault();
            }

            // The field is written directly and the notification raised unconditionally, bypassing
            // the setter's equality check, so the view is refreshed even when the total is
            // unchanged.
            base.RaisePropertyChanged(() => TotalStockComplexity);
        }

        /// <summary>
        /// Holds the derived total. A value assigned through the setter is replaced the next time
        /// any complexity input changes and SetTotalStockComplexity runs.
        /// </summary>
        public int TotalStockComplexity
        {
            get
            {
                return _totalStockComplexity;
            }
            set
            {
                if (_totalStockComplexity != value)
                {
                    _totalStockComplexity = value;
                    base.RaisePropertyChanged(() => TotalStockComplexity);
                }
            }
        }

        public DateTime? PurchaseDate
        {
            get
            {
                return Model.PurchaseDate;
            }
            set
            {
                if (Model.PurchaseDate != value)
                {
                    Model.PurchaseDate = value;
                    base.RaisePropertyChanged(() => PurchaseDate);
                }
            }
        }

        public decimal? PurchasePrice
        {
            get
            {
                return Model.PurchasePrice;
            }
            set
            {
                if (Model.PurchasePrice != value)
                {
                    Model.PurchasePrice = value;
                    base.RaisePropertyChanged(() => PurchasePrice);
                }
            }
        }
        
        /// <summary>
        /// Has no setter and raises no notification itself. It mirrors IsTrackable, so the view
        /// only re-reads it when a change for this name is raised.
        /// </summary>
        public bool ShowPurchaseDetails
        {
            get
            {
                return IsTrackable;
            }
        }

        /// <summary>
        /// Comment slots 1, 2 and 3 use indexes 0, 1 and 2 of the shared helpers. Each setter
        /// passes its index, the value and a lambda naming itself, in the same form this class
        /// gives RaisePropertyChanged.
        /// </summary>
        public string Comment1Text
        {
            get
            {
                return GetCommentText(0);
            }
            set
            {
                SetCommentText(0, value, () => Comment1Text);
            }
        }

        /// <summary>
        /// Reads and writes the label flag of the first comment slot, index 0, through the shared
        /// helpers.
        /// </summary>
        public bool Comment1IsLabel
        {
            get
            {
                return GetCommentIsLabel(0);
            }
            set
            {
                SetCommentIsLabel(0, value, () => Comment1IsLabel);
            }
        }

        /// <summary>
        /// Reads and writes the checklist flag of the first comment slot, index 0.
        /// </summary>
        public bool Comment1IsCheckList
        {
            get
            {
                return GetCommentIsCheckList(0);
            }
            set
            {
                SetCommentIsCheckList(0, value, () => Comment1IsCheckList);
            }
        }

        /// <summary>
        /// The second comment slot uses index 1. Keeping index and property name paired here
        /// matters, since the helpers rely on the passed lambda.
        /// </summary>
        public string Comment2Text
        {
            get
            {
                return GetCommentText(1);
            }
            set
            {
                SetCommentText(1, value, () => Comment2Text);
            }
        }

        public bool Comment2IsLabel
        {
            get
            {
                return GetCommentIsLabel(1);
            }
            set
            {
                SetCommentIsLabel(1, value, () => Comment2IsLabel);
            }
        }

        public bool Comment2IsCheckList
        {
            get
            {
                return GetCommentIsCheckList(1);
            }
            set
            {
                SetCommentIsCheckList(1, value, () => Comment2IsCheckList);
            }
        }
        
        /// <summary>
        /// The third comment slot uses index 2, the last of the three.
        /// </summary>
        public string Comment3Text
        {
            get
            {
                return GetCommentText(2);
            }
            set
            {
                SetCommentText(2, value, () => Comment3Text);
            }
        }

        public bool Comment3IsLabel
        {
            get
            {
                return GetCommentIsLabel(2);
            }
            set
            {
                SetCommentIsLabel(2, value, () => Comment3IsLabel);
            }
        }

        public bool Comment3IsCheckList
        {
            get
            {
                return GetCommentIsCheckList(2);
            }
            set
            {
                SetCommentIsCheckList(2, value, () => Comment3IsCheckList);
            }
        }

        /// <summary>
        /// Only replacing the whole collection raises a notification here. Adds and removes inside
        /// it are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<PackAlertDTO> Alerts
        {
            get
            {
                return _alerts;
            }
            set
            {
                if (_alerts != value)
                {
                    _alerts = value;
                    base.RaisePropertyChanged(() => Alerts);
                }
            }
        }

        /// <summary>
        /// Changing the selection refreshes the edit and delete alert commands so their enabled
        /// state follows it. AlertEditButtonText is also announced as changed, so the view re-reads
        /// the button text for the new selection.
        /// </summary>
        public PackAlertDTO SelectedAlert
        {
            get
            {
                return _selectedAlert;
            }
            set
            {
                if (_selectedAlert != value)
                {
                    _selectedAlert = value;
                    _editAlertCommand.RaiseCanExecuteChanged();
                    _deleteAlertCommand.RaiseCanExecuteChanged();
                    base.RaisePropertyChanged(() => SelectedAlert);
                    base.RaisePropertyChanged(() => AlertEditButtonText);
                }
            }
        }


        /// <summary>
        /// CheckSecondarySterileMethod runs after the model holds the new method and the change has
        /// been raised, so it sees the updated id.
        /// </summary>
        public Guid? PackSterileMethodId
        {
            get
            {
                return Model.PackSterileMethodId;
            }
            set
            {
                if (Model.PackSterileMethodId != value)
                {
                    Model.PackSterileMethodId = value;
                    base.RaisePropertyChanged(() => PackSterileMethodId);
                    CheckSecondarySterileMethod();
                }
            }
        }

        #endregion

    }
}
