/*
 * Resolves the game's display language, loads that language's UI strings and looks them up by key,
 * and also provides a rectangle overlap test. selectLanguage fills infoSingleton.LANGUAGE and the
 * font settings from the saved preference or the device language. loadTexts then reads the XML
 * resource named by that language into the static TEXTS array, which searchKey scans. So
 * selectLanguage should run before loadTexts, and searchKey needs loadTexts to have run first,
 * because TEXTS stays null until then.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class GameStaticScenes
{
	/// <summary>
	/// Static, so every instance shares the same loaded strings; it is null until loadTexts runs.
	/// </summary>
	public static LanguageTexts[] TEXTS;
	
	/// <summary>
	/// Set by loadTexts even when the language resource was not found.
	/// </summary>
	public bool textsLoaded;

	static GameStaticScenes _instance;
	
	/// <summary>
	/// Creates the single shared object on first access and returns that same object afterwards,
	/// with no locking.
	/// </summary>
	public static GameStaticScenes Instance
	{
		get {
			
			if (_instance == null)
			{
				_instance = new GameStaticScenes();
			}	
			
			return _instance;
		}
	}

	public void loadTexts(){
		// Fixed capacity: a resource with more than 500 Text nodes would throw
		// IndexOutOfRangeException at the store below.
		LanguageTexts[] shortTexts = new LanguageTexts[500];
		
		// Path is "Languages/" plus the language name, e.g. "Languages/French"; if no such
		// TextAsset exists, xmlDoc is null and TEXTS becomes an array of 500 nulls.
		var xmlDoc =  Resources.Load("Languages/"+infoSingleton.LANGUAGE) as TextAsset;
		int indexCount = 0;
		if (xmlDoc != null){

			
			XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(xmlDoc.text));
			while (reader.Read())
			{
				// Matches on the node name alone; the node type is not checked here.
				if (reader.Name == "Text")
				{
					LanguageTexts languageText = new LanguageTexts();
					
					// Reading the entry's key and text is left to LanguageTexts, given the reader
					// at its current position.
					languageText.addLanguageText(reader);
					
					shortTexts[indexCount] = languageText;
					
					indexCount++;
				}
			}
		}
		
		
		// Replaces the whole array, so entries from a previously loaded language are dropped.
		TEXTS = shortTexts;
		textsLoaded = true;
	}
	
	/// <summary>
	/// Linear scan where the first matching entry wins, so a duplicated key resolves to its
	/// earliest entry. Null slots are skipped. Because the bound is Length-1, slot 499 is never
	/// examined. An empty key, or no match, returns string.Empty.
	/// </summary>
	public string searchKey(string key){
		if (key != string.Empty){
			for (int i = 0; i < TEXTS.Length-1; i++) { 
				if (TEXTS[i] != null){
					if (TEXTS[i].searchKey(key)){
						return (TEXTS[i].returnText());
					}
				}
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Does not write the chosen language back to PlayerPrefs; it only updates infoSingleton.
	/// </summary>
	public void selectLanguage(){
		string languageDevice = Application.systemLanguage.ToString();

		infoSingleton.LANGUAGE = PlayerPrefs.GetString("LANGUAGE", string.Empty);
		// Normal size and style are set as defaults first, so each branch below only overrides
		// what differs for its language.
		infoSingleton.currentFontSize = infoSingleton.normalSize;
		infoSingleton.currentFontStyle = infoSingleton.normalFontStyle;    

		// An empty saved preference means nothing has been chosen yet, so the device language
		// decides.
		if (infoSingleton.LANGUAGE == string.Empty){
			if (languageDevice == "French"){
				Debug.Log("French");
				infoSingleton.LANGUAGE = "French";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.normalSize;
			}
			else if (languageDevice == "Russian"){
				Debug.Log("Russian");
				infoSingleton.LANGUAGE = "Russian";
				infoSingleton.currentFont = Resources.Load(infoSingleton.russianFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.normalSize;
				infoSingleton.currentFontStyle = infoSingleton.cyrillicFontStyle;
			}
			else if (languageDevice == "German"){
				Debug.Log("German");
				infoSingleton.LANGUAGE = "German";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.normalSize;
			}
			else if (languageDevice == "Italian"){
				Debug.Log("Italian");
				infoSingleton.LANGUAGE = "Italian";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			}
			else if (languageDevice == "English"){
				Debug.Log("English");
				infoSingleton.LANGUAGE = "English";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			}
			else if (languageDevice == "Polish"){
				Debug.Log("Polish");
				infoSingleton.LANGUAGE = "Polish";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			}
			else if (languageDevice == "Spanish" || languageDevice == "Catalan" || languageDevice == "Basque"){
				Debug.Log("Spanish");
				infoSingleton.LANGUAGE = "Spanish";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.normalSize;
			}
			else if (languageDevice == "Portuguese"){
				Debug.Log("Portuguese");
				infoSingleton.LANGUAGE = "Portuguese";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.normalSize;
			}
			else if (languageDevice == "Japanese"){
				Debug.Log("Japanese");
				infoSingleton.LANGUAGE = "Japanese";
				// Japanese is the only language here that gets its own font, size and style.
				infoSingleton.currentFont = Resources.Load(infoSingleton.japaneseFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.japaneseSize;
				infoSingleton.currentFontStyle = infoSingleton.japaneseFontStyle;
			}
			else {
				Debug.Log("ninguno");
				infoSingleton.LANGUAGE = "English";
				infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
				infoSingleton.currentFontSize = infoSingleton.normalSize;
			}
		}
		else if (infoSingleton.LANGUAGE == "French"){
			Debug.Log("French");
			infoSingleton.LANGUAGE = "French";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "German"){
			Debug.Log("German");
			infoSingleton.LANGUAGE = "German";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "Italian"){
			Debug.Log("Italian");
			infoSingleton.LANGUAGE = "Italian";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "English"){
			Debug.Log("English");
			infoSingleton.LANGUAGE = "English";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "Polish"){
			Debug.Log("Polish");
			infoSingleton.LANGUAGE = "Polish";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "Spanish"){
			Debug.Log("Spanish");
			infoSingleton.LANGUAGE = "Spanish";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "Portuguese"){
			Debug.Log("Portuguese");
			infoSingleton.LANGUAGE = "Portuguese";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
		else if (infoSingleton.LANGUAGE == "Japanese"){
			Debug.Log("Japanese");
			infoSingleton.LANGUAGE = "Japanese";
			infoSingleton.currentFont = Resources.Load(infoSingleton.japaneseFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.japaneseSize;
			infoSingleton.currentFontStyle = infoSingleton.japaneseFontStyle;
		}
		else if (infoSingleton.LANGUAGE == "Russian"){
			Debug.Log("Russian");
			infoSingleton.LANGUAGE = "Russian";
			infoSingleton.currentFont = Resources.Load(infoSingleton.russianFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
			infoSingleton.currentFontStyle = infoSingleton.cyrillicFontStyle;
		}
		else {
			Debug.Log("ninguno");
			infoSingleton.LANGUAGE = "English";
			infoSingleton.currentFont = Resources.Load(infoSingleton.normalFont) as Font;
			infoSingleton.currentFontSize = infoSingleton.normalSize;
		}
    }
	/// <summary>
	/// Returns a number only from the device language, and only while no language is set. For
	/// example, a French device with an empty LANGUAGE gives 3. Once LANGUAGE holds any value the
	/// result is 0, and unlisted device languages also give 0.
	/// </summary>
	public int valueLanguage(){
		string languageDevice = Application.systemLanguage.ToString();
		
		if (infoSingleton.LANGUAGE == string.Empty){
			
			if (languageDevice == "Dutch")
			{
				return 2;
			}
			else if (languageDevice == "Russian")
			{
				return 6;
			}
			else if (languageDevice == "French")
			{
				return 3;
			}
			else if (languageDevice == "Italian"){
				return 4;
			}
			else if (languageDevice == "English"){
				return 0;
			}
			else if (languageDevice == "Spanish"){
				return 1;
			}
			else if (languageDevice == "Chinese" || languageDevice == "Czech"){
				return 7;
			}
			else if (languageDevice == "Portuguese"){
				return 5;
			}
			else {
				return 0;
			}
		}
		else {
			
			return 0;
		}
	}
	
	/// <summary>
	/// The comparisons are strict, so rectangles that only touch do not count. For example, (x 0,
	/// width 10) and (x 10, width 5) give objA.xMax 10 &gt; objB.xMin 10, which is false. Rect is a
	/// struct, so normalizing these copies leaves the caller's rectangles unchanged.
	/// </summary>
	public  bool CGRectIntersectsRect(Rect objA,Rect objB){
		FlipNegative(ref objA);
		FlipNegative(ref objB);
		
		bool A = objA.xMin < objB.xMax;
		bool B = objA.xMax > objB.xMin;
		bool C = objA.yMin < objB.yMax;
		bool D = objA.yMax > objB.yMin;
		return A && B && C && D;
	}
	
	/// <summary>
	/// Converts a negative size into the same span with a positive size. For example, x 10 with
	/// width -4 becomes width 4 and x 6, which still covers 6 to 10.
	/// </summary>
	public void FlipNegative(ref Rect r) {
		if (r.width < 0) {
			r.width *= -1;
			r.x -= r.width;
		}
		if (r.height < 0) {
			r.height *= -1;
			r.y -= r.height;
		}
	}


}
