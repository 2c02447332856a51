/*
 * Tallies the outcomes of copying a known number of entities and reports when all are accounted
 * for. Each outcome callback bumps one counter. It then checks whether successes, warnings,
 * failures and cancellations together have reached the total. At that point a failure toast takes
 * precedence. Otherwise a success toast appears only if nothing was cancelled. The completion
 * callback then receives the stored section id.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Toasts;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

public class EntityCopyCounter
{
    private readonly ILogger _logger;
    private readonly IUiContext _uiContext;
    private readonly Action<string?>? _completeAction;
    private readonly int _totalEntityCount;

    private int _successCount = 0;
    private int _warningCount = 0;
    private int _failureCount = 0;
    private int _cancelCount = 0;
    private string? _sectionId = null;

    public EntityCopyCounter(ILogger logger, IUiContext uiContext, int totalEntityCount, Action<string?>? completeAction = null)
    {
        _logger = logger;
        _uiContext = uiContext;
        _totalEntityCount = totalEntityCount;
        _completeAction = completeAction;
    }

    public void OnCopySuccess(string? sectionId)
    {
        // Only a single-entity copy keeps a section id, so copies of several entities complete
        // with null.
        if (_totalEntityCount == 1)
        {
            _sectionId = sectionId;
        }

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

    /// <summary>
    /// Every outcome passes through here, so the completion check runs after each one.
    /// </summary>
    private void IncrementCount(ref int count)
    {
        count += 1;
        ShowToastIfComplete();
    }

    private void ShowToastIfComplete()
    {
        // There is not a great way to handle multi-selections robustly, especially when it comes to toaster messages. We
        // should aim to show the user something, even if it is just an email link. This is code to give us a fighting
        // chance to eventually natively support multi-selection.
        if (IsCopyComplete())
        {
            // Warnings do not block success: with a total of 2, one warning and one success give a
            // success toast.
            if (_failureCount > 0)
            {
                _uiContext.ToastNotificationService.ShowDetailsCopiedError();
            }
            else if (_cancelCount == 0)
            {
                _uiContext.ToastNotificationService.ShowDetailsCopiedSuccess();
            }

            // Runs even when no toast was shown, such as when some copies were cancelled and none
            // failed.
            _completeAction?.Invoke(_sectionId);
        }
    }

    /// <summary>
    /// With &lt;=, a total of 0 completes on the first callback, and every callback after the total
    /// is reached completes again.
    /// </summary>
    private bool IsCopyComplete() => _totalEntityCount <= _successCount + _warningCount + _failureCount + _cancelCount;
}
