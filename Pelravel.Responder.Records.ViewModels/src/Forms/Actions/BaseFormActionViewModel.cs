/*
 * Common base for form detail bar actions. The constructor wires an ActionCommand to the abstract
 * Execute and CanExecute. Subclasses supply the form, the display type and the action logic, and
 * use Dispatch to run work through the UI context's dispatch service.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions;

public abstract class BaseFormActionViewModel : MenuItemViewModel, IFormDetailBarActionViewModel
{
    private readonly IUiContext _context;

    protected BaseFormActionViewModel(ILogger logger, IUiContext context, string label)
        : base(logger, label)
    {
        _context = context;

        Command = new ActionCommand(Execute, CanExecute);
    }

    public abstract IForm Form { get; }
    public abstract FormActionDisplayType DisplayType { get; }

    protected abstract bool CanExecute();
    protected abstract void Execute();

    protected IUiContext Context => _context;

    /// <summary>
    /// The task from InvokeAsync is not awaited, so the action may run after this method returns.
    /// </summary>
    protected void Dispatch(Action action)
    {
        _context.DispatchService.InvokeAsync(action);
    }

    ActionCommand IFormDetailBarActionViewModel.Command => Command;
}
