/*
 * The subjects of an alert, keyed by their id within the alert.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Bolo.Models;

public interface IBoloSubjects : ISubModelCollection<IBolo, string, IBoloSubject>;
