using UnityEngine;

/// <summary>
/// The counting number of NumberUI, used for scores and coins that need the long range.
/// </summary>
public class NumberLongUI : NumberUI
{
}
