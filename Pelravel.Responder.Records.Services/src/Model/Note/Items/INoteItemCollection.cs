/*
 * The item collection of a note, which aggregates and summarizes sync status, counts text and
 * media items, and raises Updated.
 */
using Pelravel.Responder.Core.Media.Syncing;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Model.Note.Items;

public interface INoteItemCollection : ISyncStatusAggregator, ISyncStatusSummary
{
    event EventHandler Updated;

    int MediaCount { get; }
    int TextCount { get; }

    IReadOnlyCollection<INoteItem> Values { get; }

    IReadOnlyCollection<IMediaNoteItem> Media { get; }
}
