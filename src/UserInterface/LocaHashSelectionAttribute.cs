using System;

/// <summary>
/// Marks an int field that holds a localization hash, so the field is edited by picking a
/// localization key rather than by typing the number. It changes nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class LocaHashSelectionAttribute : Attribute
{
}
