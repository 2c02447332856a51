namespace Pelravel.Responder.Infrastructure.System.Culture
{
    using global::System;
    using global::System.Globalization;

    /// <summary>
    /// Provides functionality for retrieving and changing an application's active <see cref="CultureInfo"/>.
    /// </summary>
    public interface ICultureService
    {
        /// <summary>
        /// Occurs when the <see cref="CultureInfo"/> changes. All the properties of the <see cref="CultureInfo"/> such as
        /// language, acronyms, casing, formatting, and behavior change to reflect the specific culture information.
        /// </summary>
        event EventHandler CultureChanged;

        /// <summary>
        /// Returns a <see cref="CultureInfo"/> object for the current culture / user locale.
        /// </summary>
        /// <returns>The culture info for the culture currently configured for the user.</returns>
        CultureInfo GetCurrentCulture();

        /// <summary>
        /// Returns the name of the current <see cref="CultureInfo"/>.
        /// </summary>
        /// <returns>The name of the current <see cref="CultureInfo"/>; for example en-US.</returns>
        string GetCurrentCultureName();

        /// <summary>
        /// Sets up the culture according to the current system culture.
        /// </summary>
        void SetUpCulture();
    }
}
