/*
 * Wraps the WPF clipboard behind IClipboardManager so that view models can read and write text and
 * keyed data without handling clipboard exceptions. Every clipboard call runs under one instance
 * lock, so calls made through the same manager are serialized. Any exception is logged and
 * swallowed, and the caller gets a default result instead: false, the empty string, null, or no
 * change. Writing text can also show a success toast that closes itself after three seconds.
 */
using System.Windows;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Clipboard;

/// <inheritdoc />
public class ClipboardManager : IClipboardManager
{
    #region Fields

    /// <summary>
    /// How long the copied-to-clipboard toast stays visible before it closes itself.
    /// </summary>
    private static readonly TimeSpan s_toastTimeOut = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Serializes clipboard access only among callers of this instance; code that uses the
    /// clipboard directly is not covered.
    /// </summary>
    private readonly object _lock;
    private readonly ILogger<IClipboardManager> _logger;
    private readonly IToastNotificationService _toastNotificationService;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ClipboardManager"/> class.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="toastNotificationService"></param>
    public ClipboardManager(ILogger<IClipboardManager> logger, IToastNotificationService toastNotificationService)
    {
        _logger = logger;
        _toastNotificationService = toastNotificationService;
        _lock = new object();
    }

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public bool ContainsText()
    {
        // Stays false when the read throws.
        var containsTextResult = false;

        try
        {
            lock (_lock)
            {
                // The null-conditional and the ?? false turn a missing data object into false
                // instead of an exception.
                containsTextResult = System.Windows.Clipboard.GetDataObject()?.GetDataPresent(DataFormats.Text) ?? false;
            }
        }
        catch (Exception e)
        {
            // Clipboard access can fail, for example when another process holds the clipboard
            // open, so the error is only logged.
            _logger.LogError(e, "Error checking clipboard for text");
        }

        return containsTextResult;
    }

    /// <inheritdoc />
    public void SetText(string text, bool showToast = false)
    {
        try
        {
            lock (_lock)
            {
                System.Windows.Clipboard.SetDataObject(text);
            }

            // Runs only if the write did not throw, and it runs outside the lock; an exception
            // from the toast is caught below and logged as a clipboard error.
            if (showToast)
                _toastNotificationService.ShowSuccess(Resources.Infrastructure_CopiedToClipboard, new ToastConfig { AutoDismissPeriod = s_toastTimeOut });
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error setting clipboard text");
        }
    }

    /// <inheritdoc />
    public string GetText()
    {
        // Returned unchanged when the read throws.
        var getTextResult = string.Empty;

        try
        {
            lock (_lock)
            {
                getTextResult = System.Windows.Clipboard.GetData(DataFormats.Text) as string;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error getting text from the clipboard");
        }

        return getTextResult;
    }

    /// <inheritdoc />
    public bool ContainsData(string key)
    {
        var containsDataResult = false;

        try
        {
            lock (_lock)
            {
                // The key is a clipboard format name, the same one passed to GetData and used in
                // SetDataObject.
                containsDataResult = System.Windows.Clipboard.ContainsData(key);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error checking clipboard for data");
        }

        return containsDataResult;
    }

    /// <inheritdoc />
    public void SetDataObject(ClipboardData data)
    {
        try
        {
            lock (_lock)
            {
                // All entries go into one DataObject, so they are placed on the clipboard together
                // in a single set call rather than one by one.
                var dataObject = new DataObject();
                data.Data.ForEach(item => dataObject.SetData(item.Key, item.Value));
                System.Windows.Clipboard.SetDataObject(dataObject);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error setting data in clipboard");
        }
    }

    /// <inheritdoc />
    public T? GetData<T>(string key) where T : class
    {
        T? getDataResult = null;

        try
        {
            lock (_lock)
            {
                // The as cast gives null when the stored object is not a T, so a wrong type looks
                // the same to the caller as a missing key.
                getDataResult = System.Windows.Clipboard.GetData(key) as T;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error getting data from the clipboard");
        }

        return getDataResult;
    }

    /// <inheritdoc />
    public void Clear()
    {
        try
        {
            lock (_lock)
            {
                System.Windows.Clipboard.Clear();
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error clearing the clipboard");
        }
    }

    #endregion
}
