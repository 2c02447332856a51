using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.Internal;

public class Preferences : IPreferences
{
    private readonly object _lock = new();
    private bool _isLightMode = true;
    private string _printerName;
    private double _applicationScale = 1;
    private NavBarPosition _position;

    public bool IsLightMode
    {
        get
        {
            lock (_lock)
            {
                return _isLightMode;
            }
        }
        set
        {
            lock (_lock)
            {
                _isLightMode = value;
            }
        }
    }

    public NavBarPosition Position
    {
        get
        {
            lock (_lock)
            {
                return _position;
            }
        }
        set
        {
            lock (_lock)
            {
                _position = value;
            }
        }
    }

    public string PrinterName
    {
        get
        {
            lock (_lock)
            {
                return _printerName;
            }
        }
        set
        {
            lock (_lock)
            {
                _printerName = value;
            }
        }
    }

    public double ApplicationScale
    {
        get
        {
            lock (_lock)
            {
                return _applicationScale;
            }
        }
        set
        {
            lock (_lock)
            {
                _applicationScale = value;
            }
        }
    }
}
