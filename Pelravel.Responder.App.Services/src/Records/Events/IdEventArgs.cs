/*
 * Carries an old and a new identifier, either of which may be null, to handlers of an id change.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Events
{
    public class IdEventArgs : EventArgs
    {
        public IdEventArgs(string? oldId, string? newId)
        {
            OldId = oldId;
            NewId = newId;
        }

        public string? OldId { get; }
        public string? NewId { get; }
    }
}
