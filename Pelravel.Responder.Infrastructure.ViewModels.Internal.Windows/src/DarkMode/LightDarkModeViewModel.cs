/*
 * Switches the application between light and dark colour token dictionaries and tracks which one
 * is selected. Set swaps the merged theme dictionary in the application resources. Only if that
 * swap succeeds does it update IsLightModeSelected, which raises ModeChanged when the value
 * actually changes.
 */
using System;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Windows;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.DarkMode;


public class LightDarkModeViewModel : ViewModelBase, ILightDarkModeViewModel
{
    /// <summary>
    /// Starts as light without checking which theme dictionary is loaded.
    /// </summary>
    private bool _isLightMode = true;

    private const string Light = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Styles/Colors/LightTokens.xaml";
    private const string Dark = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Styles/Colors/DarkTokens.xaml";


    public LightDarkModeViewModel()
    {
    }


    public event EventHandler ModeChanged;

    public bool IsLightModeSelected
    {
        get => _isLightMode;
        private set
        {
            // SetProperty returns false for an unchanged value, so ModeChanged fires only on a
            // real change.
            if (SetProperty(ref _isLightMode, value))
            {
                ModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }


    public void Toggle()
    {
        Set(!IsLightModeSelected);
    }


    public void Set(bool isLightMode)
    {
        // When the swap fails, for example because no theme dictionary is merged yet, the selected
        // mode stays as it was.
        if (TryUpdateApplicationResources(isLightMode))
        {
            IsLightModeSelected = isLightMode;
        }
    }


    private static bool TryUpdateApplicationResources(bool isLightMode)
    {
        var result = false;
        try
        {
            var themeFile = isLightMode ? Light : Dark;

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null)
            {
                // A theme is only ever replaced, never added from scratch: with no light or dark
                // dictionary already merged, the method returns false.
                var currentMergedTheme = FindCurrentTheme(applicationResources);
                if (currentMergedTheme != null)
                {
                    // Removing before adding keeps a single theme dictionary merged, so
                    // FindCurrentTheme later finds the one now in use.
                    applicationResources.MergedDictionaries.Remove(currentMergedTheme);
                    applicationResources.MergedDictionaries.Add(new ResourceDictionary{Source = new Uri(themeFile)});
                    result = true;
                }
            } 
        }
        catch (Exception)
        {
        }

        return result;
    }


    private static ResourceDictionary? FindCurrentTheme(ResourceDictionary source) =>
        source.MergedDictionaries.FirstOrDefault(dictionary => dictionary.Source != null && (dictionary.Source.OriginalString.Equals(Dark) || dictionary.Source.OriginalString.Equals(Light)));
}
