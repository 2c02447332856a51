/*
 * Holds a snapshot of one incident's summary fields for a grouped list. The snapshot is copied
 * from the wrapped incident only when RefreshDetails runs, so every property keeps its default
 * until the first call. Each setter goes through SetProperty so that bindings are told of changes.
 * IsMine and NatureAndModifyingCircumstances are derived and have no setter, so their change
 * notices are raised explicitly. Only the newest disposition gets its own view model from the UI
 * context's factory; the rest are just counted.
 */
using System;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

public class CadIncidentGroupViewModel : BaseViewModel
{
	private readonly ICadIncident _incident;
	private readonly IUiContext _uiContext;

	private CadIncidentRelationship _relationship;
	private string _nature;
	private string _modifyingCircumstances;
	private string _shortIncidentNumber;
	private string _address;
	private DateTimeOffset? _createdDateTime;
	/// <summary>
	/// The same instant as CreatedDateTime, cut to local midnight and turned back into a
	/// DateTimeOffset at the machine's local offset.
	/// </summary>
	private DateTimeOffset? _createdDate;
	private CadIncidentDispositionViewModel _latestDisposition;
	private int _otherDispositionsCount;

	public CadIncidentGroupViewModel(ICadIncident incident, IUiContext uiContext)
	{
		_incident = incident;
		_uiContext = uiContext;
	}

	public string ShortIncidentNumber
	{
		get => _shortIncidentNumber;
		private set => SetProperty(ref _shortIncidentNumber, value);
	}

	public string Nature
	{
		get => _nature;
		private set => SetProperty(ref _nature, value);
	}

	public string ModifyingCircumstances
	{
		get => _modifyingCircumstances;
		private set => SetProperty(ref _modifyingCircumstances, value);
	}

	public string NatureAndModifyingCircumstances =>
		TextUtil.ConcatenateWithSeparator(Resources.Infrastructure_VerticalSeparator, Nature, ModifyingCircumstances);

	public string Address
	{
		get => _address;
		private set => SetProperty(ref _address, value);
	}

	public DateTimeOffset? CreatedDateTime
	{
		get => _createdDateTime;
		private set => SetProperty(ref _createdDateTime, value);
	}

	public DateTimeOffset? CreatedDate
	{
		get => _createdDate;
		private set => SetProperty(ref _createdDate, value);
	}

	public CadIncidentRelationship Relationship
	{
		get => _relationship;
		private set
		{
			// SetProperty returns true only when the value actually differs, so IsMine is
			// re-announced only on a real relationship change.
			if (SetProperty(ref _relationship, value))
			{
				RaisePropertyChanged(nameof(IsMine));
			}
		}
	}

	/// <summary>
	/// Reads the backing field directly. It is true for my current or my stacked incident
	/// and false for every other relationship.
	/// </summary>
	public bool IsMine =>
		_relationship is CadIncidentRelationship.MyCurrent or CadIncidentRelationship.MyStacked;

	public CadIncidentDispositionViewModel LatestDisposition
	{
		get => _latestDisposition;
		private set => SetProperty(ref _latestDisposition, value);
	}

	public int OtherDispositionsCount
	{
		get => _otherDispositionsCount;
		private set => SetProperty(ref _otherDispositionsCount, value);
	}

	public void RefreshDetails()
	{
		// Keeps only the tail of the number behind a hash, e.g. "INC000123" becomes "#0123".
		ShortIncidentNumber = "#" + TextUtil.GetLastCharacters(_incident.IncidentNumber, 4);
		Address = _incident.Location?.DisplayText;
		Nature = _incident.Nature?.Nature?.DisplayStringPreferDisplayValue();
		ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
		Relationship = _incident.Relationship;
		CreatedDateTime = _incident.Created?.ToLocalTime();
		CreatedDate = _incident.Created?.ToLocalTime().Date;

		// Takes the disposition with the latest WhenCadDispositionEntered. OrderByDescending is
		// stable, so among equal times the first in enumeration order wins. An empty collection
		// gives null.
		var latestDisposition = _incident.Dispositions.Values.OrderByDescending(x => x.WhenCadDispositionEntered)
		                                 .FirstOrDefault();

		LatestDisposition = CreateDispositionViewModel(latestDisposition);
		// Max stops an empty collection from giving -1. For example, 0 dispositions gives 0 and 3
		// dispositions gives 2 (all but the one shown).
		OtherDispositionsCount = System.Math.Max(0, (_incident.Dispositions.Values.Count) - 1);
		// Raised last, after both Nature and ModifyingCircumstances are set, so the concatenated
		// string is read with the new values.
		RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
	}

	/// <summary>
	/// Returns null for a missing disposition, so LatestDisposition is null when the incident has
	/// none. Otherwise the factory builds a view model parameterized with that disposition.
	/// </summary>
	private CadIncidentDispositionViewModel CreateDispositionViewModel(ICadIncidentDisposition? disposition)
	{
		if (disposition is null)
		{
			return null;
		}

		return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionViewModel,
			ICadIncidentDisposition>(disposition);
	}
}
