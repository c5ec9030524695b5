/*
 * Carries progress for one background process: a total and a processed count, a message, the
 * process kind, and an optional elapsed time with a separate text form.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class BackgroundProcessDTO : VersionedObject
    {
        public int TotalQuantity { get; set; }

        public int ProcessedQuantity { get; set; }

        public string Message { get; set; }

        public BackgroundProcessEnum BackgroundProcess { get; set; }

        public TimeSpan? ElapsedTime { get; set; }
        public string ElapsedTimeDesc { get; set; }
    }
}
