/*
 * Stages updated preference values, requests a save and performs it through SaveAsync.
 */
using System;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace Pelravel.Responder.Core.Preferences.PendingTasks;

public interface ISavePreferenceWrapper
{
    event EventHandler SaveRequested;

    Task SaveAsync();
}

/// <summary>
/// Contravariant T lets a wrapper for a base type accept derived-type preferences.
/// </summary>
public interface ISavePreferenceWrapper<in T> : ISavePreferenceWrapper where T : class
{
    void UpdatePreference(T newPreferences);

    void RequestSave();
}
