using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Resources;
using System.Windows;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Utils;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        #region Private Methods

        private void SetDefaultPackModel(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            // When editing, the list is assigned only inside the callback, after the record's
            // current model is ensured to be present; the selection is kept from the record
            // instead of preselecting the default.
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.PackModelId, () =>
                {
                    PackModels = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackModelId);
                });
            }
            else
            {
                PackModels = olist;
                // When creating, the first lookup flagged IsDefault becomes the selection; if none
                // is flagged, PackModelId is left unchanged.
                var deflu = olist.FirstOrDefault(lu => lu.IsDefault);
                if (deflu != null) PackModelId = deflu.Id;
            }
        }

        private void SetDefaultPackCategory(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                // Category, rating, skill level, program types, owner site and theatre group get
                // no default preselected on create; only the edit path keeps a current value.
                olist.AddDtoIfNotInList(Model.PackCategoryId, () =>
                {
                    PackCategories = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackCategoryId);
                });
            }
            else
            {
                PackCategories = olist;
            }
        }

        private void SetDefaultInstrumentPackSize(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.InstrumentPackItemSizeId, () =>
                {
                    InstrumentPackItemSizes = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => InstrumentPackItemSizeId);
                });
            }
            else
            {
                InstrumentPackItemSizes = olist;
                // The default size is stored in a field rather than selected, so the pack size is
                // applied elsewhere; with no IsDefault entry the field keeps its previous value.
                var deflu = InstrumentPackItemSizes.FirstOrDefault(lu => lu.IsDefault);
                if (deflu != null) _defaultInstrumentPackSize = deflu.Id;
            }
        }

        private void SetDefaultLimitedUsePackSize(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.LimitedUsePackItemSizeId, () =>
                {
                    LimitedUsePackItemSizes = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => LimitedUsePackItemSizeId);
                });
            }
            else
            {
                LimitedUsePackItemSizes = olist;
                // Stored for later use like the instrument pack size; left unchanged when no entry
                // is flagged IsDefault.
                var deflu = LimitedUsePackItemSizes.FirstOrDefault(lu => lu.IsDefault);
                if (deflu != null) _defaultLimitedUsePackSize = deflu.Id;
            }
        }

        private void SetDefaultImplantPackSize(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.ImplantPackItemSizeId, () =>
                {
                    ImplantPackItemSizes = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => ImplantPackItemSizeId);
                });
            }
            else
            {
                ImplantPackItemSizes = olist;
                // Stored for later use like the other pack sizes; left unchanged when no entry is
                // flagged IsDefault.
                var deflu = ImplantPackItemSizes.FirstOrDefault(lu => lu.IsDefault);
                if (deflu != null) _defaultImplantPackSize = deflu.Id;
            }
        }

        private void SetDefaultPackSterileMethod(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            // The secondary choices exclude entries whose Name is
            // SDMethodSecondarySterilizationType, and when a primary method is set its Id is
            // filtered out too, so the same method cannot be picked as both primary and secondary.
            var secondaryList =
                new ObservableCollection<LookupHeaderDTO>(
                    list.Where(x => x.Name != LookupNameEnum.SDMethodSecondarySterilizationType));
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.PackSterileMethodId, () =>
                {
                    PackSterileMethods = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackSterileMethodId);
                });


                // The secondary list is rebuilt from secondaryList inside the callback, so a
                // missing current secondary method that AddDtoIfNotInList adds is carried into
                // SecondarySterileMethods before the primary Id is filtered out.
                secondaryList.AddDtoIfNotInList(Model.SecondarySterileMethodId, () =>
                {
                    if (PackSterileMethodId.HasValue)
                    {
                        SecondarySterileMethods =
                            new ObservableCollection<LookupHeaderDTO>(
                                secondaryList.Where(x => x.Id != PackSterileMethodId));
                    }
                    else
                    {
                        SecondarySterileMethods = secondaryList;
                    }
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => SecondarySterileMethodId);
                });
            }
            else
            {
                PackSterileMethods = olist;
                // While creating, no default is preselected for the sterile method, so this only
                // filters when PackSterileMethodId already holds a value at this point.
                if (PackSterileMethodId.HasValue)
                {
                    SecondarySterileMethods =
                        new ObservableCollection<LookupHeaderDTO>(
                            secondaryList.Where(x => x.Id != PackSterileMethodId));
                }
                else
                {
                    SecondarySterileMethods = secondaryList;
                }
            }
            // Runs for both editing and creating, after the secondary list has been set at least
            // on the create path; on the edit path the callbacks may not have run yet if the add
            // is completed later.
            CheckSecondarySterileMethod();
        }

        private void SetDefaultWashMethod(IList<LookupHeaderDTO> list)
        {
            // Wash methods get no editing branch, so the record's current wash method is not added
            // back when it is missing from the list.
            PackWashMethods = new ObservableCollection<LookupHeaderDTO>(
                list
                );
        }

        private void SetDefaultWahserProgramType(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.PackWasherProgramTypeId, () =>
                {
                    WasherProgramTypes = olist;
                    // Unlike the other lists, this raises the collection property rather than the
                    // selected Id.
                    RaisePropertyChanged(() => WasherProgramTypes);
                });
            }
            else
            {
                WasherProgramTypes = olist;
            }
        }

        private void SetDefaultAutoclaveProgramType(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.PackAutoclaveProgramTypeId, () =>
                {
                    AutoclaveProgramTypes = olist;
                    // Raises the collection property rather than the selected Id, as for washer
                    // program types.
                    RaisePropertyChanged(() => AutoclaveProgramTypes);
                });
            }
            else
            {
                AutoclaveProgramTypes = olist;
            }
        }

        private void SetDefaultPackRating(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.PackRatingId, () =>
                {
                    PackRatings = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackRatingId);
                });
            }
            else
            {
                PackRatings = olist;
            }
        }

        private void SetDefaultPackSkillLevel(IList<LookupHeaderDTO> list)
        {
            var olist = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.PackSkillLevelId, () =>
                {
                    PackSkillLevels = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackSkillLevelId);
                });
            }
            else
            {
                PackSkillLevels = olist;
            }
        }

        private void SetDefaultOwnerSiteLocation(IList<ForeignKeyItemWithCode> list)
        {
            // Sorted by Description before the current site may be added, so a fetched missing
            // site is placed wherever AddDtoIfNotInList puts it rather than in sorted order.
            var olist = new ObservableCollection<ForeignKeyItemWithCode>(list.OrderBy(x => x.Description));
            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.OwnerSiteId, () =>
                {
                    OwnerSiteLocations = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => OwnerSiteId);
                }, (ownerSiteId, addToList) =>
                {
                    // When the record's owner site is not among the loaded locations, it is
                    // fetched by Id and added, so an edited record keeps its current site even if
                    // it is no longer in the list.
                    DataService.DispatchRequest<GetSiteLocationRequest, SiteLocationResponse>(
                        new GetSiteLocationRequest { EntityId = ownerSiteId },
                        response => addToList(response.Entity.ToForeignKeyItemWithCode()));
                });
            }
            else
            {
                OwnerSiteLocations = olist;
            }
        }

        private void SetDefaultTheatreItemGroup(IList<ForeignKeyItem> list)
        {
            var olist = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                olist.AddDtoIfNotInList(Model.TheatreItemGroupId, () =>
                {
                    TheatreItemGroups = olist;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => TheatreItemGroupId);
                }, (theatreItemGroupId, addToList) =>
                {
                    // Same as the owner site: a theatre item group missing from the loaded list is
                    // fetched by Id and added so the record's current group stays selectable.
                    DataService.DispatchRequest<GetTheatreItemGroupRequest, TheatreItemGroupResponse>(
                        new GetTheatreItemGroupRequest { EntityId = theatreItemGroupId },
                        response => addToList(response.Entity.ToForeignKeyItem()));
                });
            }
            else
            {
                TheatreItemGroups = olist;
            }
        }

        #endregion Private Methods
    }
}
