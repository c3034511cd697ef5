/*
 * Unity component with no behaviour, holding one public integer that Unity serializes and shows in
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatePalette : MonoBehaviour {
    
    //混ぜられる色の数
    public int MixedColorCount;
    
}
