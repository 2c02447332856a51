/*
 * Extends DataItem with the evidence type, so media content keeps its kind alongside its JSON
 * data.
 */
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Data
{
    using System;

    [Serializable]
    public class MediaDataItem : DataItem
    {
        public EvidenceType EvidenceType { get; set; }
    }
}
