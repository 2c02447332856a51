/*
 * Backs the support contact screen with two commands that take their text from the command
 * parameter. One copies that text to the clipboard; the other opens a mail to it with a fixed
 * subject and body from the resources.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.Util.Mail;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Global.About;

public class SupportViewModel : BaseLoggingViewModel
{

    private ICommand _copyCommand;
    private ICommand _mailToCommand;

    public SupportViewModel(ILogger<SupportViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {

    }

    public ICommand CopyCommand => _copyCommand ?? (_copyCommand = CreateCommand(UserAction.SupportViewModelCopy, Copy));

    public ICommand MailToCommand => _mailToCommand ?? (_mailToCommand = CreateCommand(UserAction.SupportViewModelMailTo, MailTo));

    private void Copy(object copyText)
    {
        // Any parameter that is not a string, including null, is ignored; MailTo treats its
        // parameter the same way.
        if (copyText is string text)
        {
            _uiContext.ClipboardManager.SetText(text);
        }
    }

    private static void MailTo(object mailToAddress)
    {
        if (mailToAddress is string address)
        {
            MailHandler.MailTo(address, Resources.App_SupportEmailSubject, Resources.App_SupportEmailBody);
        }
    }
}
