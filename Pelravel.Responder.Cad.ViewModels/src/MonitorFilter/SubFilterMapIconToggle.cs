/*
 * Selection toggle whose carried value is a map icon definition, selected unless told otherwise.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Core.Mapping.ViewModels.Icons;

public class SubFilterMapIconToggle : SubFilterToggle<IMapIconDefinition>
{
    public SubFilterMapIconToggle(string label, IMapIconDefinition value, bool isSelected = true) :
        base(label, value, isSelected)
    {
    }
}
