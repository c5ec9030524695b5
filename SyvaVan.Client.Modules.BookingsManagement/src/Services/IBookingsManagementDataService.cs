namespace SyvaVan.Client.Modules.BookingsManagement.Services
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Bookings;

    /// <summary>
    /// Interface for the bookings management data service.
    /// </summary>
    public interface IBookingsManagementDataService
    {
        /// <summary>
        /// Gets all procedures.
        /// </summary>
        /// <param name="callback">The callback.</param>
        void GetAllProcedures(Action<IList<ProcedureListDTO>> callback);

        /// <summary>
        /// Gets all procedureExtras.
        /// </summary>
        /// <param name="callback">The callback.</param>
        void GetAllProcedureExtras(Action<IList<ForeignKeyItem>> callback);

        /// <summary>
        /// Gets all parent procedureExtras.
        /// </summary>
        /// <param name="callback">The callback.</param>
        void GetAllParentProcedureExtras(Action<IList<ForeignKeyItem>> callback);

        /// <summary>
        /// Gets all procedure extras for consultant preference.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="procedureId">The procedure identifier.</param>
        void GetAllProcedureExtrasForConsultantPreference(Action<IList<ConsultantPreferenceProcedureExtraDTO>> callback, Guid procedureId);
    }
}
