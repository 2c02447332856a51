/*
 * Looks up application resources by key or type, loads SVG files from pack resources into WPF
 * drawings through SharpVectors, and lists the entries of a merged resource dictionary. Pack URIs
 * are built from the application pack prefix, the nameSpace argument, ";component/" and the
 * relative path. Failures are caught, so drawing loads return null and dictionary listing returns
 * an empty map.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Views.Helpers;

public static class ResourceHelper
{
    private const string PackApplication = "pack://application:,,,/";
    private const string Component = ";component/";

    public static bool TryFindResourceValue<T>(string key, out T resourceResult)
    {
        // Also returns false when there is no current application or the found resource is not a
        // T, so a type mismatch looks like a miss.
        if (Application.Current?.TryFindResource(key) is T result)
        {
            resourceResult = result;
            return true;
        }

        resourceResult = default;
        return false;
    }

    public static bool TryFindResourceValue<T>(Type type, out T resourceResult)
    {
        if (Application.Current?.TryFindResource(type) is T result)
        {
            resourceResult = result;
            return true;
        }

        resourceResult = default;
        return false;
    }

    public static DrawingGroup GenerateDrawingGroup(string path, string nameSpace, ILogger logger = null)
    {
        return GenerateDrawingGroup(new Uri(PackApplication + nameSpace + Component + path), logger);
    }

    public static DrawingGroup GenerateDrawingGroup(Uri source, ILogger logger = null)
    {
        DrawingGroup drawingGroup = null;

        try
        {
            // A null source returns null without logging.
            if (source != null)
            {
                // Any failure opening the resource stream or parsing the SVG lands in the catch
                // and leaves the result null.
                var settings = GenerateSettings();
                using Stream stream = Application.GetResourceStream(source)?.Stream;
                using FileSvgReader reader = new FileSvgReader(settings);
                using StreamReader streamReader = new StreamReader(stream);
                drawingGroup = reader.Read(streamReader);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            // The error goes to the console and, when a logger is given, to that logger with the
            // source URI.
            logger?.LogError(e, "Error generating drawing group for source: {source}", source);
        }
        
        return drawingGroup;
    }

    /// <summary>
    /// Puts a rectangle filled with the brush behind the drawings of the group, over its bounds.
    /// </summary>
    public static void ApplyFillToGroup(DrawingGroup drawingGroup, Brush fill)
    {
        // The bounds are read before the insert, so the rectangle matches the drawings' extent;
        // with a null group the whole call is skipped.
        drawingGroup?.Children.Insert(0, new GeometryDrawing(fill, null, new RectangleGeometry(drawingGroup.Bounds)));
    }

    public static IReadOnlyDictionary<string, string> ListResourcesInDictionary(string path, string nameSpace)
    {

#pragma warning disable WPF0020
        try
        {
            var source = PackApplication + nameSpace + Component + path;
            // Matches on the exact original string of each merged dictionary's Source, so a
            // dictionary merged with a differently written URI is not found.
            var resourceDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault(
                dictionary => dictionary.Source.OriginalString.Equals(source));
            if (resourceDictionary != null)
            {
                // Keys and values are turned into text with ToString and null values stay null;
                // keys that give the same text make ToDictionary throw, and the catch then yields
                // an empty map.
                return resourceDictionary.OfType<DictionaryEntry>()
                                         .ToDictionary(x => x.Key.ToString(), x => x.Value?.ToString());
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
#pragma warning restore WPF0020

        return new Dictionary<string, string>();
    }

    private static WpfDrawingSettings GenerateSettings()
    {
        // Text is drawn as geometry and no interactive runtime is included, giving static
        // drawings.
        return new WpfDrawingSettings
        {
            IncludeRuntime = false,
            InteractiveMode = SharpVectors.Runtime.SvgInteractiveModes.None,
            TextAsGeometry = true,
            OptimizePath = true
        };
    }
}
