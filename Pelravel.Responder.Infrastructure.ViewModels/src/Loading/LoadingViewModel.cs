/*
 * A dialog view-model that runs a cancellable task supplied by the caller, shows loading and error
 * state, and offers a retry. The task arrives as the "LoadingTask" navigation parameter and runs
 * on navigation and on each retry. Every run cancels the run before it through one token source
 * guarded by a lock. Leaving or destroying the view cancels whatever is running.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using static Pelravel.Responder.Infrastructure.ViewModels.Logging.UserAction;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Loading
{
    public class LoadingViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Set in OnNavigatedTo; every retry reuses the same delegate.
        /// </summary>
        private Func<CancellationToken, Task> _function;

        private ActionCommandBase _retryCommand;
        /// <summary>
        /// Holds the source for the latest run only. It is null when nothing is running or after
        /// cancellation, and it is guarded by _lock.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private bool _isLoading;
        private bool _hasError;
        private readonly Lock _lock = new Lock();

        public LoadingViewModel(ILogger<LoadingViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
            Title = Resources.Infrastructure_Loading;
        }

        public string Title { get; }
        public string ErrorMessage =>  Resources.Infrastructure_LoadingError;

        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }
        public bool HasError
        {
            get => _hasError;
            set => SetProperty(ref _hasError, value);
        }

        /// <summary>
        /// Created on first access and cached. Each execution starts a fresh run tagged with
        /// RetryLoad.
        /// </summary>
        public System.Windows.Input.ICommand RetryCommand => _retryCommand ??= CreateCommand(RetryLoad, FireGetResult);

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            _function = p.Get<Func<CancellationToken, Task>>("LoadingTask");

            FireGetResult();
        }

        public override void OnNavigatingFrom(IRegion region)
        {
            CancelCurrentToken();

            base.OnNavigatingFrom(region);
        }

        public override bool IsNavigationTransient(IRegion region)
        {
            return true;
        }

        private void FireGetResult()
        {
            // Not awaited. The run continues on its own and handles its own failures, so callers
            // return at once.
            GetResultAsync();
        }

        private async Task GetResultAsync()
        {
            // Taken first, so a run still in flight is cancelled before the flags are reset.
            var token = CreateToken();

            try
            {
                HasError = false;
                IsLoading = true;

                // Any exception, including one thrown because this token was cancelled, is logged.
                // It sets HasError only while this run has not been cancelled.
                await _function(token);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception loading");
                if (!token.IsCancellationRequested)
                {
                    HasError = true;
                }
            }
            finally
            {
                // A cancelled run has been replaced or abandoned, so it leaves IsLoading alone.
                // Without this check, an older run finishing late would clear the flag while a
                // newer run is still loading.
                if (!token.IsCancellationRequested)
                {
                    IsLoading = false;
                }
            }
        }

        private CancellationToken CreateToken()
        {
            using (_lock.EnterScope())
            {
                // Cancelling, disposing and replacing all happen under the lock, so overlapping
                // calls never leave two live sources.
                CancelCurrentTokenUnsafe();

                _tokenSource = new CancellationTokenSource();
                return _tokenSource.Token;
            }
        }

        private void CancelCurrentToken()
        {
            using (_lock.EnterScope())
            {
                CancelCurrentTokenUnsafe();
            }
        }

        /// <summary>
        /// The caller must hold _lock. It cancels before disposing so the running task sees the
        /// request, then sets the field to null so a second call does nothing.
        /// </summary>
        private void CancelCurrentTokenUnsafe()
        {
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
        }

        public override void Destroy()
        {
            CancelCurrentToken();

            base.Destroy();
        }
    }
}
