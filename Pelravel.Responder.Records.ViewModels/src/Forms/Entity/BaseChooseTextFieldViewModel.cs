/*
 * Lists the text fields of a wizard step so that one can be chosen, and leaves field lookup, the
 * choice itself and its reset to subclasses. Each navigation to the step destroys the previous
 * field view models and rebuilds them from GetFields, sorted by display value and filtered to text
 * fields. ChooseFieldCommand hands the picked view model to ChooseField. ResetField runs on every
 * navigation away, and Destroy releases the last list.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public abstract class BaseChooseTextFieldViewModel : BaseWizardItemViewModel
{
    private ActionCommand<TextFieldViewModel> _chooseFieldCommand;

    private readonly IFormViewModelContext _formViewModelContext;

    protected BaseChooseTextFieldViewModel(IFormViewModelContext formViewModelContext)
    {
        _formViewModelContext = formViewModelContext;
    }

    public override bool IsPublicFacing => true;

    private IReadOnlyList<TextFieldViewModel> _fields;

    public IReadOnlyList<TextFieldViewModel> Fields
    {
        get => _fields;
        private set => SetProperty(ref _fields, value);
    }

    private string _selectHint;

    public string SelectHint
    {
        get => _selectHint;
        protected set => SetProperty(ref _selectHint, value);
    }

    private string _icon;

    public string Icon
    {
        get => _icon;
        protected set => SetProperty(ref _icon, value);
    }

    public ActionCommand<TextFieldViewModel> ChooseFieldCommand
    {
        // Created on first read and reused afterwards, so bindings always see the same command
        // instance.
        get { return _chooseFieldCommand ??= new ActionCommand<TextFieldViewModel>(ChooseField); }
    }

    protected abstract void ChooseField(TextFieldViewModel field);

    protected abstract void ResetField();

    protected abstract IEnumerable<IPrimitiveField> GetFields();

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // Null on the first visit, so nothing is destroyed; on later visits the old view models
        // are released before they are replaced.
        Fields?.ForEach(x => x.Destroy());
        // Sorting runs before the ITextField filter, and OrderBy is stable, so fields with equal
        // display values keep their GetFields order; display values Beta then Alpha come out as
        // Alpha, Beta.
        Fields = GetFields().OrderBy(x => x.ToDisplayValue()).OfType<ITextField>().Select(x =>
                new TextFieldViewModel(x, null, _formViewModelContext))
            .ToList();
    }

    public override void OnNavigatingFrom(IRegion region)
    {
        base.OnNavigatingFrom(region);
        ResetField();
    }

    public override void Destroy()
    {
        base.Destroy();
        Fields?.ForEach(x => x.Destroy());
    }
}
