// Stand-in for the postVHSPro camera effect (a VHS/CRT look): it keeps its switches; nothing is drawn.
using UnityEngine;

/// <summary>
/// The CRT filter on the game camera: enabled turns it on, bleedOn its colour bleeding.
/// </summary>
public class postVHSPro : MonoBehaviour
{
    public bool bleedOn;
}
