/*
 * Builds the extra query parameters for one browser sign-in and later checks the returned
 * authentication time against them. A forced sign-in sends prompt login and a five-minute max_age.
 * A normal sign-in sends a one-day max_age, skips account selection and passes any identity token
 * hint. The property setters write RequestParameters and remove a key whenever its value becomes
 * null.
 */
using Pelravel.Responder.Core.Preferences.Models;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client
{
    public class OidcAuthenticationParameters : IOidcAuthenticationParameters
    {
        private static readonly TimeSpan s_forceAuthenticationMaxAge = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan s_defaultMaxAge = TimeSpan.FromDays(1);

        private const string MaxAgeKey = "max_age";
        private const string PromptKey = "prompt";
        private const string PromptLoginValue = "login";
        private const string SkipIdSelectionKey = "skipidselection";
        private const string SkipIdSelectionTrueValue = "true";
        private const string SkipIdSelectionFalseValue = "false";
        private const string IdTokenHintKey = "id_token_hint";

        private TimeSpan? _maxAge = null;

        public Dictionary<string, string> RequestParameters { get; } = [];

        public OidcAuthenticationParameters(BrowserType browserType, bool forceAuthentication, string idTokenHint = null)
        {
            BrowserType = browserType;

            PopulateRequestParameters(forceAuthentication, idTokenHint);
        }

        public BrowserType BrowserType { get; }
        public TimeSpan? MaxAge
        {
            get
            {
                return _maxAge;
            }
            set
            {
                _maxAge = value;

                if (value.HasValue)
                {
                    // The cast drops fractional seconds, so 90.7 seconds is sent as "90".
                    long maxAgeSeconds = (long)value.GetValueOrDefault().TotalSeconds;
                    SetParameter(MaxAgeKey, $"{maxAgeSeconds}");
                }
                else
                {
                    SetParameter(MaxAgeKey, null);
                }
            }
        }
        public bool? SkipIdSelection
        {
            set => SetParameter(
                SkipIdSelectionKey,
                value.HasValue
                ? value.GetValueOrDefault() ? SkipIdSelectionTrueValue : SkipIdSelectionFalseValue
                : null
                );
        }
        public string IdTokenHint { set => SetParameter(IdTokenHintKey, string.IsNullOrEmpty(value) ? null : value); }
        public string Prompt { set => SetParameter(PromptKey, value); }

        private void PopulateRequestParameters(bool forceAuthentication, string idTokenHint)
        {
            // A forced sign-in returns early, so skipidselection and id_token_hint are never set
            // and the hint argument is not used.
            if (forceAuthentication)
            {
                MaxAge = s_forceAuthenticationMaxAge;
                Prompt = PromptLoginValue;
                return;
            }

            MaxAge = s_defaultMaxAge;
            SkipIdSelection = true;
            IdTokenHint = idTokenHint;
        }

        /// <summary>
        /// This is the only path that writes RequestParameters. A null value removes the key, and
        /// does nothing if the key is absent. Any other value adds or overwrites the key, so
        /// setting a property twice keeps only the last value.
        /// </summary>
        private void SetParameter(string key, string value)
        {
            if (value == null)
            {
                _ = RequestParameters.Remove(key);
                return;
            }

            RequestParameters[key] = value;
        }

        /// <summary>
        /// Accepts any time when no limit is set and rejects a missing time. Otherwise the time
        /// must be no older than MaxAge plus the clock skew. For example, MaxAge 5 minutes and skew
        /// 2 minutes put the cut-off at now minus 7 minutes, so a sign-in 6 minutes ago passes and
        /// one 8 minutes ago fails.
        /// </summary>
        public bool IsAuthenticationTimeValid(DateTimeOffset? authenticationTime, TimeSpan maxClockSkew)
        {
            if (!MaxAge.HasValue)
            {
                return true;
            }

            if (!authenticationTime.HasValue)
            {
                return false;
            }

            var minPermittedClaimTime = DateTimeOffset.Now - MaxAge.Value - maxClockSkew;
            return authenticationTime >= minPermittedClaimTime;
        }
    }
}
