/*
 * Lists the visible sections of a form as selectable entries and duplicates the form, keeping only
 * the selected sections; the copy then opens in the workspace. The entries are built once on
 * navigation, and each one is subscribed to selection changes so the duplicate command
 * re-evaluates; Destroy unsubscribes them. The command logs with the form in scope, shows an error
 * toast on failure and closes the wizard whether or not it succeeded.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    public class DuplicateFormViewModel : BaseWizardItemViewModel
    {
        private readonly IFormsService _formsService;

        private IReadOnlyList<SelectableViewModel<ISection>> _sections;
        private LoggingActionCommand _duplicateCommand;
        private IForm _form;

        public DuplicateFormViewModel(ILogger<DuplicateFormViewModel> logger, IUiContext uiContext, IFormsService formsService)
            : base(logger, uiContext)
        {
            _formsService = formsService;
            Title = Resources.Records_FormDuplicateTitle;
        }

        public IReadOnlyList<SelectableViewModel<ISection>> Sections { get => _sections; private set => SetProperty(ref _sections, value); }

        public LoggingActionCommand DuplicateCommand => _duplicateCommand ??= CreateDuplicateCommand();

        private LoggingActionCommand CreateDuplicateCommand()
        {
            return new LoggingActionCommand(_logger, UserAction.Duplicate, Duplicate, CanDuplicate)
                .WithAdditionalScopes(s => s.Form(_form))
                .WithShowToastErrorAction(_uiContext, Resources.Records_FormDuplicateError)
                .WithFinallyAction(() => _uiContext.DialogService.CloseWizard());
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            _form = p.Get<IForm>("form");

            // Sections are read inside InspectWhileActivate. Hidden sections are skipped, entries
            // that end up disabled are dropped, and selected entries sort first. OrderByDescending
            // is stable, so entries keep their section order within each group; for example, A
            // empty, B filled and C filled are listed as B, C, A.
            Sections = _form.InspectWhileActivate(f => f.Sections
               .Where(x => x.IsVisible)
               .Select(CreateSelectableSection)
               .Where(x => x.IsEnabled)
               .OrderByDescending(x => x.IsSelected)
               .ToList());
        }

        private SelectableViewModel<ISection> CreateSelectableSection(ISection section)
        {
            // The label falls back to the section name when there is no label value. Both flags
            // passed here come from whether the section is populated.
            var vm = new SelectableViewModel<ISection>(section.Label?.Value ?? section.Name, section, section.IsPopulated, section.IsPopulated);
            vm.IsSelectedChanged += SelectableSectionOnIsSelectedChanged;

            return vm;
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
            // At least one section must be selected, so an empty list keeps the command disabled.
            return Sections.Any(x => x.IsSelected);
        }

        private void Duplicate()
        {
            // The service receives section names, not the section objects; the set makes a
            // repeated name count once.
            var selectedSections = _sections
                .Where(x => x.IsSelected)
                .Select(x => x.Value.Name)
                .ToHashSet();

            var newForm = _formsService.DuplicateForm(_form, selectedSections);
            // Not awaited; the copy opens in the workspace, not in the wizard that closes.
            _uiContext.NavigationService.NavigateFormExpandedViewAsync(newForm);
        }

        public override void Destroy()
        {
            base.Destroy();
            // The null check covers a Destroy that happens before navigation has set the sections.
            Sections?.ForEach(DestroySelectableSection);
        }
    }
}
