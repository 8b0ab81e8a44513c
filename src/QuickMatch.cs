using System;

/// <summary>
/// A quick match as the quick match page keeps it; the page holds one but reads none of its fields.
/// </summary>
[Serializable]
public class QuickMatch
{
}
