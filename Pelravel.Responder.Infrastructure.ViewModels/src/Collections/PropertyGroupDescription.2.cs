namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public class PropertyGroupDescription
{
    public PropertyGroupDescription(string propertyName)
    {
        PropertyName = propertyName;
    }

    public string PropertyName { get; }

}
