/*
 * Extension methods on the UI context that build the view models shown as workspace items and the
 * sorted view they are displayed in. Each record kind is created through the parameterized view
 * model factory. Folders receive the filter as a factory parameter. Notes, forms and incident
 * records receive it afterwards through InitialiseFilter, which is skipped when no filter is
 * given.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Records.Model;

using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public static class WorkspaceExtensions
{
    /// <summary>
    /// Manual Instantiate VM so Navigation RecordsContext is not overwritten by request context
    /// Unique Note VM per parent
    /// </summary>
    public static IWorkspaceItem CreateNoteWorkspaceItem(this IUiContext context, INote note, INavigationContext navigationContext, WorkspaceFilter? filter = null)
    {
        var noteWorkspaceItem = context.ParameterizedViewModelFactory.CreateViewModel<NoteWorkspaceItem, INote>(note);
        if (filter != null)
            noteWorkspaceItem.InitialiseFilter(filter);

        return noteWorkspaceItem;
    }
    
    public static IWorkspaceItem CreateFormWorkspaceItem(this IUiContext context, IForm form, INavigationContext navigationContext, WorkspaceFilter? filter = null)
    {
        var formWorkspaceItem = context.ParameterizedViewModelFactory.CreateViewModel<FormViewModel, IForm, INavigationContext>(form, navigationContext);
        if (filter != null)
            formWorkspaceItem.InitialiseFilter(filter);

        return formWorkspaceItem;
    }

    public static IWorkspaceItem CreateFolderWorkspaceItem(this IUiContext context, IIncidentFolder folder, INavigationContext navigationContext, WorkspaceFilter filter)
    {
        // Unlike the other factories, this one requires the filter, since it is passed straight to
        // the folder view model.
        return context.ParameterizedViewModelFactory.CreateViewModel<IncidentFolderViewModel, IIncidentFolder, INavigationContext, WorkspaceFilter>(folder, navigationContext, filter);
    }

    public static IWorkspaceItem CreateIncidentRecordWorkspaceItem(this IUiContext context, IEditableIncidentRecord incidentRecord, INavigationContext navigationContext, WorkspaceFilter? filter = null)
    {
        // Incident records are shown through the call-for-service view model, built from the
        // record and the navigation context.
        var incidentRecordWorkspaceItem = context.ParameterizedViewModelFactory.CreateViewModel<CallForServiceViewModel, IEditableIncidentRecord, INavigationContext>(incidentRecord, navigationContext);
        if (filter != null)
            incidentRecordWorkspaceItem.InitialiseFilter(filter);

        return incidentRecordWorkspaceItem;
    }

    public static ICollectionView CreateWorkspaceCollectionView(this IUiContext context, System.Collections.IList items, string sortName)
    {
        var collectionView = context.CollectionViewManager.GetListView(items);
        // Descending order lists the highest value of the named property first.
        collectionView.SortDescriptions.Add(new SortDescription(sortName, SortDirection.Descending));
        // Live sorting repositions an item when its sort property changes, not only when it is
        // inserted.
        collectionView.IsLiveSorting = true;

        return collectionView;
    }
}
