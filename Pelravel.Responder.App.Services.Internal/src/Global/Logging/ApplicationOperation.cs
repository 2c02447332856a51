/*
 * Lists the start and shutdown operations, each with a verb phrase as its Description.
 */
using System.ComponentModel;

namespace Pelravel.Responder.App.Services.Internal.Global.Logging
{
    public enum ApplicationOperation
    {
        [Description("starts")]
        Startup,
        [Description("shuts down")]
        ShutDown,
    }
}
