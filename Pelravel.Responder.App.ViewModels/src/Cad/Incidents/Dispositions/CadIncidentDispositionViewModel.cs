/*
 * Wraps one incident disposition for display. The model's values are copied once in Initialize, so
 * these properties do not change unless Initialize runs again with a model. The disposition falls
 * back to the raw key, and the unit call sign becomes a formatted label or null.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;

public class CadIncidentDispositionViewModel : BaseViewModel, IParameterizedViewModel<ICadIncidentDisposition>, IModelWrapper<ICadIncidentDisposition>
{
	private string? _id;
	private string? _comment;
	private string? _disposition;
	private string? _unitCallSign;
	private ICadIncidentDisposition? _model;
	private DateTimeOffset? _whenCadDispositionEntered;

	public void Initialize(ICadIncidentDisposition model)
	{
		Model = model;

		Id = model.Id;
		// Uses the code's display string when a code is present. Otherwise the raw DispositionKey
		// is shown as it is.
		Disposition = model.DispositionCode?.DisplayString() ?? model.DispositionKey;
		Comment = model.Comment;
		WhenCadDispositionEntered = model.WhenCadDispositionEntered;
		UnitCallSign = CreateUnitCallSign(model);
	}

	public string? Id
	{
		get => _id;
		set => SetProperty(ref _id, value);
	}

	public string? Comment
	{
		get => _comment;
		private set => SetProperty(ref _comment, value);
	}

	public string? Disposition
	{
		get => _disposition;
		private set => SetProperty(ref _disposition, value);
	}

	public string? UnitCallSign
	{
		get => _unitCallSign;
		private set => SetProperty(ref _unitCallSign, value);
	}

	public DateTimeOffset? WhenCadDispositionEntered
	{
		get => _whenCadDispositionEntered;
		set => SetProperty(ref _whenCadDispositionEntered, value);
	}

	public ICadIncidentDisposition? Model
	{
		get => _model;
		private set => SetProperty(ref _model, value);
	}

	private static string? CreateUnitCallSign(ICadIncidentDisposition model)
	{
		// A null or empty call sign yields null rather than a label built around an empty value.
		return string.IsNullOrEmpty(model.UnitCallSign) ? null : string.Format(Resources.Cad_ByCallSign, model.UnitCallSign);
	}
}
