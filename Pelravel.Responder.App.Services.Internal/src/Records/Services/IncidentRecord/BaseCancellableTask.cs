/*
 * Runs work for an input in the background within the user session and keeps only the most recent
 * run alive. Each RunInSession call cancels the previous request's token and hands the new token
 * to the session service. The run that follows calls Prepare, then ExecuteAsync, and routes any
 * failure to one of the two handlers.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord;

public abstract class BaseCancellableTask<TInput>
{
  private readonly ILogger<BaseCancellableTask<TInput>> _logger;
  private readonly IUserSessionService _sessionService;
  private CancellationTokenSource? _requestCancellationSource;

  /// <summary>
  /// Guards swaps of _requestCancellationSource; it is protected, so derived classes can lock on it
  /// as well.
  /// </summary>
  protected object Lock { get; } = new();


  public BaseCancellableTask(ILogger<BaseCancellableTask<TInput>> logger,
    Infrastructure.Identity.Session.IUserSessionService sessionService)
  {
    _logger = logger;
    _sessionService = sessionService;
  }

  protected void RunInSession(TInput input)
  {
    var requestToken = NewRequestCancellationToken();
    RunInSession(input, requestToken);
  }

  private void RunInSession(TInput input, CancellationToken requestToken)
  {
    _sessionService.FireAndForgetInSession(combinedToken => DoRunAsync(input, combinedToken), requestToken);
  }

  private async Task DoRunAsync(TInput input, CancellationToken token)
  {
    // If Prepare returns false, nothing runs and neither handler is called.
    if (Prepare(input))
    {
      try
      {
        await ExecuteAsync(input, token);
      }
      catch (OperationCanceledException ex)
      {
        // An earlier run cancelled by a newer RunInSession call, or by Dispose, ends up here once
        // its work notices the token.
        TaskCancelled(ex, input);
      }
      catch (Exception ex)
      {
        TaskException(ex, input);
      }
    }
  }

  protected abstract bool Prepare(TInput searchText);

  protected abstract Task ExecuteAsync(TInput input, CancellationToken token);

  protected abstract void TaskCancelled(OperationCanceledException ex, TInput input);
  protected abstract void TaskException(Exception ex, TInput input);


  private CancellationToken NewRequestCancellationToken()
  {
    lock (Lock)
    {
      // Cancel comes before Dispose, so the superseded run is signalled before its source is
      // released.
      _requestCancellationSource?.Cancel();
      _requestCancellationSource?.Dispose();
      _requestCancellationSource = new CancellationTokenSource();
      return _requestCancellationSource.Token;
    }
  }

  public virtual void Dispose()
  {
    lock (Lock)
    {
      _requestCancellationSource?.Cancel();
      _requestCancellationSource?.Dispose();
      _requestCancellationSource = null;
    }
  }
}
