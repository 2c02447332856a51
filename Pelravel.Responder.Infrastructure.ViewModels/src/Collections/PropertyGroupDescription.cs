/*
 * Names one property that a collection view groups its items by.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public class PropertyGroupDescription
{
    public PropertyGroupDescription(string propertyName)
    {
        PropertyName = propertyName;
    }
        
    public string PropertyName { get; }
}
