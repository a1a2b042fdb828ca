using UnityEngine;

/// <summary>
/// Marks a credit's int field as an index into the credit list's group names.
/// </summary>
public class CreditGroupAttribute : PropertyAttribute
{
}
