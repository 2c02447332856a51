/*
 * Wizard step that lets the user pick which visible sections of a form to copy into a new form. On
 * navigation it reads the form from the "form" parameter and builds one selectable entry per
 * visible section. Each entry notifies the duplicate command when its selection changes, so the
 * command is enabled only while at least one section is selected. Running the command duplicates
 * the form with the selected section names, opens the copy, and closes the wizard on success or
 * failure. Destroy removes the selection handlers added during navigation.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using System.Collections.Generic;
using System.Linq;
using PlatformResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public class DuplicateFormViewModel : BaseWizardItemViewModel
{
    private readonly ILogger<DuplicateFormViewModel> _logger;
    private readonly IUiContext _context;
    private readonly IFormsService _formsService;

    /// <summary>
    /// Assigned only in OnNavigatedTo and null until then, which is why Destroy checks for null.
    /// </summary>
    private IReadOnlyList<SelectableViewModel<ISection>> _sections;

    private ActionCommand _duplicateCommand;
    private IForm _form;

    public DuplicateFormViewModel(ILogger<DuplicateFormViewModel> logger, IUiContext context, IFormsService formsService)
    {
        _logger = logger;
        _context = context;
        _formsService = formsService;
        Title = Resources.Records_FormDuplicateTitle;
    }

    public IReadOnlyList<SelectableViewModel<ISection>> Sections
    {
        get => _sections;
        private set => SetProperty(ref _sections, value);
    }

    /// <summary>
    /// Created lazily on first access, so the selection handler may find it still null.
    /// </summary>
    public ActionCommand DuplicateCommand => _duplicateCommand ??= new ActionCommand(Duplicate, CanDuplicate);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The caller must pass the form under the "form" key; Duplicate later copies this same
        // instance.
        _form = p.Get<IForm>("form");

        // OrderByDescending on a bool puts enabled entries first and, being stable, keeps the
        // form's order within each group; for example A (disabled), B (enabled) becomes B, A.
        Sections = _form.InspectWhileActivate(f =>
                f.Sections.Where(x => x.IsVisible)
                    .Select(CreateSelectableSection)
                    .OrderByDescending(x => x.IsEnabled)
                    .ToList());
    }

    private SelectableViewModel<ISection> CreateSelectableSection(ISection section)
    {
        // The display text falls back to the section's Name when the label or its value is null,
        // and IsPopulated supplies both flag arguments.
        SelectableViewModel<ISection> selectableSection = new(
            section.Label?.Value ?? section.Name,
            section,
            section.IsPopulated,
            section.IsPopulated);
        selectableSection.IsSelectedChanged += SelectableSectionOnIsSelectedChanged;
        return selectableSection;
    }

    private void DestroySelectableSection(SelectableViewModel<ISection> selectableSection)
    {
        selectableSection.IsSelectedChanged -= SelectableSectionOnIsSelectedChanged;
    }

    private void SelectableSectionOnIsSelectedChanged(object sender, EventArgs e)
    {
        _duplicateCommand?.RaiseCanExecuteChanged();
    }

    private bool CanDuplicate()
    {
        return Sections.Any(x => x.IsSelected);
    }

    private void Duplicate()
    {
        using (_logger.BeginUserActionScope(UserAction.FormDuplicate))
        {
            // Errors from collecting names, duplicating or starting navigation are logged and
            // shown as a toast instead of propagating.
            try
            {
                _logger.LogStartUserAction("Form duplicate started");

                // Sections are identified by Name, and the set drops repeated names.
                IReadOnlySet<string> sectionsToDuplicate = Sections.Where(x => x.IsSelected).Select(x => x.Value.Name).ToHashSet();
                IForm duplicatedForm = _formsService.DuplicateForm(_form, sectionsToDuplicate);
                _context.NavigationService.NavigateFormExpandedViewAsync(duplicatedForm);

                _logger.LogEndUserActionSuccess("Form duplicate succeeded");
            }
            catch (Exception e)
            {
                _logger.LogEndUserActionFailure(e, "Form duplicate failed");
                _context.ToastNotificationService.ShowError(Resources.Records_FormDuplicateError);
            }
            finally
            {
                // The wizard closes whether duplication succeeded or failed.
                _context.DialogService.CloseWizard();
            }
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        _sections?.ForEach(DestroySelectableSection);
    }
}
