/*
 * Builds the view model for a form section and calls Init on it before returning it. The class is
 * chosen by section kind and, for record sections, by master entity. Loggers, entity search and
 * the victim workflow are resolved from the service provider on each call.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

using Entity;
using Field;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;

public class SectionViewModelFactory : ISectionViewModelFactory
{
    private readonly IServiceProvider _services;

    public SectionViewModelFactory(IServiceProvider services)
    {
        _services = services;
    }

    public ISectionViewModel CreateViewModel(ISection section, IFormViewModelContext formViewModelContext, ICompositeNodeViewModel editableFormViewModel)
    {
        // Any section that is neither a list nor a record section throws
        // ArgumentOutOfRangeException.
        ISectionViewModel sectionViewModel = section switch
        {
            IListSection listSection => CreateListSection(listSection, formViewModelContext, editableFormViewModel),
            IRecordSection recordSection => CreateRecordSection(recordSection, formViewModelContext, editableFormViewModel),
            _ => throw new ArgumentOutOfRangeException(nameof(section), section, null)
        };

        sectionViewModel.Init();

        return sectionViewModel;
    }

    private ISectionViewModel CreateRecordSection(IRecordSection recordSection, IFormViewModelContext formViewModelContext, ICompositeNodeViewModel formViewModel)
    {
        // Check order matters: an entity passing IsRmsEntity gets the entity-item view model with
        // search and workflow, even if it would also pass IsVictimEntity.
        if (recordSection.MasterEntity.IsRmsEntity())
        {
            var entitySearch = _services.GetService<EntitySearchViewModel>();
            var victimWorkflow = _services.GetService<IVictimReceiptWorkflowViewModel>();
            return new EntityItemRecordSectionViewModel(recordSection, CreateLogger<EntityItemRecordSectionViewModel>(), formViewModel, formViewModelContext, entitySearch, victimWorkflow);
        }

        if (recordSection.MasterEntity.IsVictimEntity())
        {
            var victimWorkflow = _services.GetService<IVictimReceiptWorkflowViewModel>();
            return new RecordSectionViewModel(recordSection, CreateLogger<RecordSectionViewModel>(), formViewModel, formViewModelContext, victimWorkflow);
        }

        // All other record sections get no victim workflow.
        return new RecordSectionViewModel(recordSection, CreateLogger<RecordSectionViewModel>(), formViewModel, formViewModelContext);
    }

    private ISectionViewModel CreateListSection(IListSection listSection, IFormViewModelContext formViewModelContext, ICompositeNodeViewModel formViewModel)
    {
        return new ListSectionViewModel(listSection, CreateLogger<ListSectionViewModel>(), formViewModel, formViewModelContext);
    }

    private ILogger<T> CreateLogger<T>()
    {
        // GetService returns null when no logger is registered, and that null is passed on to the
        // view model.
        return _services.GetService<ILogger<T>>();
    }
}
