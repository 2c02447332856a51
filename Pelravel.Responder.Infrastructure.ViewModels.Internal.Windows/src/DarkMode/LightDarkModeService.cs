/*
 * Swaps the application's colour-token dictionary between its light and dark versions in
 * Application.Current.Resources. It finds the active token dictionary among the merged
 * dictionaries by its source URI, removes it and appends the other one. One field tracks the
 * current mode, and the bool result tells whether a swap happened.
 */
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.DarkMode;

public class LightDarkModeService : ILightDarkModeService
{
    private const string Light = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Styles/Colors/LightTokens.xaml";
    private const string Dark = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Styles/Colors/DarkTokens.xaml";

    /// <summary>
    /// Starts as light, so a first request for light mode returns false without looking at the
    /// resources, whatever dictionary is actually loaded.
    /// </summary>
    private bool _isLightMode = true;
    
    public bool TryUpdateApplicationResources(bool isLightMode)
    {
        // Already in requested mode.
        if (_isLightMode == isLightMode)
        {
            return false;
        }

        bool rc = false;
        try
        {
            // Determine URI to update to.
            string modeDictionary = isLightMode ? LightDarkModeService.Light : LightDarkModeService.Dark;
            
            if (Application.Current != null)
            {
                // Update main app resources.
                ResourceDictionary resources = Application.Current.Resources;

                // Find current theme based upon mode.
                ResourceDictionary? currentMode = FindCurrentTheme(resources);
                // When neither token dictionary is merged in, nothing changes, the mode flag keeps
                // its value and the method returns false.
                if (currentMode != null)
                {
                    // Remove current mode.
                    resources.MergedDictionaries.Remove(currentMode);

                    // Add new mode.
                    resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(modeDictionary) });

                    // Complete.
                    rc            = true;
                    // The new dictionary goes to the end of MergedDictionaries, where it wins over
                    // earlier merged dictionaries for shared keys; any exception before this line
                    // leaves the flag unchanged and the result false.
                    _isLightMode = isLightMode;
                }
            }
        }
        catch (Exception)
        {
        }

        return rc;
    }

    //*************************************************************************************
    // Method that searches provided dictionary for mode dictionary based upon URIs.
    //*************************************************************************************
    private static ResourceDictionary? FindCurrentTheme(ResourceDictionary source)
    {
        // Compares the URI strings exactly as written, so the same resource merged under another
        // spelling is not found; the first match wins.
        IEnumerable<ResourceDictionary> dictionaries = source.MergedDictionaries
            .Where(dictionary => dictionary.Source != null && (dictionary.Source.OriginalString.Equals(LightDarkModeService.Dark) || dictionary.Source.OriginalString.Equals(LightDarkModeService.Light)));
        return dictionaries.FirstOrDefault();
    }
}
