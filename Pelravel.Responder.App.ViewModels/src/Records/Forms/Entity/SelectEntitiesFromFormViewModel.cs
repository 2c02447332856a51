/*
 * Builds the list of people, vehicles and other entities a user can pick from a loaded form, plus
 * case and incident number prompts, and packages the picks as import data for a target form.
 * Navigation supplies the target form description, and the form load uses it, so it must arrive
 * first. Loading builds one group per target entity type, fills each group with matching entity
 * nodes, selects everything and reads the workflow fields. Each later form update rebuilds
 * entities and prompts on the dispatcher but keeps the existing groups. GetResult joins the
 * current selection with the case and incident number text.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Action = System.Action;
using DataModelResources = Pelravel.Responder.Core.DataModel.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class SelectEntitiesFromFormViewModel : BaseFormCopyWizardItemViewModel<IForm, IFormImportData>
{
    /// <summary>
    /// Keyed by entity type and filled once, so later rebuilds reuse the same group view models for
    /// new and existing entities.
    /// </summary>
    private readonly Dictionary<MasterEntity, SelectableDataGroupViewModel> _groups = new();
    private TargetFormInfo _targetFormInfo;
    private IForm? _form;
    /// <summary>
    /// These two fields are looked up again on every rebuild, so GetResult always reads the form's
    /// current workflow fields.
    /// </summary>
    private IPrimitiveField? _caseNumberField;
    private IPrimitiveField? _incidentNumberField;

    private ActionCommandBase? _clearCommand;
    private ActionCommandBase? _selectAllCommand;
    private EntityPromptViewModel? _incidentPrompt;
    private EntityPromptViewModel? _caseNumberPrompt;

    public SelectEntitiesFromFormViewModel(ILogger<SelectEntitiesFromFormViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
        Title = Resources.Records_CopyFrom;
        Entities = new SelectableDataViewModelCollection(uiContext);
    }

    public SelectableDataViewModelCollection Entities { get; }

    /// <summary>
    /// Yields the incident prompt before the case number prompt and is evaluated afresh on each
    /// enumeration, so HasPrompts always reflects the current prompt fields.
    /// </summary>
    public IEnumerable<EntityPromptViewModel> Prompts
    {
        get
        {
            if (_incidentPrompt is not null)
            {
                yield return _incidentPrompt;
            }

            if (_caseNumberPrompt is not null)
            {
                yield return _caseNumberPrompt;
            }
        }
    }

    public bool HasPrompts => Prompts.Any();

    /// <summary>
    /// Both commands are created on first access and cached in their backing fields for later
    /// calls.
    /// </summary>
    public ICommand ClearCommand => _clearCommand ??= CreateCommand(UserAction.CopyViewClear, () => Entities.ClearSelection());

    public ICommand SelectAllCommand => _selectAllCommand ??= CreateCommand(UserAction.CopyViewSelectAll, () => Entities.SelectAll());

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // Stored before the base handler runs, because group building dereferences the target info
        // without a null check.
        _targetFormInfo = p.Get<TargetFormInfo>("TargetFormInfo");
        base.OnNavigatedTo(region, p);
    }

    protected override void OnInputLoaded(IForm form)
    {
        LoadEntities(form);
    }

    private void LoadEntities(IForm form)
    {
        _form = form;
        _form.FormUpdated += OnFormUpdated;

        GenerateEntities();
        // Only the first load selects everything; rebuilds triggered by form updates leave the
        // selection to the collection's update logic.
        Entities.SelectAll();
        RaiseCanCompleteChanged();
    }

    private void OnFormUpdated(object? sender, EventArgs e)
    {
        // Queued on the UI dispatcher so the bound collections and prompt properties change there
        // rather than on the caller's thread.
        _uiContext.DispatchService.InvokeAsync(GenerateEntities);
    }

    private void GenerateEntities()
    {
        GenerateGroups();
        GenerateEntitiesFromForm();
        GenerateWorkflowFromForm();
    }

    private void GenerateGroups()
    {
        // Returns early after the first build, so the set of groups is fixed by the target info
        // seen on the first load.
        if (_groups.Count > 0)
        {
            return;
        }

        // Gives each group its zero-based position in EntityInfo's enumeration order, e.g. a first
        // key of People gets 0 and a second key of Vehicles gets 1.
        var groupCount = 0;
        foreach (var entityInfo in _targetFormInfo!.EntityInfo)
        {
            _groups[entityInfo.Key] = new SelectableDataGroupViewModel(
                CreateLogger<SelectableDataGroupViewModel>(),
                _uiContext,
                GenerateGroupLabel(entityInfo.Key),
                _targetFormInfo.GetGroupSelectionMode(entityInfo.Key),
                groupCount);
            groupCount++;
        }
    }

    private void GenerateEntitiesFromForm()
    {
        // The set of target entity types both limits the node search and drives the per-group loop
        // below.
        var targetGroups = _targetFormInfo!.EntityInfo.Keys.ToHashSet();
        var entityNodes = _form!.FindAllEntitySourceNodes(targetGroups);

        foreach (var targetGroup in targetGroups)
        {
            // Types with no group are skipped; after the first build every target key has a group
            // unless the target info changed between loads.
            if (!_groups.TryGetValue(targetGroup, out var sectionGroup))
            {
                continue;
            }

            // Keeps only nodes whose master entity equals this group's type, keyed by node ID;
            // ToDictionary throws if two such nodes share an ID.
            var nodesByGraphNodeId = entityNodes
                .Where(node => node is IEntitySource entitySource && entitySource.GetMasterEntity() == targetGroup)
                .ToDictionary(x => x.ID!, x => x);

            // Passes the group, its nodes by ID and CreateEntity as the factory the collection
            // uses to make view models for nodes.
            Entities.UpdateEntities(sectionGroup, nodesByGraphNodeId, CreateEntity);
        }
    }

    /// <summary>
    /// Returns null for fields that are not entity sources; the group stays null when the master
    /// entity is missing or has no group.
    /// </summary>
    private SelectableDataViewModel? CreateEntity(ICompositeField field)
    {
        if (field is IEntitySource entitySource)
        {
            SelectableDataGroupViewModel? groupViewModel = null;
            if (entitySource.GetMasterEntity() is { } entityType && _groups.TryGetValue(entityType, out var group))
            {
                groupViewModel = group;
            }

            // The label is computed through a delegate that reads the field each time it is
            // called, not when the view model is built.
            return new SelectableEntityDataViewModel<IEntitySource>(
                CreateLogger<SelectableEntityDataViewModel<IEntitySource>>(),
                _uiContext,
                field.ID!,
                groupViewModel,
                entitySource,
                _ => GenerateLabel(field));
        }

        return null;
    }

    /// <summary>
    /// List items and record fields prefer a non-blank Title over Label, e.g. a record whose Title
    /// is "  " shows its Label; other fields use Label and non-field nodes use Name.
    /// </summary>
    private static string GenerateLabel(INode node) => node switch
    {
        IListFieldItem listFieldItem => !string.IsNullOrWhiteSpace(listFieldItem.Title?.Value)
            ? listFieldItem.Title.Value
            : listFieldItem.Label.Value,
        IRecordField recordField => !string.IsNullOrWhiteSpace(recordField.Title?.Value)
            ? recordField.Title.Value
            : recordField.Label.Value,
        IField field => field.Label.Value,
        _ => node.Name
    };

    /// <summary>
    /// Generates the heading for a given entity group.
    /// </summary>
    /// <param name="masterEntity">The type of entities contained in the group.</param>
    /// <returns>A string representation of the entity type.</returns>
    private static string GenerateGroupLabel(MasterEntity masterEntity) => masterEntity switch
    {
        MasterEntity.Person => Resources.Records_PeopleGroup,
        MasterEntity.Vehicle => Resources.Records_VehiclesGroup,
        _ => Resources.Records_InformationGroup
    };

    /// <summary>
    /// The incident prompt is updated before the case number prompt, matching the order Prompts
    /// yields them.
    /// </summary>
    private void GenerateWorkflowFromForm()
   {
       _caseNumberField = _form!.GetWorkflowField(WorkflowBindingItem.CaseNumber);
        _incidentNumberField = _form!.GetWorkflowField(WorkflowBindingItem.IncidentNumber);

       UpdatePrompt(ref _incidentPrompt, GenerateIncidentNumberPrompt());
       UpdatePrompt(ref _caseNumberPrompt, GenerateCaseNumberPrompt());
   }

    private EntityPromptViewModel? GenerateIncidentNumberPrompt()
    {
        // Shown only when the target accepts an incident number and the source field holds data;
        // otherwise null, which removes any earlier prompt.
        return _targetFormInfo!.WorkflowInfo.ContainsKey(WorkflowBindingItem.IncidentNumber) && FieldContainsData(_incidentNumberField)
            ? new EntityPromptViewModel(EntityPromptType.Info, DataModelResources.DataModel_IncidentAutoCopy)
            : null;
    }

    private EntityPromptViewModel? GenerateCaseNumberPrompt()
    {
        // When the target accepts a case number, a filled source field gives a message and an
        // empty or missing one gives a warning; with no case number binding there is no prompt.
        if (_targetFormInfo!.WorkflowInfo.ContainsKey(WorkflowBindingItem.CaseNumber))
        {
            return FieldContainsData(_caseNumberField)
                ? new EntityPromptViewModel(EntityPromptType.Info, Resources.Records_CopyDialogCaseNumber)
                : new EntityPromptViewModel(EntityPromptType.Warning, Resources.Records_CopyDialogNoCaseNumber);
        }

        return null;
    }

    /// <summary>
    /// A missing field counts as empty; a value that cannot be shown still counts as data.
    /// </summary>
    private static bool FieldContainsData(IPrimitiveField? field) => field?.ToFieldDisplayValue().HasValueOrUnrepresentable ?? false;

    protected override IFormImportData GetResult()
    {
        var selectedEntities = Entities.GetSelectedEntityData.ToList();
        var workflowData = GetWorkflowData().ToList();
        // The third argument is true when the form is managed by distribution or was created
        // locally.
        return new FormImportData(_form!.Id, _form.FormInfo, _form.SyncManager.IsManagedByDistribution || _form.SyncManager.IsLocallyCreated, selectedEntities, workflowData);
    }

    /// <summary>
    /// Emits case number before incident number, whatever the target's WorkflowInfo or the prompts
    /// say; a field whose edit string is null is skipped, but an empty string is still sent.
    /// </summary>
    private IEnumerable<IWorkflowData> GetWorkflowData()
    {
        var caseNumber = _caseNumberField?.ToEditString();
        var incidentNumber = _incidentNumberField?.ToEditString();

        if (caseNumber is not null)
        {
            yield return new WorkflowData(WorkflowBindingItem.CaseNumber, caseNumber);
        }

        if (incidentNumber is not null)
        {
            yield return new WorkflowData(WorkflowBindingItem.IncidentNumber, incidentNumber);
        }
    }

    private void UpdatePrompt(ref EntityPromptViewModel? storage, EntityPromptViewModel? value)
    {
        // Notifies only when Equals reports a difference, so a prompt that stays null raises no
        // change.
        if (!Equals(storage, value))
        {
            storage = value;
            RaisePropertyChanged(nameof(Prompts));
            RaisePropertyChanged(nameof(HasPrompts));
        }
    }

    private ILogger<T> CreateLogger<T>() => _uiContext.LoggerFactory.CreateLogger<T>();

    /// <summary>
    /// Unhooks the form event before tearing down the entity collection and the base view model.
    /// </summary>
    public override void Destroy()
    {
        if (_form is not null)
        {
            _form.FormUpdated -= OnFormUpdated;
        }

        Entities.Destroy();
        base.Destroy();
    }
}
