/*
 * Tallies the outcome of copying a known number of entities, and reacts once the success, warning,
 * failure and cancel reports together reach that number: it shows one toast and runs the optional
 * completion callback. Each On* method bumps its own counter through IncrementCount, which checks
 * for completion after every report.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Toasts;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

public class EntityCopyCounter
{
    private readonly ILogger _logger;
    private readonly IUiContext _uiContext;
    private readonly Action<string> _completeAction;
    private readonly int _totalEntityCount;
    private int _successCount;
    private int _warningCount;
    private int _failureCount;
    private int _cancelCount;
    private string _sectionId;

    public EntityCopyCounter(ILogger logger, IUiContext uiContext, int totalEntityCount, Action<string> completeAction = null)
    {
        _logger = logger;
        _uiContext = uiContext;
        _totalEntityCount = totalEntityCount;
        _completeAction = completeAction;
    }

    public void OnCopySuccess(string sectionId)
    {
        // The section id is kept only for a single-entity copy, so the callback gets null when
        // more than one entity was copied.
        if (_totalEntityCount == 1)
            _sectionId = sectionId;

        IncrementCount(ref _successCount);
    }

    public void OnCopyWarning(string message)
    {
        _logger.LogWarning(message);
        IncrementCount(ref _warningCount);
    }

    public void OnCopyError(Exception e, string message)
    {
        _logger.LogError(e, message);
        IncrementCount(ref _failureCount);
    }

    public void OnCopyCancelled()
    {
        IncrementCount(ref _cancelCount);
    }

    private void IncrementCount(ref int count)
    {
        count++;
        ShowToastIfComplete();
    }
    
    private void ShowToastIfComplete()
    {
        if (!IsCopyComplete()) return;
        
        var notificationService = _uiContext.ToastNotificationService;
        // Any failure takes precedence over cancels. With no failure and at least one cancel, no
        // toast is shown, but the callback still runs; for example, a total of 3 with 2 successes
        // and 1 cancel gives no toast.
        if (_failureCount > 0)
            notificationService.ShowDetailsCopiedError();
        else if (_cancelCount == 0)
            notificationService.ShowDetailsCopiedSuccess();
        
        _completeAction?.Invoke(_sectionId);
    }

    private bool IsCopyComplete()
    {
        // Because the test is <=, every report arriving after the total is reached runs the toast
        // and the callback again.
        return _totalEntityCount <= _successCount + _warningCount + _failureCount + _cancelCount;
    }
}
