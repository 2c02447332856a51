namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
	/// <summary>
	/// Storage location interface used to determine where application data is stored. This was introduced to restrict/remove all/most direct file
	/// path pointers instead relying on a single injected storage location. This allows for better dependency injection setup, and avoids issues where throughout
	/// the app there are multiple places trying to create an AppDataDirectory mode=create file path. Instead this introduces a single point where this is
	/// initially setup (mode=create) and thereafter directly injected wherever used (mode=deny).
	/// </summary>
	public interface IStorageLocationManager
	{
		string AppDataDirectory { get; }
		string AppTempDataDirectory { get; }

		string CreateAppDataSubDirectory(string name);
		string CreateTempDataSubDirectory(string name);
	}
}
