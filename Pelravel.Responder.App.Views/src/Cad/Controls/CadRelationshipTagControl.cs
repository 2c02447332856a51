/*
 * Carries a relationship kind and a short-mode flag as bindable properties for a template to show.
 * The class has no layout or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadRelationshipTagControl : Control
{
    public bool IsShortMode
    {
        get => (bool)GetValue(IsShortModeProperty);
        set => SetValue(IsShortModeProperty, value);
    }

    public static readonly DependencyProperty IsShortModeProperty =
        DependencyProperty.Register(
            nameof(IsShortMode),
            typeof(bool),
            typeof(CadRelationshipTagControl), new PropertyMetadata(false));

    public CadIncidentRelationship IncidentRelationship
    {
        get => (CadIncidentRelationship)GetValue(IncidentRelationshipProperty);
        set => SetValue(IncidentRelationshipProperty, value);
    }

    /// <summary>
    /// Defaults to CadIncidentRelationship.Other, so an unbound tag still reports that kind.
    /// IsShortMode defaults to false.
    /// </summary>
    public static readonly DependencyProperty IncidentRelationshipProperty =
        DependencyProperty.Register(
            name: nameof(IncidentRelationship),
            propertyType: typeof(CadIncidentRelationship),
            ownerType: typeof(CadRelationshipTagControl),
            typeMetadata: new PropertyMetadata(CadIncidentRelationship.Other));
}
