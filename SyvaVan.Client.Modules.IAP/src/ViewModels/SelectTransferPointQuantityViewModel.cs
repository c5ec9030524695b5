/*
 * Popup that asks for a transfer point and a quantity and returns them by publishing a shared
 * SoftPackFullDTO whenever the view goes back. Navigation seeds an optional default transfer point
 * and a 1 to 100 quantity range, and InitViewData loads the transfer points sorted by description.
 * OK is enabled only when both values are usable. Cancelling sets Quantity to -1 before the base
 * cancel handling, so a published -1 marks a cancel.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
  /// <summary>
  /// Presentation Model class for the SelectTransferPointView. 
  /// </summary>
  [Export(typeof(ISelectTransferPointQuantityViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class SelectTransferPointQuantityViewModel :
      NavigationAwareViewModel, ISelectTransferPointQuantityViewModel
  {
      #region Private Properties
      private DelegateCommand _okCommand;
      private readonly ILookupsDataService _lookUpsDataService;
      private IEnumerable<ForeignKeyItem> _transferPointList;
      private Guid _transferPointId;
      private Guid? _defaultTransferPoint;
      private int _selectedQuantity;
      /// <summary>
      /// One instance per view model, filled by Proceed or marked by cancel, then published in
      /// OnGoBack.
      /// </summary>
      private SoftPackFullDTO _softPack;
      #endregion

      #region CTOR/Dependency properties

      [ImportingConstructor]
      public SelectTransferPointQuantityViewModel(ILookupsDataService lookUpsDataService)
      {
          _lookUpsDataService = lookUpsDataService;
          _okCommand = new DelegateCommand(Proceed, CanProceed);
          _softPack = new SoftPackFullDTO();
      }

      #endregion

      public string Title { get { return "Select Transfer Point"; } }

      public ICommand OKCommand { get { return _okCommand; } }

      public IEnumerable<ForeignKeyItem> TransferPointList 
      {
          get
          {
              return _transferPointList;
          }
          set
          {
              if (_transferPointList != value)
              {
                  _transferPointList = value;
                  RaisePropertyChanged(() => TransferPointList);
              }
          }
      }

      public Guid TransferPointId
      {
          get { return _transferPointId; }
          set
          {
              if (_transferPointId != value)
              {
                  _transferPointId = value;
                  RaisePropertyChanged(() => TransferPointId);
                  _okCommand.RaiseCanExecuteChanged();
              }
          }
      }

      /// <summary>
      /// This setter raises no PropertyChanged itself, so OnNavigatedToView raises it explicitly
      /// after assigning.
      /// </summary>
      public int SelectedQuantity
      {
          get { return _selectedQuantity; }
          set
          {
              if (_selectedQuantity != value)
              {
                  _selectedQuantity = value;
                  _okCommand.RaiseCanExecuteChanged();
              }
          }
      }

      /// <summary>
      /// These plain auto-properties do not notify, hence the explicit RaisePropertyChanged calls
      /// after each assignment in OnNavigatedToView.
      /// </summary>
      public int MaxQuantity { get; set; }
      public int MinQuantity { get; set; }

      #region Private members

      /// <summary>
      /// Checks only a non-empty point and a positive quantity. For example, a default point with
      /// quantity 1 enables OK, while Guid.Empty disables it.
      /// </summary>
      private bool CanProceed()
      {
          return ((TransferPointId != Guid.Empty) && ( SelectedQuantity > 0));
      }

      private void Proceed()
      {
          // Guards against a direct call while the command's CanExecute is false.
          if (!CanProceed())
              throw new InvalidOperationException();

          _softPack.Quantity = SelectedQuantity;
          _softPack.TransferPointId = TransferPointId;
          GoBack();
      }

      protected override void OnCancelButtonSelected()
      {
          // -1 is the cancel marker carried by the published object.
          _softPack.Quantity = -1;
          base.OnCancelButtonSelected();
      }

      protected override void OnGoBack(bool canContinue)
      {
          // Publishes on every go-back, whether it comes from Proceed or from cancel.
          EventAggregator.GetEvent<CompositePresentationEvent<SoftPackFullDTO>>().Publish(_softPack);
          base.OnGoBack(canContinue);
      }

      #endregion

      #region Protected members
      protected override void InitViewData()
      {
          base.InitViewData();

          _lookUpsDataService.GetAllTransferPoints(
              (list) =>
              {
                  // Sorted by description for display.
                  TransferPointList = list.OrderBy(x => x.Description);
              },
              false);

      }

      public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
      {
          // When no id is obtained, TransferPointId keeps its value, which is Guid.Empty on a new
          // instance, so OK stays disabled until a point is picked.
          _defaultTransferPoint = GetIdFromString(navigationContext.Parameters["DefaultTransferPoint"]);

          if (_defaultTransferPoint.HasValue)
          {
              this.TransferPointId = _defaultTransferPoint.Value;
          }

          this.MaxQuantity = 100;
          RaisePropertyChanged(() => MaxQuantity);

          this.MinQuantity = 1;
          RaisePropertyChanged(() => MinQuantity);

          // Starting at the minimum of 1 means a preset default point enables OK straight away.
          this.SelectedQuantity = 1;
          RaisePropertyChanged(() => SelectedQuantity);

          base.OnNavigatedToView(navigationContext, () => { callback(); });
      }
      #endregion
  }
}
