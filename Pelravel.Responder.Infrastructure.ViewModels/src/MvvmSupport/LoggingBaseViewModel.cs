/*
 * Base view model that logs through an injected ILogger. It opens user-action logging scopes and
 * writes a log line whenever a property set through SetPropertyAndLog actually changes.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class LoggingBaseViewModel : BaseViewModel
{
    protected readonly ILogger _logger;
    
    #region Constructor

    public LoggingBaseViewModel(ILogger logger)
    {
        _logger = logger;
    }

    #endregion
    
    
    public IDisposable BeginUserActionScope(UserAction action) => _logger.BeginUserActionScope(action);
    
    protected bool SetPropertyAndLog<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
        // The old value is captured before SetProperty overwrites storage so the log line can show
        // both values; nothing is logged when SetProperty returns false.
        var previousValue = storage;
        
        if (SetProperty(ref storage, value, propertyName))
        {
            _logger.LogInformation("Property {propertyName} updated from {oldValue} to {value}", propertyName, previousValue, value);
            return true;
        }

        return false;
    }


}
