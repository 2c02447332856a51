namespace Pelravel.Responder.Core.Camera.Services.Internal.Services
{
    using System;

    /// <summary>
    /// A lightweight contract intended to give access to an authentication token.
    /// </summary>
    public interface ICameraTokenSource
    {
        /// <summary>
        /// Event raised when authorization token expires.
        /// </summary>
        event EventHandler TokenExpired;

        /// <summary>
        /// Gets or sets the auth token.
        /// </summary>
        string AuthToken { get; set; }

        /// <summary>
        /// Gets a value indicating whether an auth token is present.
        /// </summary>
        bool HasToken { get; }

        /// <summary>
        /// Notifies listeners (those that have subscribed to <see cref="TokenExpired"/>) that the token has expired.
        /// </summary>
        void NotifyTokenExpired();
    }
}
