/*
 * Builds the expanded view of one BOLO: a BoloViewModel for the alert and a keyed list of
 * sections. The list always starts with an overview, followed by one section per subject, chosen
 * by subject kind. It listens to the alert's subject collection and applies added and removed
 * subjects to the sections on the UI dispatcher. Navigating to a different alert, or destroying
 * the view model, unsubscribes, destroys every section and the BoloViewModel, and clears both
 * properties before anything new is built.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.App.ViewModels.Bolo.Fields;
using Pelravel.Responder.App.ViewModels.Bolo.Filtering;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Bolo.Items;

public class BoloExpandedViewModel : BaseNavigationViewModel
{
    private BoloViewModel? _bolo;
    private KeyedObservableCollection<BaseBoloSectionViewModel>? _sections;

    public BoloExpandedViewModel(ILogger<BoloExpandedViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public BoloViewModel? Bolo
    {
        get => _bolo;
        private set => SetProperty(ref _bolo, value);
    }

    public KeyedObservableCollection<BaseBoloSectionViewModel>? Sections
    {
        get => _sections;
        private set => SetProperty(ref _sections, value);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        var bolo = p.Get<IBolo>("Bolo");

        // Only process parameters if they change
        if (!Equals(bolo, Bolo?.Bolo))
        {
            // Remove all preexisting state
            DestroyBolo();

            // Set properties
            var filter = new BoloSearchFilter(() => { });

            // The BoloViewModel gets a fresh BoloSearchFilter whose change callback does nothing.
            Bolo = _uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloViewModel, IBolo, IBoloSearchFilter>(bolo, filter);

            // A new collection is assigned because DestroyBolo has just set Sections to null.
            Sections = new KeyedObservableCollection<BaseBoloSectionViewModel>(x => x.Id);

            Sections.AddRange(CreateSections(bolo));

            // DestroyBolo removes this handler, so it must run before another alert is shown or
            // the old alert would keep raising into this view model.
            bolo.Subjects.CollectionChanged += SubjectsOnCollectionChanged;
        }
    }

    private IEnumerable<BaseBoloSectionViewModel> CreateSections(IBolo bolo)
    {
        // The overview is yielded first, so it is always the first section; the other sections are
        // created only as AddRange enumerates.
        yield return _uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloSectionOverviewViewModel, IBolo>(bolo);

        foreach (var subject in bolo.Subjects.Values)
        {
            yield return CreateSubjectSection(subject);
        }
    }

    private BaseBoloSectionViewModel? CreateSubjectSection(IBoloSubject subject)
    {
        // A subject of any other kind maps to null.
        return subject switch
        {
            IBoloGeneralSubject generalSubject => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloSectionGeneralSubjectViewModel, IBoloGeneralSubject>(generalSubject),
            IBoloPersonSubject personSubject => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloSectionPersonViewModel, IBoloPersonSubject>(personSubject),
            IBoloVehicleSubject vehicleSubject => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloSectionVehicleViewModel, IBoloVehicleSubject>(vehicleSubject),
            _ => null
        };
    }

    private void SubjectsOnCollectionChanged(IBolo source, ISubModelsChangedArgs<string, IBoloSubject> args)
    {
        // Changes are applied on the UI dispatcher because the view is bound to Sections.
        _uiContext.DispatchService.InvokeAsync(() => { if (Equals(source, Bolo?.Bolo)) RefreshSubjects(args); });
    }

    private void RefreshSubjects(ISubModelsChangedArgs<string, IBoloSubject> args)
    {
        // Removal by the subject's key assumes each subject section's Id equals that key. A key
        // with no section gives null, and nothing is destroyed.
        foreach (var removed in args.Removed)
        {
            // Remove items and destroy
            Sections!.Remove(removed.Key)?.Destroy();
        }

        foreach (var added in args.Added)
        {
            var svm = CreateSubjectSection(added.Value);

            Sections!.Add(svm);
        }
    }

    private void DestroyBolo()
    {
        // Unsubscribe from bolo
        Bolo?.Bolo?.Subjects.CollectionChanged -= SubjectsOnCollectionChanged;

        // Destroy sections
        Sections?.ForEach(x => x.Destroy());

        // Cleared so the view drops the old sections; OnNavigatedTo creates a fresh collection.
        Sections = null;

        // Remove existing state
        Bolo?.Destroy();
        Bolo = null;
    }

    public override void Destroy()
    {
        // Tears down the alert state before the base class runs its own cleanup.
        DestroyBolo();

        base.Destroy();
    }
}
