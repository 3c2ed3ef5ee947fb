using System;

/// <summary>
/// Marks a field of a descriptor that must be assigned: ValidationUtils.AreThereNullFields reports it when it is null.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class NotNullAttribute : Attribute
{
}
