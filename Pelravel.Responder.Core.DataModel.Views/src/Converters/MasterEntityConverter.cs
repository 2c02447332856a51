/*
 * Maps a MasterEntity value to one of six objects assigned in XAML, one for each entity kind, with
 * Default as the fallback. The binding entry point returns Default for non-MasterEntity input and
 * otherwise delegates to the public single-argument Convert, which subclasses reuse after
 * extracting the entity themselves.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

public class MasterEntityConverter : IValueConverter
{
    public object? Default { get; set; }

    public object? Person { get; set; }

    public object? Vehicle { get; set; }

    public object? Organization { get; set; }

    public object? Incident { get; set; }

    public object? Property { get; set; }

    public object? Location { get; set; }

    public virtual object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is MasterEntity masterEntity ? Convert(masterEntity) : Default;
    }

    public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A null entity gives Default, but an undefined enum value throws ArgumentOutOfRangeException
    /// instead of falling back, so a new MasterEntity member needs its own property and case here.
    /// </summary>
    public object? Convert(MasterEntity? masterEntity)
    {
        return masterEntity switch
        {
            MasterEntity.Person => Person,
            MasterEntity.Vehicle => Vehicle,
            MasterEntity.Organization => Organization,
            MasterEntity.Incident => Incident,
            MasterEntity.Property => Property,
            MasterEntity.Location => Location,
            null => Default,
            _ => throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null)
        };
    }

}
