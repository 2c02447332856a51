/*
 * Reports a failed device setup. It can carry the agencies the user may choose from, and the
 * underlying error as its inner exception. AllowedAgencies is null when no agencies are passed.
 */
using Pelravel.Responder.Infrastructure.Identity.User;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Device
{
    public class DeviceSetupException : Exception
    {
        public IReadOnlyCollection<IAgency> AllowedAgencies { get; }

        public DeviceSetupException(string message, IReadOnlyCollection<IAgency> agencies = null, Exception ex = null)
            : base(message, ex)
        {
            AllowedAgencies = agencies;
        }
    }
}
