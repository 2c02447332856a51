/*
 * Loads a user's preferences, announces when they or the map settings change, and takes one update
 * call per setting; getters return the current display preferences, book-on details, monitor areas
 * and map settings.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Models.Mapping;

namespace Pelravel.Responder.Core.Preferences.Services
{
    public interface IUserPreferencesService
    {
        /// <summary>
        /// Event triggered when User Preferences has been loaded
        /// </summary>
        event EventHandler<IPreferences> UserPreferencesLoaded;
        /// <summary>
        /// These carry no payload, unlike UserPreferencesLoaded, so handlers must query the getters
        /// for the new values.
        /// </summary>
        event EventHandler BasemapPreferenceUpdated;
        event EventHandler LayerPreferencesUpdated;

        void UpdateLightModePreference(bool isLightMode);

        void UpdateNavBarPositionPreference(NavBarPosition navBarPosition);

        void UpdatePrinterPreference(string printerName);

        void UpdateApplicationScale(double scale);

        void UpdateAudioMutedPreference(bool isAudioMuted);

        void UpdateWorkspaceGroupingToggledPreference(bool isWorkspaceGroupingToggled);

        void UpdateSearchGroupingToggledPreference(bool isSearchGroupingToggled);

        /// <summary>
        /// Takes the whole book-on set at once; HaveBookOnParametersChanged can tell whether it
        /// differs from the current one.
        /// </summary>
        void UpdateCadBookOnParameters(CadBookOnUserParams cadBookOnUserParams);

        void UpdateCadMonitorAreas(ICollection<string> monitorAreas);

        void UpdateLayerPreferences(IEnumerable<LayerSetting> layers);

        void UpdateBasemapPreference(string basemapId);

        IPreferences GetUserPreferences();

        CadBookOnUserParams GetCadBookOnUserParams();

        ICollection<string> GetMonitorAreas();

        MapPreferences GetMapPreferences();
    }
}
