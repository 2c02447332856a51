/*
 * Builds the per-user app-data root from three parts: the local application data folder, a folder
 * chosen by whether the process has package identity, and the host environment name.
 */
using Microsoft.Extensions.Hosting;
using Windows.ApplicationModel;
using System.IO;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Manager;

public static class AppDataDirectoryLocator
{
    private const string Responder = "CCResponder";
    private const string ResponderIde = "CCResponderIde";

    /// <summary>
    /// For example, a packaged build in the "Production" environment resolves to
    /// LocalApplicationData\CCResponder\Production, and an unpackaged run uses CCResponderIde
    /// instead.
    /// </summary>
    public static string GetAppDataDirectoryLocation(IHostEnvironment hostEnvironment)
    {
        string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string appName = HasCurrentPackage() ?
            Responder : ResponderIde;
        string env = hostEnvironment.EnvironmentName;

        return Path.Combine(localAppDataPath, appName, env);
    }


    private static bool HasCurrentPackage()
    {
        // Package.Current throws InvalidOperationException when the process has no package
        // identity, so that case returns false instead of propagating.
        try
        {
            return Package.Current != null;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }
    }
