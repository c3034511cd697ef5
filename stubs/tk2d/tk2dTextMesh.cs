// Stand-in for 2D Toolkit's text mesh and font data. The text is kept for the game (and the start's
// printout) to read back; nothing is drawn.
using UnityEngine;

/// <summary>
/// A line of text on screen.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = string.Empty;

    public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// The most characters the mesh has room for; the whole text is kept all the same.
    /// </summary>
    public int maxChars { get; set; }

    public TextAnchor anchor { get; set; }
}

/// <summary>
/// A font's glyph data, kept on a prefab.
/// </summary>
public class tk2dFontData : MonoBehaviour
{
}
