/*
 * Checks proposed PINs against a fixed list of rules and saves a hashed PIN for the current user.
 * Per-user state is held in _pinInfo: LoadIdentityAsync fills it from the repository, or creates
 * an empty record, and UnloadIdentity clears it. Both ProvisionPinAsync and the previous-PIN rule
 * read _pinInfo, so the identity has to be loaded first. GetPinValidationErrors runs every
 * validator and returns the types of all that fail, not only the first. ProvisionPinAsync hashes
 * the PIN, makes it the current entry with the local time and writes the whole record back.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Models.PinInfo;
using Pelravel.Responder.Core.Login.Internal.PinHasher;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Core.Login.Internal.PinProvisioning;

public class PinProvisioningService : IPinProvisioningService, ISessionAware
{
    private const int MinimumLength = 6;
    private readonly IIdentitySource _identitySource;
    private readonly IPinHasher _pinHasher;
    private readonly IUserPinInfoRepository _globalUserPinInfoRepository;
    private readonly ILogger<PinProvisioningService> _logger;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Record for the session's user, null before LoadIdentityAsync and after UnloadIdentity.
    /// </summary>
    private UserPinInfo _pinInfo;

    public List<PinValidator> PinValidators { get; }

    public List<ConfirmPinValidator> ConfirmPinValidators { get; }

    public PinProvisioningService(IIdentitySource identitySource,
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

        // Every validator runs on each PIN: "" fails Required and Min but passes Numeric, because
        // All on an empty string is true.
        PinValidators = new List<PinValidator>
        {
            new PinValidator(ValidationType.Required, pin => !string.IsNullOrEmpty(pin)),
            new PinValidator(ValidationType.Numeric, pin => pin.All(char.IsDigit)),
            new PinValidator(ValidationType.Min, pin => pin.Length >= MinimumLength),
            new PinValidator(ValidationType.ValidatePinRepeatingDigits, pin => !PinHasRepeatingDigits(pin)),
            new PinValidator(ValidationType.ValidatePinSequential, pin => !PinHasSequence(pin)),
            new PinValidator(ValidationType.ValidatePinUsernameMatch, pin => !PinMatchesUsername(pin)),
            new PinValidator(ValidationType.ValidatePinUniquePin, pin => !PinMatchesPreviousPin(pin)),
        };

        ConfirmPinValidators = new List<ConfirmPinValidator>
        {
            new ConfirmPinValidator(ValidationType.Match, Equals),
        };
    }

    public IList<ValidationType> GetPinValidationErrors(string pin)
    {
        return PinValidators
            .Where(v => !v.IsValid(pin))
            .Select(v => v.Type)
            .ToList();
    }

    public IList<ValidationType> GetConfirmPinValidationErrors(string pin, string confirmPin)
    {
        return ConfirmPinValidators
            .Where(v => !v.IsValid(pin, confirmPin))
            .Select(v => v.Type)
            .ToList();
    }

    public async Task<bool> RequiresPinProvisioning()
    {
        var userId = _identitySource.User.Id;
        var existingPinInfo = await _globalUserPinInfoRepository.TryGetAsync(userId);

        // True when no record is stored or the stored record has no current PIN.
        return existingPinInfo?.CurrentPin == null;
    }

    public async Task<bool> ProvisionPinAsync(string pin)
    {
        var success = false;

        try
        {
            var hash = _pinHasher.Hash(pin);

            var pinEntry = new PinEntry
            {
                EncodedValue = hash,
                DateCreated = _timeProvider.GetLocalNow().DateTime
            };

            // Updates the record that LoadIdentityAsync loaded, so whatever history it holds is
            // written back along with the new PIN.
            _pinInfo.UpdateCurrentPin(pinEntry);

            await _globalUserPinInfoRepository.PutAsync(_pinInfo);

            success = true;
        }
        catch (Exception e)
        {
            // Failures in hashing or storage are logged and give false instead of propagating.
            _logger.LogError(e, "Error saving pin");
        }

        return success;
    }

    private static bool PinHasRepeatingDigits(string pin)
    {
        // The seed 'd' cannot equal the first character of an all-digit PIN, and any two equal
        // neighbours count as a repeat, e.g. "112345" gives true.
        var previousDigit = 'd';
        foreach (var pinDigit in pin.ToCharArray())
        {
            if (previousDigit == pinDigit)
                return true;

            previousDigit = pinDigit;
        }
        return false;
    }

    private static bool PinHasSequence(string pin)
    {
        var pinDigits = new int[pin.Length];
        // The Where fills pinDigits as a side effect. If any character isn't a digit, this rule
        // passes and the Numeric rule reports the problem instead.
        if (pin.ToCharArray().Where((c, i) => !int.TryParse(c.ToString(), out pinDigits[i])).Any())
            return false;

        // Checks each window of three neighbouring digits that step by exactly +1 or -1. "193452"
        // is flagged for 3,4,5 and "86542" for 6,5,4. "890" is not flagged, because 9+1 is 10, not
        // 0.
        for (var i = 1; i < pinDigits.Length - 1; i++)
        {
            if (pinDigits[i - 1] + 1 == pinDigits[i] && pinDigits[i] + 1 == pinDigits[i + 1])
                return true;

            if (pinDigits[i - 1] - 1 == pinDigits[i] && pinDigits[i] - 1 == pinDigits[i + 1])
                return true;
        }
        return false;
    }

    private bool PinMatchesUsername(string pin)
    {
        var found = false;

        var username = _identitySource.User?.Username ?? string.Empty;

        // The PIN is rejected when it equals, ignoring case, the whole username or the part before
        // the first '@'. For username "1234567@x", the PIN "1234567" matches. A missing user gives
        // an empty username, so only an empty PIN matches.
        if (!username.Equals(pin, StringComparison.InvariantCultureIgnoreCase))
        {
            var indexOfAltUsernameDelimiter = username.IndexOf('@');
            if (indexOfAltUsernameDelimiter >= 0)
                found = username[..indexOfAltUsernameDelimiter].Equals(pin, StringComparison.InvariantCultureIgnoreCase);
        }
        else
        {
            found = true;
        }

        return found;
    }

    private bool PinMatchesPreviousPin(string pin)
    {
        // The plain PIN is checked against each stored hash through the hasher's Check. With no
        // identity loaded, this rule passes.
        return pin != null
               && _pinInfo != null
               && _pinInfo.History.Any(x => _pinHasher.Check(x.EncodedValue, pin).IsHashMatch);
    }

    public async Task LoadIdentityAsync()
    {
        var pinInfo = await _globalUserPinInfoRepository.TryGetAsync(_identitySource.User.Id);
        // A user with no stored record gets a new one keyed by their id, which the next PutAsync
        // saves.
        _pinInfo = pinInfo ?? new UserPinInfo { UserId = _identitySource.User.Id };
    }

    public void UnloadIdentity()
    {
        _pinInfo = null;
    }
}
