using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
  /// <summary>
  /// ViewModel interface for ActiveDespatchTrolleyViewModel
  /// </summary>
  [Export(typeof(IActiveDespatchTrolleyViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public class ActiveDespatchTrolleyViewModel : SearchResultsViewModel<TrolleyFilterDTO, ActiveDespatchTrolleyDTO>, IActiveDespatchTrolleyViewModel
  {
    /// <summary>
    /// The packs
    /// </summary>
    private readonly ObservableCollection<ActiveDespatchTrolleyPackViewModel> _packs;

    /// <summary>
    /// The transfer workstation transfer point
    /// if we load from the workstation places a filter against here
    /// </summary>
    private Guid? _transferPointId;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveDespatchTrolleyViewModel" /> class.
    /// </summary>
    [ImportingConstructor]
    public ActiveDespatchTrolleyViewModel()
    {
      this._packs = new ObservableCollection<ActiveDespatchTrolleyPackViewModel>();
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>The title.</value>
    public override string Title => "Active Despatch Trolleys";

    /// <summary>
    /// Gets the packs.
    /// </summary>
    /// <value>The packs.</value>
    public ObservableCollection<ActiveDespatchTrolleyPackViewModel> Packs => this._packs;

    /// <summary>
    /// Gets a value indicating whether to show assigned location.
    /// </summary>
    /// <value><c>true</c> if show assigned location; otherwise, <c>false</c>.</value>
    public bool ShowAssignedLocation => !this._transferPointId.HasValue;

    /// <summary>
    /// Sets the packs.
    /// </summary>
    private void SetPacks()
    {
      // The grid rows are rebuilt from scratch on every selection change, so rows from the
      // previously selected trolley never linger; with no selection the grid stays empty.
      this._packs.Clear();
      if (this.SelectedResult != null)
      {
        foreach (var pack in this.SelectedResult.Packs)
        {
          // Each row keeps the trolley as well as the pack, so it can be built for whichever
          // trolley was selected at that moment.
          this._packs.Add(new ActiveDespatchTrolleyPackViewModel(this.SelectedResult, pack));
        }
      }
    }

    /// <inheritdoc/>
    protected override void OnSelectedResultChanged()
    {
      // The base handling runs first so SelectedResult is settled before the pack rows are built
      // from it.
      base.OnSelectedResultChanged();
      this.SetPacks();
    }

    /// <summary>
    /// Dispatxhes the search request
    /// </summary>
    /// <param name="callback">call back</param>
    protected override void DispatchSearchRequest(Action<SearchEntityResponse<ActiveDespatchTrolleyDTO>> callback)
    {
      // ActiveModule is cleared before the other filter fields are set and assigned again last, so
      // it always ends up as the module currently active in the authorization service.
      this.Filter.ActiveModule = null;
      this.Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
      // Null outside the transfer office, so the filter only narrows to a transfer point when
      // navigation set one.
      this.Filter.CurrentTransferPointId = this._transferPointId;
      this.Filter.ActiveModule = this.AuthorizationService.ActiveModule;

      var request = new GetActiveDespatchTrolleyRequest { EntityFilter = this.Filter };
      this.DataService.DispatchRequest<GetActiveDespatchTrolleyRequest, ActiveDespatchTrolleyResponse>(request, (response) =>
      {
        // The base callback fills Results first; the first trolley is then auto-selected so its
        // details and packs show without a click. An empty result leaves the selection unchanged.
        callback(response);
        if (this.Results.Count > 0)
        {
          this.SelectedResult = this.Results[0];
        }
      });
    }

    /// <inheritdoc />
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      // Reset on every navigation so a transfer point from an earlier visit never carries over
      // into a non-transfer-office session.
      this._transferPointId = null;

      if (this.AuthorizationService.ActiveModule.HasValue)
      {
        if (this.AuthorizationService.ActiveModule.Value == ModuleEnum.TransferOffice)
        {
          // In the transfer office the region context is expected to hold a
          // TransferWorkstationDTO; its transfer point limits the search and hides the
          // assigned-location fields.
          var workstationDto = this.GetDataFromRegionContext<TransferWorkstationDTO>();

          this._transferPointId = workstationDto.TransferPointId;
          // ShowAssignedLocation is derived from _transferPointId, so the view must be told when
          // the field changes.
          this.RaisePropertyChanged(() => this.ShowAssignedLocation);
        }
      }

      // Runs after _transferPointId is set, because the base navigation may dispatch the search
      // that reads it.
      base.OnNavigatedToView(navigationContext, callback);
    }
  }

  /// <summary>
  /// Pack View model
  /// </summary>
  public class ActiveDespatchTrolleyPackViewModel : NotificationObject
  {
    /// <summary>
    /// The trolley
    /// </summary>
    private readonly ActiveDespatchTrolleyDTO _trolley;

    /// <summary>
    /// The pack
    /// </summary>
    private readonly ActiveMachinePackDTO _pack;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveDespatchTrolleyPackViewModel" /> class.
    /// </summary>
    /// <param name="trolley">The trolley.</param>
    /// <param name="pack">The pack.</param>
    public ActiveDespatchTrolleyPackViewModel(ActiveDespatchTrolleyDTO trolley, ActiveMachinePackDTO pack)
    {
      this._trolley = trolley;
      this._pack = pack;
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <value>The model.</value>
    public ActiveMachinePackDTO Model => this._pack;

    /// <summary>
    /// Gets the barcode.
    /// </summary>
    /// <value>The barcode.</value>
    public string Barcode => this._pack.UniqueCode;

    /// <summary>
    /// Gets the user code.
    /// </summary>
    /// <value>The user code.</value>
    public string UserCode => this._pack.UserCode;

    /// <summary>
    /// Gets the giai.
    /// </summary>
    /// <value>The giai.</value>
    public string GIAI => this._pack.GIAI;

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description => this._pack.Description;

    /// <summary>
    /// Gets the quantity.
    /// </summary>
    /// <value>The quantity.</value>
    public int Quantity => this._pack.Quantity;

    /// <summary>
    /// Gets the current pack priority.
    /// </summary>
    /// <value>The current pack priority.</value>
    public PackPriorityEnum CurrentPackPriority => this._pack.CurrentPackPriority;

    /// <summary>
    /// Gets the date loaded.
    /// </summary>
    /// <value>The date loaded.</value>
    public string DateLoaded
    {
      get
      {
        // An unloaded pack shows blank date and time rather than a default date.
        if (this._pack.DateTimeLoaded.HasValue)
        {
          return this._pack.DateTimeLoaded.Value.ToShortDateString();
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the time loaded.
    /// </summary>
    /// <value>The time loaded.</value>
    public string TimeLoaded
    {
      get
      {
        if (this._pack.DateTimeLoaded.HasValue)
        {
          return this._pack.DateTimeLoaded.Value.ToShortTimeString();
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the operator.
    /// </summary>
    /// <value>The operator.</value>
    public string Operator => this._pack.LastOperator;

    /// <summary>
    /// Determines whether this instance is equal to the specified object.
    /// </summary>
    /// <param name="obj">The object to compare with the current object.</param>
    /// <returns>
    ///   <c>true</c> if instance is equal to the specified object; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      // Rows compare equal by their pack alone, ignoring the trolley, and hash the same way, so
      // the two stay consistent.
      var p = obj as ActiveDespatchTrolleyPackViewModel;
      return p != null && this._pack.Equals(p._pack);
    }

    /// <summary>Serves as a hash function for a particular type.</summary>
    /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
    public override int GetHashCode()
    {
      return this._pack.GetHashCode();
    }
  }
}
