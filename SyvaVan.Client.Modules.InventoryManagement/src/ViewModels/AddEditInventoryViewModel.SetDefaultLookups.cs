/*
 * Builds the option lists behind the add/edit inventory form's drop-downs from lookup lists that
 * other code supplies, one setter method per lookup kind. Each method copies its input into a
 * fresh ObservableCollection and then branches on IsEditing. When adding, it publishes the
 * collection at once, and a few methods also record the entry flagged IsDefault. When editing, it
 * passes the model's stored id and a callback to AddDtoIfNotInList, and the callback publishes the
 * collection and raises the matching change notification. The site-location and theatre-group
 * methods also pass a fetch delegate that asks DataService for a single entity by id.
 */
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

        /// <summary>
        /// Sets the pack model choices; in add mode it is also the only method here that preselects
        /// a value on the form itself rather than remembering it in a field.
        /// </summary>
        private void SetDefaultPackModel(IList<LookupHeaderDTO> list)
        {
            // Copying into a new collection means the caller's list is never modified, including
            // when an entry is added for the edited record.
            var packModels = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                // The callback assigns PackModels, so in edit mode the property is set only when
                // AddDtoIfNotInList invokes it.
                packModels.AddDtoIfNotInList(Model.PackModelId, () =>
                {
                    PackModels = packModels;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackModelId);
                });
            }
            else
            {
                PackModels = packModels;
                // If the list holds ids 4, 7 and 9 and only 7 has IsDefault set, PackModelId
                // becomes 7; if several are flagged, the first in list order wins, and if none is
                // flagged PackModelId keeps its current value.
                var defaultLookup = packModels.FirstOrDefault(lu => lu.IsDefault);
                if (defaultLookup != null) PackModelId = defaultLookup.Id;
            }
        }

        private void SetDefaultPackCategory(IList<LookupHeaderDTO> list)
        {
            // Unlike pack models, categories get no default selection in add mode, so the form
            // starts with whatever PackCategoryId already holds.
            var packCategories = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                packCategories.AddDtoIfNotInList(Model.PackCategoryId, () =>
                {
                    PackCategories = packCategories;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackCategoryId);
                });
            }
            else
            {
                PackCategories = packCategories;
            }
        }

        private void SetDefaultInstrumentPackSize(IList<LookupHeaderDTO> list)
        {
            var instrumentPackItemSizes = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                instrumentPackItemSizes.AddDtoIfNotInList(Model.InstrumentPackItemSizeId, () =>
                {
                    InstrumentPackItemSizes = instrumentPackItemSizes;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => InstrumentPackItemSizeId);
                });
            }
            else
            {
                // In add mode the default size is stored in _defaultInstrumentPackSize rather than
                // assigned to InstrumentPackItemSizeId, so the selection itself is left unchanged
                // here.
                InstrumentPackItemSizes = instrumentPackItemSizes;
                var defaultLookup = InstrumentPackItemSizes.FirstOrDefault(lu => lu.IsDefault);
                // When no entry is flagged IsDefault, _defaultInstrumentPackSize keeps its
                // previous value.
                if (defaultLookup != null) _defaultInstrumentPackSize = defaultLookup.Id;
            }
        }

        private void SetDefaultLimitedUsePackSize(IList<LookupHeaderDTO> list)
        {
            var limitedUsePackItemSizes = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                limitedUsePackItemSizes.AddDtoIfNotInList(Model.LimitedUsePackItemSizeId, () =>
                {
                    LimitedUsePackItemSizes = limitedUsePackItemSizes;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => LimitedUsePackItemSizeId);
                });
            }
            else
            {
                // Follows the same pattern as the instrument sizes, but the default goes to
                // _defaultLimitedUsePackSize.
                LimitedUsePackItemSizes = limitedUsePackItemSizes;
                var defaultLookup = LimitedUsePackItemSizes.FirstOrDefault(lu => lu.IsDefault);
                if (defaultLookup != null) _defaultLimitedUsePackSize = defaultLookup.Id;
            }
        }

        private void SetDefaultImplantPackSize(IList<LookupHeaderDTO> list)
        {
            var implantPackItemSizes = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                implantPackItemSizes.AddDtoIfNotInList(Model.ImplantPackItemSizeId, () =>
                {
                    ImplantPackItemSizes = implantPackItemSizes;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => ImplantPackItemSizeId);
                });
            }
            else
            {
                // Follows the same pattern again, keeping the implant default in
                // _defaultImplantPackSize.
                ImplantPackItemSizes = implantPackItemSizes;
                var defaultLookup = ImplantPackItemSizes.FirstOrDefault(lu => lu.IsDefault);
                if (defaultLookup != null) _defaultImplantPackSize = defaultLookup.Id;
            }
        }

        private void SetDefaultPackSterileMethod(IList<LookupHeaderDTO> list)
        {
            var packSterileMethods = new ObservableCollection<LookupHeaderDTO>(list);
            // Secondary choices are the full list minus any entry whose Name equals
            // LookupNameEnum.SDMethodSecondarySterilizationType; this is a separate collection, so
            // changes to it do not affect packSterileMethods.
            var secondaryList =
                new ObservableCollection<LookupHeaderDTO>(
                    list.Where(x => x.Name != LookupNameEnum.SDMethodSecondarySterilizationType));
            if (IsEditing)
            {
                packSterileMethods.AddDtoIfNotInList(Model.PackSterileMethodId, () =>
                {
                    PackSterileMethods = packSterileMethods;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackSterileMethodId);
                });


                // The edited record's secondary id is checked against secondaryList, not the
                // primary list, so a missing secondary method is only added to the secondary
                // choices.
                secondaryList.AddDtoIfNotInList(Model.SecondarySterileMethodId, () =>
                {
                    // The filter runs inside the callback, so it uses PackSterileMethodId as it is
                    // when the callback runs, not when this method was entered.
                    if (PackSterileMethodId.HasValue)
                    {
                        // The primary method is removed from the secondary choices. For example,
                        // with secondary ids 1, 2 and 3 and a primary id of 2, the secondary list
                        // becomes 1 and 3.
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
                PackSterileMethods = packSterileMethods;
                // The same exclusion applies when adding; with no primary method selected, every
                // entry in secondaryList is offered.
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
            // This call runs after both branches, so in add mode it sees the secondary list that
            // was just assigned.
            CheckSecondarySterileMethod();
        }

        private void SetDefaultWashMethod(IList<LookupHeaderDTO> list)
        {
            // Wash methods have no edit-mode handling and no default; the list is only copied and
            // published.
            PackWashMethods = new ObservableCollection<LookupHeaderDTO>(
                list
                );
        }

        private void SetDefaultWahserProgramType(IList<LookupHeaderDTO> list)
        {
            var washerProgramTypes = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                washerProgramTypes.AddDtoIfNotInList(Model.PackWasherProgramTypeId, () =>
                {
                    WasherProgramTypes = washerProgramTypes;
                    // Here the notification is raised for the collection property itself, not for
                    // PackWasherProgramTypeId as the other methods do for their id properties.
                    RaisePropertyChanged(() => WasherProgramTypes);
                });
            }
            else
            {
                WasherProgramTypes = washerProgramTypes;
            }
        }

        private void SetDefaultAutoclaveProgramType(IList<LookupHeaderDTO> list)
        {
            var autoclaveProgramTypes = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                autoclaveProgramTypes.AddDtoIfNotInList(Model.PackAutoclaveProgramTypeId, () =>
                {
                    AutoclaveProgramTypes = autoclaveProgramTypes;
                    // This also raises a notification for the collection rather than for
                    // PackAutoclaveProgramTypeId.
                    RaisePropertyChanged(() => AutoclaveProgramTypes);
                });
            }
            else
            {
                AutoclaveProgramTypes = autoclaveProgramTypes;
            }
        }

        private void SetDefaultPackRating(IList<LookupHeaderDTO> list)
        {
            var packRatings = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                packRatings.AddDtoIfNotInList(Model.PackRatingId, () =>
                {
                    PackRatings = packRatings;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackRatingId);
                });
            }
            else
            {
                // In add mode pack ratings get no default selection.
                PackRatings = packRatings;
            }
        }

        private void SetDefaultPackSkillLevel(IList<LookupHeaderDTO> list)
        {
            var packSkillLevels = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                packSkillLevels.AddDtoIfNotInList(Model.PackSkillLevelId, () =>
                {
                    PackSkillLevels = packSkillLevels;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => PackSkillLevelId);
                });
            }
            else
            {
                // In add mode skill levels get no default selection either.
                PackSkillLevels = packSkillLevels;
            }
        }

        private void SetDefaultOwnerSiteLocation(IList<ForeignKeyItemWithCode> list)
        {
            // Sites are sorted by Description before being wrapped, so the drop-down is
            // alphabetical regardless of the input order.
            var ownerSiteLocations = new ObservableCollection<ForeignKeyItemWithCode>(list.OrderBy(x => x.Description));
            if (IsEditing)
            {
                ownerSiteLocations.AddDtoIfNotInList(Model.OwnerSiteId, () =>
                {
                    OwnerSiteLocations = ownerSiteLocations;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => OwnerSiteId);
                }, (ownerSiteId, addToList) =>
                {
                    // The third argument receives an id and an addToList delegate; it fetches that
                    // single site location by id and passes the converted entity to addToList when
                    // the response arrives.
                    DataService.DispatchRequest<GetSiteLocationRequest, SiteLocationResponse>(
                        new GetSiteLocationRequest { EntityId = ownerSiteId },
                        response => addToList(response.Entity.ToForeignKeyItemWithCode()));
                });
            }
            else
            {
                OwnerSiteLocations = ownerSiteLocations;
            }
        }

        private void SetDefaultTheatreItemGroup(IList<ForeignKeyItem> list)
        {
            // Theatre item groups are also ordered by Description, the same as the site locations.
            var theatreItemGroups = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                theatreItemGroups.AddDtoIfNotInList(Model.TheatreItemGroupId, () =>
                {
                    TheatreItemGroups = theatreItemGroups;
                    // since the range is suspended during initialization, we need to
                    // raise the property here
                    RaisePropertyChanged(() => TheatreItemGroupId);
                }, (theatreItemGroupId, addToList) =>
                {
                    // This works the same as the owner-site fetch: it requests one theatre item
                    // group by id and hands the ForeignKeyItem built from it to addToList.
                    DataService.DispatchRequest<GetTheatreItemGroupRequest, TheatreItemGroupResponse>(
                        new GetTheatreItemGroupRequest { EntityId = theatreItemGroupId },
                        response => addToList(response.Entity.ToForeignKeyItem()));
                });
            }
            else
            {
                TheatreItemGroups = theatreItemGroups;
            }
        }

        #endregion Private Methods
    }
}
