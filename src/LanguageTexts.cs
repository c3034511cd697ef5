/*
 * Stores one key and text taken from the attributes of an XML "Text" element the reader is
 * positioned on; any other element leaves both fields unchanged.
 */
using System;
using System.Xml;

public class LanguageTexts
{
	private string key;
	
	private string text;

	public LanguageTexts ()
	{
	}

	public LanguageTexts( XmlTextReader aXmlString )
	{
		if( aXmlString.Name == "Text" ){
			key = aXmlString.GetAttribute("key");
			text = aXmlString.GetAttribute("text");
		}

	}

	public void addLanguageText( XmlTextReader aXmlString )
	{
		if( aXmlString.Name == "Text" ){
			key = aXmlString.GetAttribute("key");
			text = aXmlString.GetAttribute("text");
		}
	}
	
	public bool searchKey( string keySearch )
	{
		if( keySearch != null )
		{
			// Exact, case-sensitive match; if no key was stored, this returns false.
			return ( keySearch.Equals( key ) );
		}
		return false;
	}
	
	public string returnText()
	{
		return text;
	}
}
