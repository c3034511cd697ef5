/*
 * Holds process-wide font and language settings as static fields: tk2d font data for Japanese,
 * Cyrillic and other text, font resource paths, sizes, the current font selection, and display
 * names for the supported languages.
 */
using System;
using UnityEngine;

public class infoSingleton : MonoBehaviour
{
	void Awake ()
	{
	}

	public static tk2dFontData japaneseFontStyle;
	public static tk2dFontData normalFontStyle;
	public static tk2dFontData cyrillicFontStyle;

	public static Font currentFont;

	public static string normalFont = "fonts/Normal";
	public static string japaneseFont = "fonts/Japanese";
	public static string russianFont = "fonts/Cyrillic";

	public static int japaneseSize = 6;
	public static int normalSize = 0;
	
	public static int currentFontSize = 0;
	/// <summary>
	/// Static initializers run in declaration order, so this copies normalFontStyle while it is
	/// still null; assigning normalFontStyle later does not update it.
	/// </summary>
	public static tk2dFontData currentFontStyle = normalFontStyle;
	
	/// <summary>
	/// Starts as "fonts/Normal" because normalFont is initialized above it.
	/// </summary>
	public static string actualFont = normalFont;
	
	
	public const string LANGUAGE_DT = "Dutch";	/** Dutch **/
	public const string LANGUAGE_RS = "Russian";/** Russian **/
	public const string LANGUAGE_FH = "French"; /** French **/
	public const string LANGUAGE_GR = "German";	/** German **/
	public const string LANGUAGE_IT = "Italian";/** Italian **/
	public const string LANGUAGE_EN = "English";/** English **/
	public const string LANGUAGE_SP = "Spanish";/** Spanish **/
	public const string LANGUAGE_CH = "Chinese";/**	Chinese **/
	public const string LANGUAGE_PT = "Portuguese";/**	Portuguese **/
	public const string LANGUAGE_JP = "Japanese";/** Japanese **/
	public const string LANGUAGE_PL = "Polish";/** Polish **/

	public static string LANGUAGE = String.Empty;
	
	public static void Init(GameObject target)
	{
	}
}
