/*
 * Counts a BOLO's subjects by kind (person, vehicle, general) and totals their attachments, while
 * still enumerating the subjects themselves. Every count and flag property goes through one lazy
 * pass over the subjects, which runs on the first read and is then cached for the life of the
 * instance. A fresh instance is therefore needed whenever the subjects change.
 */
using System.Collections;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Bolo.Items;

public class BoloSubjectCollection : BaseViewModel, IReadOnlyCollection<IBoloSubject>
{
    private readonly IReadOnlyCollection<IBoloSubject> _models;

    /// <summary>
    /// Set once the single counting pass has run; it is never cleared, so later changes to the
    /// subjects are not reflected.
    /// </summary>
    private bool _hasCounts;

    private int _personCount;
    private int _vehicleCount;
    private int _generalCount;

    private bool _hasPeople;
    private bool _hasVehicles;
    private bool _hasGeneralSubjects;

    private int _attachmentsCount;

    public BoloSubjectCollection(IBoloSubjects models)
    {
        _models = models.Values;
    }

    public int Count => _models.Count;

    public int PersonCount => EvaluateCountsAndGetField(ref _personCount);

    public bool HasPeople => EvaluateCountsAndGetField(ref _hasPeople);

    public int VehicleCount => EvaluateCountsAndGetField(ref _vehicleCount);

    public bool HasVehicles => EvaluateCountsAndGetField(ref _hasVehicles);

    public int GeneralCount => EvaluateCountsAndGetField(ref _generalCount);

    public bool HasGeneralSubjects => EvaluateCountsAndGetField(ref _hasGeneralSubjects);

    public int AttachmentsCount => EvaluateCountsAndGetField(ref _attachmentsCount);

    /// <summary>
    /// Runs the counting pass if it has not run yet, then returns the requested field. The field is
    /// passed by ref so it is read after the pass fills it. Example: a person with 2 attachments, a
    /// vehicle with 1 and a general subject with 0 give counts of 1, 1 and 1, and AttachmentsCount
    /// 3.
    /// </summary>
    private T EvaluateCountsAndGetField<T>(ref T countField)
    {
        if (!_hasCounts)
        {
            _personCount = 0;
            _vehicleCount = 0;
            _generalCount = 0;

            _attachmentsCount = 0;

            foreach (var subject in _models)
            {
                // Attachments are totalled for every subject, including subjects that match none
                // of the three kinds below.
                _attachmentsCount += subject.Attachments.Count;

                // The first matching case wins, so a subject implementing several kinds is counted
                // only once. A subject matching no case is not counted in any kind.
                switch (subject)
                {
                    case IBoloPersonSubject:
                        _personCount += 1;
                        break;
                    case IBoloVehicleSubject:
                        _vehicleCount += 1;
                        break;
                    case IBoloGeneralSubject:
                        _generalCount += 1;
                        break;
                }
            }

            _hasPeople = _personCount > 0;
            _hasVehicles = _vehicleCount > 0;
            _hasGeneralSubjects = _generalCount > 0;

            _hasCounts = true;
        }

        return countField;
    }

    public IEnumerator<IBoloSubject> GetEnumerator()
    {
        return _models.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
