/*
 * Declares the packing machine requests: standard search, save, get, remove and recover, a lookup
 * by name, and two cached list requests. The lookup by name has value equality on Name, so two
 * separate instances with the same Name compare equal and hash alike. The two list requests are
 * marked for client-side response caching in the "LookupsClient" region for
 * Caching.LookupsClientCacheExpiryHrs hours.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Requests.IAP
{
    public sealed class SearchPackingMachineRequest : SearchEntityRequest<PackingMachineFilterDTO>
    {
    }

    public sealed class SavePackingMachineRequest : SaveEntityRequest<PackingMachineFullDTO>
    {
    }

    public sealed class GetPackingMachineRequest : GetEntityRequest
    {
    }

    public sealed class RemovePackingMachineRequest : RemoveEntityRequest
    {
    }

    public sealed class RecoverPackingMachineRequest : RecoverEntityRequest
    {
    }
    
    public sealed class GetPackingMachineByNameRequest : CustomRequest
    {
        public string Name { get; set; }

        /// <summary>
        /// The static Object.Equals returns true only when other is null, which turns a null
        /// argument into false without a NullReferenceException.
        /// </summary>
        public bool Equals(GetPackingMachineByNameRequest other)
        {
            if (Object.Equals(other, null))
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // String equality here is ordinal and case-sensitive: "Vac1" equals "Vac1" but not
            // "vac1". Two null Names also count as equal.
            return Object.Equals(other.Name, this.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type check; the class is sealed, so no subclass can reach this point.
            if (obj.GetType() != typeof(GetPackingMachineByNameRequest))
            {
                return false;
            }

            return Equals((GetPackingMachineByNameRequest)obj);
        }

        public override int GetHashCode()
        {
            // A null Name hashes to 0, and equal Names give equal hashes, which keeps this
            // consistent with Equals.
            return Name != null ? Name.GetHashCode() : 0;
        }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetAllTyphoonPackingMachinesRequest : GetEntityListRequest
    {
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetAllVacuumPackingMachinesRequest : GetEntityListRequest
    {
    }
}
