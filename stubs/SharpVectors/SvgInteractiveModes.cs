/*
 * Stand-in for SharpVectors (SVG rendering for WPF): the interaction modes the project names.
 */
namespace SharpVectors.Runtime;

public enum SvgInteractiveModes
{
    None,
    Standard,
}
