/*
 * Round avatar that derives initials and a themed background from a person's name. Setting
 * Fullname splits it into FirstName and LastName. Each change to those picks the background
 * resource key from ColorMappings and rebuilds Text. A Size change rebuilds Text too, since size
 * decides whether the last initial is shown. The character map is built once in the static
 * constructor and shared by every instance.
 */
using System.Collections.Generic;
using System.Windows;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public sealed class Avatar : AvatarBase
{
    /// <summary>
    /// Shared, read-only view of the character-to-token map; AvatarExtensions.GetColourTokenName
    /// looks names up in it.
    /// </summary>
    public static readonly IReadOnlyDictionary<char, string> ColorMappings;

    public const string Slate = "avatar-slate";
    public const string DarkGreen = "avatar-dark-green";
    public const string Success = "avatar-success";
    public const string MedPurple = "avatar-med-purple";
    public const string DarkPurple = "avatar-dark-purple";
    public const string MedBlue = "avatar-med-blue";
    public const string MedBrown = "avatar-med-brown";

    public static readonly DependencyProperty FullnameProperty = DependencyProperty.Register(
        nameof(Fullname),
        typeof(string),
        typeof(Avatar),
        new FrameworkPropertyMetadata(default(string), OnFullnameChanged));

    public static readonly DependencyProperty FirstNameProperty = DependencyProperty.Register(
        nameof(FirstName),
        typeof(string),
        typeof(Avatar),
        new FrameworkPropertyMetadata(default(string), OnNameChanged));

    public static readonly DependencyProperty LastNameProperty = DependencyProperty.Register(
        nameof(LastName),
        typeof(string),
        typeof(Avatar),
        new FrameworkPropertyMetadata(default(string), OnNameChanged));

    public string Fullname
    {
        get => (string)GetValue(FullnameProperty);
        set => SetValue(FullnameProperty, value);
    }

    public string FirstName
    {
        get => (string)GetValue(FirstNameProperty);
        set => SetValue(FirstNameProperty, value);
    }

    public string LastName
    {
        get => (string)GetValue(LastNameProperty);
        set => SetValue(LastNameProperty, value);
    }

    public Avatar()
    {
        // Applies the default Size to Width and Height and sets the initials, which stay empty
        // until a name is given.
        OnSizeChanged();
    }

    static Avatar()
    {
        ColorMappings = GenerateColourMappings();
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Avatar), new FrameworkPropertyMetadata(typeof(Avatar)));
    }

    private static void OnFullnameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Avatar avatar)
        {
            avatar.OnFullnameChanged();
        }
    }

    private void OnFullnameChanged()
    {
        (string firstName, string lastName) = Fullname.ToFirstAndLastName();
        // Each assignment fires OnNameChanged, so a full name that changes both parts recolours
        // and rebuilds the initials twice; setting FirstName or LastName directly leaves Fullname
        // as it was.
        FirstName = firstName;
        LastName = lastName;
    }

    private static void OnNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Avatar avatar)
        {
            avatar.OnNameChanged();
        }
    }

    private void OnNameChanged()
    {
        // Colour is keyed on FirstName, or on LastName only when FirstName is null, not merely
        // empty; SetResourceReference makes the background follow the resource with that key if
        // that resource is replaced.
        string resourceKey = AvatarExtensions.GetColourTokenName(ColorMappings, FirstName ?? LastName);
        SetResourceReference(BackgroundProperty, resourceKey);

        Text = AvatarExtensions.GenerateInitials(FirstName, LastName, Size);
    }

    protected override void OnSizeChanged()
    {
        base.OnSizeChanged();
        Text = AvatarExtensions.GenerateInitials(FirstName, LastName, Size);
    }

    private static Dictionary<char, string> GenerateColourMappings()
    {
        var mappings = new Dictionary<char, string>();
        // No character appears in two of these strings, so no mapping is overwritten; DarkGreen is
        // the only token given two strings.
        AddMappings(mappings, "hpx6", Slate);
        AddMappings(mappings, "gow5", DarkGreen);
        AddMappings(mappings, "fnv4", Success);
        AddMappings(mappings, "emu3", MedPurple);
        AddMappings(mappings, "dlt20", DarkPurple);
        AddMappings(mappings, "cks19", MedBlue);
        AddMappings(mappings, "bjrz8", MedBrown);
        AddMappings(mappings, "aiqy7", DarkGreen);
        return mappings;
    }

    private static void AddMappings(Dictionary<char, string> mappings, string cobaltDef, string token)
    {
        foreach (char character in cobaltDef)
        {
            mappings[character] = token;
        }
    }
}
