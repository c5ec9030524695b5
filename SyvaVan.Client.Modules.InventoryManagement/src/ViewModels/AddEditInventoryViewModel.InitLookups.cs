/*
 * Fills the add/edit inventory view model's lookup collections and default selections from lookup
 * lists passed in as arguments. Each default helper scans a list for the first entry flagged
 * IsDefault, copies its Id into the matching selected-id property, and changes nothing if no entry
 * is flagged. Each collection helper wraps its list in a new ObservableCollection. In add mode it
 * assigns that collection straight to the bound property. In edit mode it passes the model's
 * stored id and a callback to AddDtoIfNotInList, and only that callback assigns the collection and
 * raises change for the selected id.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Requests.Admin;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using SyvaVan.Client.Infrastructure.Extensions;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// View model for the detail view.
    /// </summary>
    public sealed partial class AddEditInventoryViewModel
        : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        /// <summary>
        /// Picks the first speciality flagged IsDefault, so if several are flagged, the earliest in
        /// list order wins; an empty list leaves SpecialityId as it was, and a null list throws
        /// from FirstOrDefault.
        /// </summary>
        private void InitDefaultSpeciality(IList<LookupHeaderDTO> specialities)
        {
            LookupHeaderDTO defaultLookup = specialities
                .FirstOrDefault(pi => pi.IsDefault);

            if (defaultLookup != null)
            {
                SpecialityId = defaultLookup.Id;
            }
        }

        /// <summary>
        /// Same rule as the speciality default: first IsDefault entry wins, and with no flagged
        /// entry PackGroupId keeps its current value.
        /// </summary>
        private void InitDefaultGroup(IList<LookupHeaderDTO> groups)
        {
            LookupHeaderDTO defaultLookup = groups
                .FirstOrDefault(pi => pi.IsDefault);

            if (defaultLookup != null)
            {
                PackGroupId = defaultLookup.Id;
            }
        }

        /// <summary>
        /// Sets the default sterilise method and derives from the same entry whether a secondary
        /// method is allowed.
        /// </summary>
        private void InitSterilizeMethods(IList<LookupHeaderDTO> methods)
        {
            LookupHeaderDTO defaultLookup = methods.FirstOrDefault(pi => pi.IsDefault);
            if (defaultLookup != null)
            {
                PackSterileMethodId = defaultLookup.Id;
                // The flag is false only when the default's Name equals StreamSterilisation; any
                // other default name gives true, and with no default the flag is left untouched.
                IsSecondarySterileMethodAllowed =
                    defaultLookup.Name != LookupNameEnum.StreamSterilisation;
            }
        }

        /// <summary>
        /// Selects the default machine wash method and, only when such a default exists, also seeds
        /// the manual and ultrasonic wash ids.
        /// </summary>
        private void InitWashMethods(IList<LookupHeaderDTO> methods)
        {
            LookupHeaderDTO defaultLookup = methods.FirstOrDefault(pi => pi.IsDefault);
            if (defaultLookup != null)
            {
                PackMachineWashMethodId = defaultLookup.Id;

                // The manual and ultrasonic ids both take the id of the entry named ManualWashing;
                // if no such entry exists, both keep their previous values even though the machine
                // id was set.
                LookupHeaderDTO manWash = methods.FirstOrDefault(pi =>
                    pi.Name == LookupNameEnum.ManualWashing);

                if (manWash != null)
                {
                    PackManualWashMethodId = manWash.Id;
                    PackUltrasonicWashMethodId = manWash.Id;
                }
            }
        }       

        /// <summary>
        /// First IsDefault entry becomes PackWasherProgramTypeId; with none flagged, the id is
        /// unchanged.
        /// </summary>
        private void InitWasherProgramTypes(IList<LookupHeaderDTO> results)
        {
            LookupHeaderDTO defaultLookup = results.FirstOrDefault(x => x.IsDefault);

            if (defaultLookup != null)
            {
                PackWasherProgramTypeId = defaultLookup.Id;
            }
        }

        /// <summary>
        /// Same pattern for the autoclave program type: first flagged default, otherwise no change.
        /// </summary>
        private void InitAutoclaveProgramTypes(IList<LookupHeaderDTO> results)
        {
            LookupHeaderDTO defaultLookup = results.FirstOrDefault(x => x.IsDefault);

            if (defaultLookup != null)
            {
                PackAutoclaveProgramTypeId = defaultLookup.Id;
            }
        }

        /// <summary>
        /// First IsDefault skill level becomes PackSkillLevelId; an empty list changes nothing.
        /// </summary>
        private void InitSkillLevels(IList<LookupHeaderDTO> levels)
        {
            LookupHeaderDTO defaultLookup = levels.FirstOrDefault(pi => pi.IsDefault);
            if (defaultLookup != null)
            {
                PackSkillLevelId = defaultLookup.Id;
            }
        }

        /// <summary>
        /// First IsDefault rating becomes PackRatingId; with no flagged entry, the current rating
        /// stays.
        /// </summary>
        private void InitRatings(IList<LookupHeaderDTO> ratings)
        {
            LookupHeaderDTO defaultLookup = ratings.FirstOrDefault(pi => pi.IsDefault);

            if (defaultLookup != null)
            {
                PackRatingId = defaultLookup.Id;
            }
        }
       

        private void InitPackItemTypes(IList<LookupHeaderDTO> list)
        {
            // The ObservableCollection constructor copies the list's elements, so later additions
            // to the bound collection do not alter the caller's list.
            ObservableCollection<LookupHeaderDTO> packItemTypes = new ObservableCollection<LookupHeaderDTO>(list);

            // When editing, the collection is published only from inside the callback; if the
            // callback is not invoked, PackItemTypes keeps its previous value.
            if (IsEditing)
            {
                packItemTypes.AddDtoIfNotInList(Model.PackItemTypeId,
                    () =>
                    {
                        PackItemTypes = packItemTypes;
                        // Raised after the collection is assigned, so a view bound to the id reads
                        // it again against the new collection.
                        RaisePropertyChanged(() => PackItemTypeId);
                    });
            }
            else
            {
                PackItemTypes = packItemTypes;
            }
        }

        /// <summary>
        /// Records the default instrument pack type in a field, then publishes the collection as in
        /// the pack item type helper.
        /// </summary>
        private void InitInstrumentPackItemTypes(IList<LookupHeaderDTO> list)
        {
            ObservableCollection<LookupHeaderDTO> instrumentPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list);
            LookupHeaderDTO defaultLookup = instrumentPackItemTypes.FirstOrDefault(
                pi => pi.IsDefault);

            if (defaultLookup != null)
            {
                // The field is written only when a default exists; otherwise it keeps whatever
                // value it held before.
                _defaultInstrumentPackType = defaultLookup.Id;
            }

            if (IsEditing)
            {
                instrumentPackItemTypes.AddDtoIfNotInList(Model.InstrumentPackItemTypeId,
                    () =>
                    {
                        InstrumentPackItemTypes = instrumentPackItemTypes;
                        RaisePropertyChanged(() => InstrumentPackItemTypeId);
                    });
            }
            else
            {
                InstrumentPackItemTypes = instrumentPackItemTypes;
            }
        }

        /// <summary>
        /// Same flow as the instrument helper, storing the limited-use default in its own field.
        /// </summary>
        private void InitLimitedUsePackItemTypes(IList<LookupHeaderDTO> list)
        {
            ObservableCollection<LookupHeaderDTO> limitedUsePackItemTypes = new ObservableCollection<LookupHeaderDTO>(list);
            LookupHeaderDTO defaultLookup = limitedUsePackItemTypes.FirstOrDefault(pi => pi.IsDefault);

            if (defaultLookup != null)
            {
                _defaultLimitedUsePackType = defaultLookup.Id;
            }

            if (IsEditing)
            {
                limitedUsePackItemTypes.AddDtoIfNotInList(
                    Model.LimitedUsePackItemTypeId,
                    () =>
                    {
                        LimitedUsePackItemTypes = limitedUsePackItemTypes;
                        RaisePropertyChanged(() => LimitedUsePackItemTypeId);
                    });
            }
            else
            {
                LimitedUsePackItemTypes = limitedUsePackItemTypes;
            }
        }

        /// <summary>
        /// Same flow again for implant pack item types, storing the default in
        /// _defaultImplantPackType.
        /// </summary>
        private void InitImplantPackItemTypes(IList<LookupHeaderDTO> list)
        {
            ObservableCollection<LookupHeaderDTO> implantPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list);
            LookupHeaderDTO defaultLookup = implantPackItemTypes.FirstOrDefault(
                pi => pi.IsDefault);

            if (defaultLookup != null)
            {
                _defaultImplantPackType = defaultLookup.Id;
            }

            if (IsEditing)
            {
                implantPackItemTypes.AddDtoIfNotInList(Model.ImplantPackItemTypeId,
                    () =>
                    {
                        ImplantPackItemTypes = implantPackItemTypes;
                        RaisePropertyChanged(() => ImplantPackItemTypeId);
                    });
            }
            else
            {
                ImplantPackItemTypes = implantPackItemTypes;
            }
        }

        /// <summary>
        /// Publishes specialities without choosing a default; the default id is set separately by
        /// InitDefaultSpeciality.
        /// </summary>
        private void InitSpecialities(IList<LookupHeaderDTO> list)
        {
            ObservableCollection<LookupHeaderDTO> packSpecialities = new ObservableCollection<LookupHeaderDTO>(list);

            if (IsEditing)
            {
                packSpecialities.AddDtoIfNotInList(Model.SpecialityId,
                    () =>
                    {
                        PackSpecialities = packSpecialities;
                        RaisePropertyChanged(() => SpecialityId);
                    });
            }
            else
            {
                PackSpecialities = packSpecialities;
            }
        }

        /// <summary>
        /// Publishes groups only; InitDefaultGroup sets the default group id.
        /// </summary>
        private void InitGroups(IList<LookupHeaderDTO> list)
        {
            ObservableCollection<LookupHeaderDTO> packGroups = new ObservableCollection<LookupHeaderDTO>(list);

            if (IsEditing)
            {
                packGroups.AddDtoIfNotInList(Model.PackGroupId,
                    () =>
                    {
                        PackGroups = packGroups;
                        RaisePropertyChanged(() => PackGroupId);
                    });
            }
            else
            {
                PackGroups = packGroups;
            }
        }

        private void InitTransferPoints(IList<ForeignKeyItemWithCode> list)
        {
            // Sorted ascending by Description before wrapping, so the bound list shows transfer
            // points in alphabetical order of description.
            ObservableCollection<ForeignKeyItemWithCode> transferPoints = new ObservableCollection<ForeignKeyItemWithCode>(
                list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                transferPoints.AddDtoIfNotInList(Model.DefaultTransferPointId,
                    () =>
                    {
                        TransferPoints = transferPoints;
                        RaisePropertyChanged(() => DefaultTransferPointId);
                    },
                    (transferPointId, addToList) =>
                    {
                        // Fetches the transfer point by id through DataService; the item is added
                        // only inside the response handler.
                        DataService.DispatchRequest<GetTransferPointRequest, SyvaVan.Common.Responses.Admin.TransferPointResponse>(new GetTransferPointRequest { EntityId = transferPointId },
                            (response) =>
                            {
                                // The added item is built from the entity's Id, Location, IsActive
                                // and UserCodePrefix, in that order.
                                addToList(new ForeignKeyItemWithCode(response.Entity.Id,
                                    response.Entity.Location,
                                    response.Entity.IsActive,
                                    response.Entity.UserCodePrefix));
                            });
                    });
            }
            else
            {
                TransferPoints = transferPoints;
            }
        }

        private void InitPackManufacturers(IList<LookupHeaderDTO> list)
        {
            // Manufacturers are sorted by Description before binding, like transfer points.
            ObservableCollection<LookupHeaderDTO> packManufacturers = new ObservableCollection<LookupHeaderDTO>(
                list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                packManufacturers.AddDtoIfNotInList(Model.PackManufacturerId,
                    () =>
                    {
                        PackManufacturers = packManufacturers;
                        RaisePropertyChanged(() => PackManufacturerId);
                    });
            }
            else
            {
                // In add mode the collection is assigned before a default is chosen, so the chosen
                // id refers to an item already in the bound list.
                PackManufacturers = packManufacturers;
                // A default manufacturer is applied only when adding; in edit mode the model's
                // PackManufacturerId is kept.
                LookupHeaderDTO defaultLookup = packManufacturers.FirstOrDefault(
                    lu => lu.IsDefault);

                if (defaultLookup != null)
                {
                    PackManufacturerId = defaultLookup.Id;
                }
            }
        }


        private void InitManufacturerSuppliers(IList<ForeignKeyItem> list)
        {
            // Suppliers are sorted by Description before binding.
            ObservableCollection<ForeignKeyItem> supplierList = new ObservableCollection<ForeignKeyItem>(
                list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                supplierList.AddDtoIfNotInList(Model.SupplierId,
                    () =>
                    {
                        SupplierList = supplierList;
                        RaisePropertyChanged(() => SupplierId);
                    },
                    (supplierId, addToList) =>
                    {
                        DataService.DispatchRequest<GetSupplierRequest, SyvaVan.Common.Responses.Admin.SupplierResponse>(new GetSupplierRequest { EntityId = supplierId },
                            (response) =>
                            {
                                addToList(response.Entity.ToForeignKeyItem());
                            });
                    });
            }
            else
            {
                SupplierList = supplierList;
            }
        }
    }
}
