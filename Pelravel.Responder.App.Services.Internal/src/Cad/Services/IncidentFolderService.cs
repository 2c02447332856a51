/*
 * Keeps one folder for each CAD incident that is the responder's current or recent one, and files
 * forms, searches and notes into those folders, or into the orphan folder when no folder matches.
 * LoadingComplete subscribes to the incident, form, search and note sources. Each add, remove or
 * association-change event updates the matching association set and then moves items between
 * folders and the orphan folder. The association sets, the orphan folder, the Folders cache and
 * the per-incident replay subjects are read and changed under Lock, and every method ending in
 * Unsafe runs only from callers that already hold it.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System.Collections.Generic;
using System;
using DynamicData;
using System.Reactive.Subjects;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services
{
	public class IncidentFolderService : IIncidentFolderService, ISessionAware
	{
		private readonly IFeatureService _featureService;
		private readonly ICadRepository _cadRepository;
		private readonly IFormRepository _formRepository;
		private readonly ISearchService _searchService;
		private readonly INotesService _notesService;

		/// <summary>
		/// Every association change takes this monitor. It is public, so other code can take the
		/// same lock.
		/// </summary>
		public object Lock { get; }

		//Management and notification of changes to Incidents, Forms, Searches and Notes
		private readonly IncidentFolders _incidentAssociations;
		/// <summary>
		/// Each set is keyed by its item's id: ClientId for forms and notes, Id for searches.
		/// Adding or removing a folder calls into all three sets, so that the items linked to that
		/// incident move between the folder and the orphan folder.
		/// </summary>
		private readonly FormAssociations _formsAssociations;
		private readonly SearchAssociations _searchAssociations;
		private readonly NoteAssociations _noteAssociations;

		//Subscription management
		private IDisposable? _incidentChanges;
		/// <summary>
		/// These stay null until LoadingComplete runs, and stay null when the matching feature is
		/// disabled. That is why SessionEnded disposes them with ?.
		/// </summary>
		private IDisposable? _formChanges;
		private IDisposable? _searchChanges;
		private IDisposable? _noteChanges;

		//Orphan folder
		private readonly OrphanFolder _orphanFolder;

		//Folder Observeable
		private readonly Dictionary<string, ReplaySubject<IIncidentFolder>> _folderSubjects = [];
		
		public IncidentFolderService(IFeatureService featureService, ICadRepository cadRepository, 
			IFormRepository formRepository, ISearchService searchService, 
			INotesService notesService)
		{
			Lock = new object();
			
			_featureService = featureService;
			_cadRepository = cadRepository;
			_formRepository = formRepository;
			_searchService = searchService;
			_notesService = notesService;

			_incidentAssociations = new IncidentFolders();
			_formsAssociations = new FormAssociations();
			_searchAssociations = new SearchAssociations();
			_noteAssociations = new NoteAssociations();

			// Holds every form, search and note whose incident has no folder. When a folder for
			// that incident appears, its items are pulled back out of here.
			_orphanFolder = new OrphanFolder();

			// Keyed by folder Id, so AddOrUpdate for an existing incident replaces its entry
			// instead of adding a second one.
			Folders = new SourceCache<IIncidentFolder, string>(x => x.Id);
		}

		public SourceCache<IIncidentFolder, string> Folders { get; }

		public IOrphanFolder OrphanFolder => _orphanFolder;

		/// <summary>
		/// Gives each incident id one lazily created ReplaySubject with a buffer of 1, so a late
		/// subscriber still gets the latest folder. A new subject is seeded with the folder if one
		/// already exists. Later adds and removals are pushed through NotifyObserversUnsafe. For
		/// example, a subscriber for incident "A" sees nothing until AddIncidentFolder runs for
		/// "A".
		/// </summary>
		public IObservable<IIncidentFolder> SubscribeForFolder(string incidentId)
		{
			ReplaySubject<IIncidentFolder> subject;
			lock (Lock)
			{
				// The ! only silences the nullable warning: on a miss the out value is null, but
				// it is replaced on the next line.
				if(!_folderSubjects.TryGetValue(incidentId, out subject!))
				{
					subject = new ReplaySubject<IIncidentFolder>(1);
					_folderSubjects[incidentId] = subject;

					var existingFolder = _incidentAssociations.Associations.GetValueOrDefault(incidentId);
					if (existingFolder != null)
					{
						subject.OnNext(existingFolder);
                    }
                }
            }

            // AsObservable hides the subject, so callers can subscribe but cannot push values into
            // it.
            return subject.AsObservable();
        }

		public IReadOnlyCollection<IIncidentFolder> GetAssociatedFolders(IncidentAssociation association)
		{
			lock(Lock)
				return _incidentAssociations.GetFolders(association);
		}

		/// <summary>
		/// Incidents are connected first so that folders exist before the other sources file their
		/// items. A form, search or note whose folder comes later starts in the orphan folder and
		/// moves once AddIncidentFolder runs.
		/// </summary>
		public void LoadingComplete()
		{
			ConnectIncidents();
			ConnectFormChanges();
			ConnectSearchChanges();
			ConnectNoteChanges();
		}

		#region Incidents
		private void ConnectIncidents()
		{
			// OnItemAdded and OnItemRemoved run the handlers for each change. Subscribe with no
			// observer only keeps the pipeline alive, and the handle is kept for SessionEnded.
			_incidentChanges = _cadRepository.Incidents.ConnectToChanges()
				.OnItemAdded(OnIncidentAdded)
				.OnItemRemoved(OnIncidentRemoved)
				.Subscribe();
		}

		/// <summary>
		/// ContentsChanged is hooked for every incident, not just the responder's own. A later
		/// content change can therefore add or remove its folder.
		/// </summary>
		private void OnIncidentAdded(CadIncident incident)
		{
			incident.ContentsChanged += IncidentChanged;
			if(incident.IsMyRecentOrCurrent)
			{
				AddIncidentFolder(incident);
			}
		}

		/// <summary>
		/// Runs on every content change. AddIncidentFolder and RemoveIncidentFolder both check
		/// whether a folder exists first, so repeated events add no duplicate folder and no second
		/// removal.
		/// </summary>
		private void IncidentChanged(object? sender, EventArgs e)
		{
			if(sender is CadIncident incident)
			{
				if (incident.IsMyRecentOrCurrent)
				{
					AddIncidentFolder(incident);
                }
				else
				{
                    RemoveIncidentFolder(incident);
                }
			}
		}

		private void AddIncidentFolder(CadIncident incident)
		{
			lock(Lock)
			{
				// This guard keeps one folder per incident id. It also makes sure
				// IncidentAssociationChanged is hooked only once for the incident.
				if (!_incidentAssociations.Associations.ContainsKey(incident.IncidentId))
				{
					incident.IncidentAssociationChanged += IncidentOnIncidentAssociationChanged;

					var folder = new IncidentFolder(incident);
					_incidentAssociations.AddOrUpdate(folder);
					// Pulls the forms, searches and notes already linked to this incident out of
					// the orphan folder and into the new folder.
					_formsAssociations.AddAssociationsToFolder(folder, _orphanFolder);
					_searchAssociations.AddAssociationsToFolder(folder, _orphanFolder);
					_noteAssociations.AddAssociationsToFolder(folder, _orphanFolder);
					
					// Folders and subscribers are updated only after the association sets, so
					// anyone reacting sees the folder with its items already filed.
					Folders.AddOrUpdate(folder);
					
					NotifyObserversUnsafe(incident, folder);
				}
			}
		}

        private void OnIncidentRemoved(CadIncident incident)
        {
            // Unhooks the content handler before the folder goes, so a removed incident can't add
            // its folder back.
            incident.ContentsChanged -= IncidentChanged;
			RemoveIncidentFolder(incident);
        }

        /// <summary>
        /// Does the reverse of AddIncidentFolder: the folder's items go back to the orphan folder,
        /// the cache entry is removed, and subscribers are sent null.
        /// </summary>
        private void RemoveIncidentFolder(CadIncident incident)
        {
            lock (Lock)
            {
                if (_incidentAssociations.Associations.TryGetValue(incident.IncidentId, out var folder))
                {
					incident.IncidentAssociationChanged -= IncidentOnIncidentAssociationChanged;

					_incidentAssociations.Remove(incident.IncidentId);
					_formsAssociations.RemoveAndOrphanAssociations(folder, _orphanFolder);
					_searchAssociations.RemoveAndOrphanAssociations(folder, _orphanFolder);
					_noteAssociations.RemoveAndOrphanAssociations(folder, _orphanFolder);
					
					Folders.Remove(incident.IncidentId);

					NotifyObserversUnsafe(incident, null);
                }

            }
        }

		/// <summary>
		/// Pushes only when someone has already called SubscribeForFolder for this incident;
		/// otherwise nothing is recorded.
		/// </summary>
		private void NotifyObserversUnsafe(CadIncident incident, IncidentFolder? folder)
		{
			if(_folderSubjects.TryGetValue(incident.IncidentId, out var subject))
			{
				subject.OnNext(folder);
            }
        }

        /// <summary>
        /// Re-files everything for an incident whose association changed. The folder is taken out
        /// and its items orphaned. Then the association is refreshed and the items are filed again.
        /// The same folder object is reused, so the Folders entry keeps its instance. If no folder
        /// existed, a new one is built and added.
        /// </summary>
        private void IncidentOnIncidentAssociationChanged(object? sender, EventArgs e)
        {
			lock(Lock)
			{
//Update the incident folder
var changedIncident = (ICadIncidentInternal)sender!;
if(_incidentAssociations.Associations.TryGetValue(changedIncident.IncidentId, out var oldFolder))
{
    _incidentAssociations.Remove(changedIncident.IncidentId);
    _formsAssociations.RemoveAndOrphanAssociations(oldFolder, _orphanFolder);
    _searchAssociations.RemoveAndOrphanAssociations(oldFolder, _orphanFolder);
    _noteAssociations.RemoveAndOrphanAssociations(oldFolder, _orphanFolder);
}

				// oldFolder is null when TryGetValue missed, which is the only case where a new
				// folder is built.
				var incidentFolder = oldFolder ?? new IncidentFolder(changedIncident);
				incidentFolder.UpdateIncidentAssociation();

				_incidentAssociations.AddOrUpdate(incidentFolder);
				_formsAssociations.AddAssociationsToFolder(incidentFolder, _orphanFolder);
				_searchAssociations.AddAssociationsToFolder(incidentFolder, _orphanFolder);
				_noteAssociations.AddAssociationsToFolder(incidentFolder, _orphanFolder);

				Folders.AddOrUpdate(incidentFolder);
            }
		}
        #endregion

		private void ConnectFormChanges()
		{
			// When forms are disabled, no form is ever filed and _formChanges stays null.
			if (!_featureService.IsFormsEnabled())
				return;

			_formChanges = _formRepository.ConnectToFormChanges()
				.OnItemAdded(OnFormAdded)
				.OnItemRemoved(OnFormRemoved)
				.Subscribe();
		}

		private void OnFormAdded(IFormInternal form)
		{
			lock (Lock)
			{
				// The handler is hooked inside the lock together with the first filing, so an
				// association change can't be handled before the form is in the set.
				form.IncidentAssociationChanged += FormOnIncidentAssociationChanged;
                AddFormAssociationUnsafe(form);
			}
		}

		private void OnFormRemoved(IFormInternal form)
		{
			lock(Lock)
			{
				form.IncidentAssociationChanged -= FormOnIncidentAssociationChanged;
				RemoveFormAssociationUnsafe(form);
			}
		}

		/// <summary>
		/// Removing and then adding rebuilds the FormAssociation from the form's current state, so
		/// it is filed under its new incident or the orphan folder.
		/// </summary>
		private void FormOnIncidentAssociationChanged(object? sender, EventArgs e)
		{
			lock(Lock)
			{
				var changedForm = (IFormInternal)sender!;
                RemoveFormAssociationUnsafe(changedForm);
                AddFormAssociationUnsafe(changedForm);
			}
		}

		/// <summary>
		/// Looks the form up by ClientId. A form that was never filed is left alone.
		/// </summary>
		private void RemoveFormAssociationUnsafe(IFormInternal form)
		{
			if(_formsAssociations.Associations.TryGetValue(form.ClientId, out var oldFormAssociation))
			{
                _formsAssociations.Remove(oldFormAssociation.Id);
                _incidentAssociations.RemoveFormFromFolders(oldFormAssociation, _orphanFolder);
            }
        }

        /// <summary>
        /// AddOrUpdate replaces any association with the same key. AddFormToFolders then places the
        /// form in the matching folders, or in the orphan folder when none matches.
        /// </summary>
        private void AddFormAssociationUnsafe(IFormInternal form)
        {
            var incidentForm = new FormAssociation(form);
            _formsAssociations.AddOrUpdate(incidentForm);
            _incidentAssociations.AddFormToFolders(incidentForm, _orphanFolder);
        }

        private void ConnectSearchChanges()
		{
			// When search is disabled, no search is ever filed and _searchChanges stays null.
			if (!_featureService.IsSearchEnabled())
				return;

			_searchChanges = _searchService.ConnectToSearchChanges()
				.OnItemAdded(OnSearchAdded)
				.OnItemRemoved(OnSearchRemoved)
				.Subscribe();
        }

        private void OnSearchAdded(ISearch search)
        {
			lock(Lock)
			{
				search.IncidentAssociationChanged += SearchOnIncidentAssociationChanged;
				AddSearchAssociationUnsafe(search);
			}
        }

        private void OnSearchRemoved(ISearch search)
        {
            lock(Lock)
            {
                search.IncidentAssociationChanged -= SearchOnIncidentAssociationChanged;
				RemoveSearchAssociationUnsafe(search);
            }
        }

        /// <summary>
        /// The search is removed and added again, so it is re-filed from its current incident link.
        /// </summary>
        private void SearchOnIncidentAssociationChanged(object? sender, EventArgs e)
        {
			lock(Lock)
			{
				var changedSearch = (ISearch)sender!;
				RemoveSearchAssociationUnsafe(changedSearch);
				AddSearchAssociationUnsafe(changedSearch);
            }
        }

        /// <summary>
        /// Looks the search up by its Id. A search that was never filed is left alone.
        /// </summary>
        private void RemoveSearchAssociationUnsafe(ISearch search)
		{
            if (_searchAssociations.Associations.TryGetValue(search.Id, out var oldSearchAssociation))
            {
				_searchAssociations.Remove(oldSearchAssociation.Id);
				_incidentAssociations.RemoveSearchFromFolders(oldSearchAssociation, _orphanFolder);
            }
        }

		private void AddSearchAssociationUnsafe(ISearch search)
		{
            var incidentSearch = new SearchAssociation(search);
            _searchAssociations.AddOrUpdate(incidentSearch);
            _incidentAssociations.AddSearchToFolders(incidentSearch, _orphanFolder);
        }

        private void ConnectNoteChanges()
		{
			// Notes are connected for every note type except Disabled.
			if (_featureService.GetEnabledNoteType() == NoteType.None)
				return;

			_noteChanges = _notesService.ConnectToNoteChanges()
				.OnItemAdded(OnNoteAdded)
				.OnItemRemoved(OnNoteRemoved)
				.Subscribe();
        }

        private void OnNoteAdded(INote note)
        {
            lock (Lock)
            {
                note.IncidentAssociationChanged += NoteOnIncidentAssociationChanged;
                AddNoteAssociationUnsafe(note);
            }
        }

        private void OnNoteRemoved(INote note)
        {
            lock (Lock)
            {
                note.IncidentAssociationChanged -= NoteOnIncidentAssociationChanged;
                RemoveNoteAssociationUnsafe(note);
            }
        }

        /// <summary>
        /// The note is removed and added again, so a new NoteAssociation is built from the note's
        /// current incident link.
        /// </summary>
        private void NoteOnIncidentAssociationChanged(object? sender, EventArgs e)
        {
            lock (Lock)
            {
                var changedNote = (INote)sender!;
                RemoveNoteAssociationUnsafe(changedNote);
                AddNoteAssociationUnsafe(changedNote);
            }
        }

		private void RemoveNoteAssociationUnsafe(INote note)
		{
            // Looks the note up by ClientId. A note that was never filed is left alone.
            if (_noteAssociations.Associations.TryGetValue(note.ClientId, out var oldNoteAssociation))
            {
                _noteAssociations.Remove(oldNoteAssociation.Id);
                _incidentAssociations.RemoveNoteFromFolders(oldNoteAssociation, _orphanFolder);
            }
        }

        private void AddNoteAssociationUnsafe(INote note)
        {
            var incidentNote = new NoteAssociation(note);
            _noteAssociations.AddOrUpdate(incidentNote);
            _incidentAssociations.AddNoteToFolders(incidentNote, _orphanFolder);
        }

        /// <summary>
        /// Disposing the subscriptions first stops further add and remove callbacks. Then the
        /// association sets and the per-incident subjects are cleared under the same lock.
        /// </summary>
        public void SessionEnded()
        {
            lock (Lock)
            {
                _incidentChanges?.Dispose();
                _formChanges?.Dispose();
                _searchChanges?.Dispose();
                _noteChanges?.Dispose();

                _incidentAssociations?.Clear();
                _formsAssociations?.Clear();
                _searchAssociations?.Clear();
                _noteAssociations?.Clear();

				_folderSubjects?.Clear();
            }
        }
    }
}
