using System;

/// <summary>
/// Marks a field the code generator's tests check.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false)]
public class EZTestAttribute : Attribute
{
}
