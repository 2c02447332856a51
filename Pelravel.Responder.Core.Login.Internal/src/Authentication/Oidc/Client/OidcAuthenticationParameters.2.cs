/*
 * Builds the extra query parameters for an OIDC sign-in request and checks a returned
 * authentication time against the requested maximum age. The constructor picks one of two presets:
 * a forced sign-in sets max_age to 300 seconds and prompt to login, otherwise max_age is 86400
 * seconds and skipidselection is true. The MaxAge, SkipIdSelection and Prompt setters all write
 * through SetParameter, so RequestParameters mirrors their latest values, and a null value removes
 * the key.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;

public class OidcAuthenticationParameters : IOidcAuthenticationParameters
{
    private const string MaxAgeKey = "max_age";
    private const string PromptKey = "prompt";
    private const string PromptLoginValue = "login";
    private const string SkipIdSelectionKey = "skipidselection";
    private const string SkipIdSelectionTrueValue = "true";
    private const string SkipIdSelectionFalseValue = "false";

    private static readonly TimeSpan s_forceAuthenticationMaxAge = TimeSpan.FromMinutes(5);
    private static readonly TimeSpan s_defaultMaxAge = TimeSpan.FromDays(1);

    private TimeSpan? _maxAge;

    public Dictionary<string, string?> RequestParameters { get; } = new();

    public OidcAuthenticationParameters(BrowserType browserType, bool forceAuthentication)
    {
        BrowserType = browserType;
        PopulateRequestParameters(forceAuthentication);
    }

    public BrowserType BrowserType { get; }

    public TimeSpan? MaxAge
    {
        get => _maxAge;
        set
        {
            _maxAge = value;

            if (value is not null)
            {
                // The cast truncates to whole seconds: a MaxAge of 90.7 seconds is sent as "90".
                SetParameter(MaxAgeKey, $"{(long)value.GetValueOrDefault().TotalSeconds}");
            }
            else
            {
                SetParameter(MaxAgeKey, null);
            }
        }
    }

    /// <summary>
    /// Write-only: null removes the key, otherwise the value is written as the text "true" or
    /// "false".
    /// </summary>
    public bool? SkipIdSelection
    {
        set => SetParameter(
            SkipIdSelectionKey,
            value is null
                ? null
                : value.GetValueOrDefault() ? SkipIdSelectionTrueValue : SkipIdSelectionFalseValue
        );
    }

    public string? Prompt { set => SetParameter(PromptKey, value); }

    private void PopulateRequestParameters(bool forceAuthentication)
    {
        if (forceAuthentication)
        {
            MaxAge = s_forceAuthenticationMaxAge;
            Prompt = PromptLoginValue;
        }
        else
        {
            MaxAge = s_defaultMaxAge;
            SkipIdSelection = true;
        }
    }

    /// <summary>
    /// Removing the key on null, rather than storing null, means unset options leave no entry in
    /// RequestParameters.
    /// </summary>
    private void SetParameter(string key, string? value)
    {
        if (value is null)
        {
            RequestParameters.Remove(key);
        }
        else
        {
            RequestParameters[key] = value;
        }
    }

    public bool IsAuthenticationTimeValid(DateTimeOffset? authenticationTime, TimeSpan maxClockSkew)
    {
        if (MaxAge is null)
        {
            return true; // no limit on max age
        }

        if (authenticationTime is null)
        {
            return false; // unknown authentication time, even though the MaxAge is specified
        }

        // Uses the local clock and widens the window by the skew: with MaxAge 5 minutes and skew 1
        // minute, a time 6 minutes ago passes and a time 7 minutes ago fails.
        var referenceTime = DateTimeOffset.Now - MaxAge.Value - maxClockSkew;

        return authenticationTime >= referenceTime;
    }
}
