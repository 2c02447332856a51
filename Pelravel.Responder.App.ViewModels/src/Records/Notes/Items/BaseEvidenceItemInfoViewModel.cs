/*
 * Base for the info panel attached to an evidence item: it holds the item after Initialize,
 * exposes a title taken from the original file name, display fields and an optional
 * navigate-to-parent command, and tracks whether the panel is open. Opening the panel calls
 * Activate and closing it calls Deactivate, and Destroy also calls Deactivate so subclasses can
 * release what they set up.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public abstract class BaseEvidenceItemInfoViewModel : BaseLoggingViewModel, IEvidenceItemInfo
{
    protected BaseEvidenceItemInfoViewModel(ILogger<BaseEvidenceItemInfoViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
    }


    public void Initialize(IEvidenceItem evidenceItem)
    {
        EvidenceItem = evidenceItem;
    }

    public IEvidenceItem EvidenceItem { get; private set; }

    public virtual string Title => EvidenceItem?.OriginalFileName;
    public DisplayFieldCollection Fields { get => _fields; protected set => SetProperty(ref _fields, value); }
    public virtual string NavigateToParentLabel => null;
    public ICommand NavigateToParentCommand { get => _navigateToParentCommand; protected set => SetProperty(ref _navigateToParentCommand, value); }

    /// <summary>
    /// Activate or Deactivate runs only when IsOpen actually changes, so setting the same value
    /// twice does nothing.
    /// </summary>
    public bool IsOpen { get => _isOpen; set { if(SetProperty(ref _isOpen, value)) OnIsOpenChanged(); } }

    private void OnIsOpenChanged()
    {
        if(IsOpen)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }
    }

    protected virtual void Deactivate()
    {
    }

    protected virtual void Activate()
    {
    }

    public virtual void Destroy()
    {
        // Deactivate runs even if the panel was never opened, so overrides must be able to run
        // without a matching Activate.
        Deactivate();
    }

    #region Data

    private DisplayFieldCollection _fields;
    private ICommand _navigateToParentCommand;
    private bool _isOpen;


    #endregion
}
