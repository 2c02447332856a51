/*
 * Base for note item view models: Initialize stores the typed model, and the item, its type, JSON
 * export and deletion all go through that model, with Destroy as an empty hook for subclasses.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public abstract class BaseNoteItemViewModel<TModel> : BaseLoggingViewModel, INoteItemViewModel, IParameterizedViewModel<TModel>
    where TModel : INoteItem
{
    protected BaseNoteItemViewModel(ILogger<BaseNoteItemViewModel<TModel>> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
    }

    public virtual void Initialize(TModel model) 
    {
        _model = model;
    }

    public INoteItem Item { get => _model; }
    /// <summary>
    /// Unlike ToDtoJson, this reads _model directly and expects Initialize to have run.
    /// </summary>
    public NoteItemType Type { get => _model.Type; }
    /// <summary>
    /// Returns an empty string instead of JSON when no model has been set.
    /// </summary>
    public string ToDtoJson() => _model == null ? string.Empty : _model.ToDtoJson();

    public void Delete()
    {
        // The item is removed from the model before the view model is destroyed; with no model,
        // Delete only destroys.
        _model?.Remove();
        Destroy();
    }

    protected TModel _model;
        
    public virtual void Destroy()
    {
    }
}
