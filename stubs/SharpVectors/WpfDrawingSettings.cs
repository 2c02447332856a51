/*
 * Stand-in for SharpVectors (SVG rendering for WPF), which no package serves here: the drawing
 * settings the project sets. The stand-in reader keeps them but draws the same way for each.
 */
using SharpVectors.Runtime;

namespace SharpVectors.Renderers.Wpf;

public sealed class WpfDrawingSettings
{
    public bool IncludeRuntime { get; set; }

    public SvgInteractiveModes InteractiveMode { get; set; }

    public bool TextAsGeometry { get; set; }

    public bool OptimizePath { get; set; }
}
