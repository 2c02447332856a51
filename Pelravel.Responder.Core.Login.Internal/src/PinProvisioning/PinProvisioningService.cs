/*
 * Checks a proposed PIN against a fixed list of strength and reuse rules and saves an accepted PIN
 * as a hash in the user's PIN record. The constructor builds two rule lists whose predicates call
 * the private helpers below. The GetPinValidationErrors and GetConfirmPinValidationErrors methods
 * report the rule types that fail. The reuse check and ProvisionPinAsync both use the record that
 * LoadIdentityAsync stores in _pinInfo, so an identity must be loaded before either of them gives
 * a useful answer. UnloadIdentity clears that record again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Permissions;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Core.Login.Internal.PinProvisioning;

using Internal.PinHasher;
using Models.PinInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class PinProvisioningService : IPinProvisioningService, ISessionAware
{
    /// <summary>
    /// Fewest characters the MinimumLength rule accepts: a five-digit PIN fails it and a six-digit PIN
    /// passes.
    /// </summary>
    private const int MinimumLength = 6;
    private readonly IIdentitySource _identitySource;
    private readonly IPinHasher _pinHasher;
    private readonly IUserPinInfoRepository _globalUserPinInfoRepository;
    private readonly ILogger<PinProvisioningService> _logger;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Per-session PIN record. LoadIdentityAsync sets it and UnloadIdentity clears it; the reuse
    /// rule reads it and ProvisionPinAsync updates and saves it.
    /// </summary>
    private UserPinInfo _pinInfo;

    public PinProvisioningService(
        IIdentitySource identitySource,
        IPinHasher pinHasher,
        IUserPinInfoRepository globalUserPinInfoRepository,
        ILogger<PinProvisioningService> logger,
        ITimeProvider timeProvider)
    {
        _identitySource = identitySource;
        _pinHasher = pinHasher;
        _globalUserPinInfoRepository = globalUserPinInfoRepository;
        _logger = logger;
        _timeProvider = timeProvider;

        // Each rule is checked on its own, and the error list keeps this order, so one PIN can
        // fail several rules. A null PIN passes OnlyDigits and every helper-based rule, so only
        // EmptyFields and MinimumLength report it.
        PinValidators = [
            new(ValidationType.EmptyFields, pin => !string.IsNullOrEmpty(pin)),
            new(ValidationType.OnlyDigits, pin => pin?.All(char.IsDigit) ?? true),
            new(ValidationType.MinimumLength, pin => !string.IsNullOrEmpty(pin) && pin.Length >= MinimumLength),
            new(ValidationType.RepeatingDigits, pin => !PinHasRepeatingDigits(pin)),
            new(ValidationType.SequenceDigits, pin => !PinHasSequence(pin)),
            new(ValidationType.MatchesUsername, pin => !PinMatchesUsername(pin)),
            new(ValidationType.MatchesPreviousPin, pin => !PinMatchesPreviousPin(pin))
        ];
        // Equals binds here to the static object.Equals(object, object), so two nulls count as a
        // match and strings are compared ordinally, with case mattering.
        ConfirmPinValidators = [
            new(ValidationType.MatchingPins, Equals)
        ];
    }

    public List<PinValidator> PinValidators { get; }
    public List<ConfirmPinValidator> ConfirmPinValidators { get; }

    /// <inheritdoc/>
    public IList<ValidationType> GetPinValidationErrors(string pin)
    {
        // An empty list means every rule passed. For example, "135790" has no repeats and no run
        // of three, so it fails only if it is the username or a stored earlier PIN.
        return PinValidators
            .Where(v => !v.IsValid(pin))
            .Select(v => v.Type)
            .ToList();
    }

    /// <inheritdoc/>
    public IList<ValidationType> GetConfirmPinValidationErrors(string pin, string confirmPin)
    {
        return ConfirmPinValidators
            .Where(v => !v.IsValid(pin, confirmPin))
            .Select(v => v.Type)
            .ToList();
    }

    /// <inheritdoc/>
    public async Task<bool> RequiresPinProvisioning()
    {
        string userId = _identitySource.User.Id;
        var userPin = await _globalUserPinInfoRepository.TryGetAsync(userId);
        // True when there is no stored record at all, or when the record has no current PIN.
        return userPin?.CurrentPin == null;
    }

    /// <inheritdoc/>
    public async Task<bool> ProvisionPinAsync(string pin)
    {
        bool success = false;

        try
        {
            // No rule is checked here, so the validators must be run beforehand. If no identity is
            // loaded, _pinInfo is null and the update below throws; that exception ends in the
            // catch, and the method returns false.
            string hashedPin = _pinHasher.Hash(pin);
            var newPin = new PinEntry
            {
                EncodedValue = hashedPin,
                DateCreated = _timeProvider.GetLocalNow().DateTime
            };

            // the local model has a history of old PIN values, stored here as
            // "UserPinInfo"; we will replace the current pin to roll it
            // down the history chain
            _pinInfo.UpdateCurrentPin(newPin);

            // The in-memory record already holds the new PIN before this write, so when the write
            // fails the method returns false but _pinInfo keeps the change.
            await _globalUserPinInfoRepository.PutAsync(_pinInfo);
            success = true;
        }
        catch (Exception ex)
        {
            // Any failure, whether in hashing, the update or storage, is swallowed here and shows
            // up only as the false result.
            _logger.LogError(ex, "Error saving pin");
        }

        return success;
    }

    /// <summary>
    /// Determines whether a pin has the same digit twice in a row, eg 5596 true, 5659 false.
    /// </summary>
    /// <param name="pin">The pin to check.</param>
    /// <returns>Boolean value of the result.</returns>
    private static bool PinHasRepeatingDigits(string pin)
    {
        if (string.IsNullOrEmpty(pin))
        {
            return false;
        }

        char[] pinDigits = pin.ToCharArray();
        char prev = 'd';

        foreach (char digit in pinDigits)
        {
            if (digit == prev)
            {
                return true;
            }

            prev = digit;
        }

        return false;
    }

    /// <summary>
    /// Determines whether a pin has a numeric sequence of 3, eg 2345 true, 2354 false.
    /// </summary>
    /// <param name="pin">The pin to check.</param>
    /// <returns>Boolean value of the result.</returns>
    /// <remarks>
    /// This works by parsing the digits, then checking whether the array of digit values contains an ascending
    /// or descending sequence of 3 or more digits.
    /// </remarks>
    private static bool PinHasSequence(string pin)
    {
        if (string.IsNullOrEmpty(pin))
        {
            return false;
        }

        // TryParse fills pinDigits as a side effect inside the query below. Any stops at the first
        // character that fails to parse, and in that case the scan is skipped.
        var pinDigits = new int[pin.Length];

        bool canParse = pin
            .Select((c, i) => c.ToString())
            .Where((c, i) => !int.TryParse(c, out pinDigits[i]))
            .Any();

        // Reached only when every character parsed as a digit. Example "193210": at i=3 the window
        // is 3,2,1, which falls by one at each step, so the method returns true.
        if (!canParse)
        {
            // Each window holds three consecutive digits centred on i. A PIN shorter than three
            // digits never enters the loop and returns false.
            for (int i = 1; i < pinDigits.Length - 1; i++)
            {

                if (pinDigits[i - 1] + 1 == pinDigits[i] && pinDigits[i] + 1 == pinDigits[i + 1])
                {
                    return true;
                }

                if (pinDigits[i - 1] - 1 == pinDigits[i] && pinDigits[i] - 1 == pinDigits[i + 1])
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Determines whether the supplied pin matches the username/@username.
    /// </summary>
    /// <param name="pin">The pin to check.</param>
    /// <returns>Boolean value of the result.</returns>
    private bool PinMatchesUsername(string pin)
    {
        bool match = false;
        // A missing user or username becomes the empty string, which no non-empty PIN equals.
        string username = _identitySource.User?.Username ?? string.Empty;

        // Compares the whole username first, then only the text before the first '@', ignoring
        // case both times. A username without '@' gets only the first comparison.
        if (!username.Equals(pin, StringComparison.InvariantCultureIgnoreCase))
        {
            int index = username.IndexOf('@');
            if (index >= 0)
            {
                match = username.Substring(0, index).Equals(pin, StringComparison.InvariantCultureIgnoreCase);
            }
        }
        else
        {
            match = true;
        }

        return match;
    }

    /// <summary>
    /// Determines whether the supplied pin matches a previous pin.
    /// </summary>
    /// <param name="pin">The pin to check.</param>
    /// <returns>Boolean value of the result.</returns>
    private bool PinMatchesPreviousPin(string pin)
    {
        // The hasher checks each stored hash in History against the plain PIN, and only the first
        // item of its result decides whether it matches. A null PIN or a missing record counts as
        // no match.
        return pin != null && _pinInfo != null && _pinInfo.History.Any(x => _pinHasher.Check(x.EncodedValue, pin).Item1);
    }

    public async Task LoadIdentityAsync()
    {
        // A user with no stored record gets a new empty record keyed by their id, so the first
        // ProvisionPinAsync stores a new record.
        var pinInfo = await _globalUserPinInfoRepository.TryGetAsync(_identitySource.User.Id);
        _pinInfo = pinInfo ?? new UserPinInfo()
        {
            UserId = _identitySource.User.Id
        };
    }

    public void UnloadIdentity()
    {
        // Until the next load, the reuse rule passes every PIN and ProvisionPinAsync returns
        // false.
        _pinInfo = null;
    }
}

/// <summary>
/// Pairs a rule type with its predicate. IsValid returns the predicate's result, where true means
/// the PIN passes that rule.
/// </summary>
public class PinValidator
{
    private readonly Func<string, bool> _validator;

    public ValidationType Type { get; }

    public PinValidator(ValidationType type, Func<string, bool> func)
    {
        Type = type;
        _validator = func;
    }

    public bool IsValid(string pin) => _validator.Invoke(pin);
}

/// <summary>
/// Same pattern for rules that need both the PIN and its confirmation entry.
/// </summary>
public class ConfirmPinValidator
{
    private readonly Func<string, string, bool> _validator;

    public ValidationType Type { get; }

    public ConfirmPinValidator(ValidationType type, Func<string, string, bool> func)
    {
        Type = type;
        _validator = func;
    }

    public bool IsValid(string pin, string confirmPin) => _validator.Invoke(pin, confirmPin);
}
