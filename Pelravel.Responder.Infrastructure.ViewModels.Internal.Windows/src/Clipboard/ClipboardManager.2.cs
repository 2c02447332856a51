/*
 * Wraps the WPF clipboard for plain text and keyed data, with each method running its clipboard
 * call inside a lock on one shared per-instance object and catching any exception into a logged
 * error. Read methods fall back to false, null or an empty result instead of throwing, and writes
 * that fail leave the clipboard unchanged without telling the caller. SetText can also raise a
 * success toast, but only after the write itself has succeeded.
 */
using System.Windows;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using WinClipboard = System.Windows.Clipboard;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Clipboard;

public class ClipboardManager(
    ILogger<IClipboardManager> logger,
    IToastNotificationService toastNotificationService) : IClipboardManager
{
    /// <summary>
    /// How long the copy-success toast from SetText stays up before it closes by itself.
    /// </summary>
    private static readonly TimeSpan s_toastTimeOut = TimeSpan.FromSeconds(3);
    /// <summary>
    /// Shared by every method so that calls through this instance never reach the clipboard at the
    /// same time.
    /// </summary>
    private readonly object _lock = new();

    /// <inheritdoc/>
    public bool ContainsText()
    {
        bool result = false;

        try
        {
            lock (_lock)
            {
                // A null data object counts as no text, so the result stays false.
                result = WinClipboard.GetDataObject()?.GetDataPresent(DataFormats.Text) ?? false;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error checking clipboard for text");
        }

        return result;
    }

    /// <inheritdoc/>
    public void SetText(string text, bool showToast = false)
    {
        try
        {
            lock (_lock)
            {
                WinClipboard.SetDataObject(text);
            }

            if (showToast)
            {
                // Skipped when the write above throws, because control then jumps straight to the
                // catch.
                toastNotificationService.ShowSuccess(
                    Resources.Infrastructure_CopiedToClipboard,
                    new ToastConfig
                {
                    AutoDismissPeriod = s_toastTimeOut,
                });
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error setting clipboard text");
        }
    }

    /// <inheritdoc/>
    public string GetText()
    {
        string? result = string.Empty;

        try
        {
            lock (_lock)
            {
                // The empty default survives only when an exception is thrown; a missing or
                // non-string value becomes null through the as cast.
                result = WinClipboard.GetData(DataFormats.Text) as string;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error getting text from the clipboard");
        }

        return result;
    }

    /// <inheritdoc/>
    public bool ContainsData(string key)
    {
        bool result = false;

        try
        {
            lock (_lock)
            {
                result = WinClipboard.ContainsData(key);
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error checking clipboard for data");
        }

        return result;
    }

    /// <inheritdoc/>
    public void SetDataObject(ClipboardData data)
    {
        try
        {
            lock (_lock)
            {
                DataObject dataObject = new();

                // Each key becomes its own format on one DataObject, so all entries reach the
                // clipboard in a single write.
                data.Data.ForEach(item => dataObject.SetData(item.Key, item.Value));

                WinClipboard.SetDataObject(dataObject);
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error setting data in clipboard");
        }
    }

    /// <inheritdoc/>
    public T? GetData<T>(string key)
        where T : class
    {
        T? result = default(T);

        try
        {
            lock (_lock)
            {
                // Returns null when the stored object is absent or is not a T, the same result as
                // a failed read.
                result = WinClipboard.GetData(key) as T;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error getting data from the clipboard");
        }

        return result;
    }

    /// <inheritdoc/>
    public void Clear()
    {
        try
        {
            lock (_lock)
            {
                WinClipboard.Clear();
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error clearing the clipboard");
        }
    }
}
