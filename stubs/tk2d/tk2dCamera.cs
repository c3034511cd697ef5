// Stand-in for 2D Toolkit's camera: it keeps the game's native resolution; nothing is drawn.
using UnityEngine;

/// <summary>
/// The camera that shows the game at its native resolution (432 x 240 px, MainGameScript2's
/// SCREEN_WIDTH x SCREEN_HEIGHT); its position is its transform's.
/// </summary>
public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 432;
    public int nativeResolutionHeight = 240;
}
