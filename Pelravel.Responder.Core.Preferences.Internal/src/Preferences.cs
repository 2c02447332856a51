/*
 * Holds the in-memory user preferences object that the preferences service caches, hands to
 * listeners and persists through both the local-user and the global-user repositories. Every
 * property reads and writes its backing field under one shared lock, so a single get or set is
 * atomic. A sequence such as compare-then-set spans two lock entries and is not atomic. The same
 * instance is changed in place by the update methods and later written out by the background save,
 * which is why the fields are guarded.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Preferences.Internal
{
    public class Preferences : IPreferences
    {
        /// <summary>
        /// One lock serves all properties, so a reader can still see one property from before a
        /// concurrent multi-property change and another from after it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// These defaults apply when nothing was saved: light mode on, scale factor 1, both
        /// grouping toggles off, and Position at the enum's zero value.
        /// </summary>
        private bool _isLightMode = true;
        private string _printerName;
        private double _applicationScale = 1;
        private NavBarPosition _position;
        private bool _isAudioMuted;
        private bool _isWorkspaceGroupingToggled = false;
        private bool _isSearchGroupingToggled = false;

        public bool IsLightMode
        {
            get
            {
                lock (_lock)
                {
                    return _isLightMode;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isLightMode = value;
                }
            }
        }

        /// <summary>
        /// Position is written as the enum member's name rather than its number, so renaming a
        /// NavBarPosition member stops older saved data from reading back.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public NavBarPosition Position
        {
            get
            {
                lock (_lock)
                {
                    return _position;
                }
            }
            set
            {
                lock (_lock)
                {
                    _position = value;
                }
            }
        }

        public string PrinterName
        {
            get
            {
                lock (_lock)
                {
                    return _printerName;
                }
            }
            set
            {
                lock (_lock)
                {
                    _printerName = value;
                }
            }
        }

        public double ApplicationScale
        {
            get
            {
                lock (_lock)
                {
                    return _applicationScale;
                }
            }
            set
            {
                lock (_lock)
                {
                    _applicationScale = value;
                }
            }
        }

        public bool IsAudioMuted
        {
            get
            {
                lock (_lock)
                {
                    return _isAudioMuted;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isAudioMuted = value;
                }
            }
        }

        public bool IsWorkspaceGroupingToggled
        {
            get
            {
                lock (_lock)
                {
                    return _isWorkspaceGroupingToggled;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isWorkspaceGroupingToggled = value;
                }
            }
        }

        public bool IsSearchGroupingToggled
        {
            get
            {
                lock (_lock)
                {
                    return _isSearchGroupingToggled;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isSearchGroupingToggled = value;
                }
            }
        }
    }
}
