using UnityEngine;

/// <summary>
/// Animation type.
/// </summary>
public enum AnimationType { color = 0, shake = 1, darkbuttonhit = 2, lightbuttonhit = 3 };

/// <summary>
/// Numeric values are explicit; keep them fixed if stored or compared as integers.
/// </summary>
public enum GameColor {dark = 0, light = 1} ;
