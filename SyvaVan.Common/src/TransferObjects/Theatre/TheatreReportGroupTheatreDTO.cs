/*
 * Pairs a theatre group name with an optional report group id and name, plus an IsSelected flag.
 * The id is nullable, so a row may have no report group.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreReportGroupTheatreDTO : TransferObject
    {
        public string TheatreGroupName { get; set; }
        public Guid? TheatreReportGroupId { get; set; }
        public string TheatreReportGroupName { get; set; }
        public bool IsSelected { get; set; }
    }
}
