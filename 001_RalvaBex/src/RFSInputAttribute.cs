using System;

/// <summary>
/// Marks string fields that hold Rewired action names.
/// </summary>
public class RFSInputAttribute : Attribute
{
}
