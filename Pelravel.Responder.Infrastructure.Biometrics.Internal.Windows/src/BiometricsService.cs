/*
 * Wraps Windows user consent verification: startup checks once whether a verifier is available and
 * caches that flag, and each request shows a prompt owned by the WPF main window, succeeding only
 * on Verified.
 */
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Windows.Security.Credentials.UI;
using WinRT;

namespace Pelravel.Responder.Infrastructure.Biometrics.Internal.Windows.Services;
public class BiometricsService : IBiometricsService, IStartupAware
{
    public async Task StartupAsync()
    {
        UserConsentVerifierAvailability result = await UserConsentVerifier.CheckAvailabilityAsync();

        // Stays false until StartupAsync has run.
        IsBiometricsAvailable = result == UserConsentVerifierAvailability.Available;
    }

    public async Task<bool> VerifyBiometricsAsync(string message)
    {
        // With no main window there is no owner handle, so verification returns false instead.
        if (Application.Current.MainWindow == null) return false;
        IntPtr windowHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
        UserConsentVerificationResult result = await UserConsentVerifierInterop.RequestVerificationForWindowAsync(windowHandle, message);

        // Any other outcome, such as cancellation, yields false.
        return result == UserConsentVerificationResult.Verified;
    }

    public bool IsBiometricsAvailable { get; private set; }
}
