/*
 * Loads a language's strings from XML into a Locale keyed by string id and serves them through
 * static calls on one GameLocalization asset. That asset is loaded from Resources on first use or
 * set when it is enabled. Language XML is read from Application.dataPath/languages first and from
 * Resources/languages otherwise. LoadLanguage tries a "_mob" variant on mobile, then the plain
 * code, then en-GB, and on success stores the code in PlayerPrefs and raises onLanguageChanged.
 * TextFromId swaps square brackets for angle brackets and pads German text, while
 * GetSupportedLocales reads only the header of each language file.
 */
using UnityEngine;
using System.Xml;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class GameLocalization : ScriptableObject
{
	#region Classes

	/// <summary>
	/// One entry: its text and the size attribute of its string element.
	/// </summary>
	public class LanguageString
	{
		public float fontSize;
		public string text;

		public LanguageString( string newText, float newSize ) { fontSize = newSize; text = newText; }
	}

	public class Locale
	{
		public string fullname;
		public string languageCode;
		public string fontName;
		public float fontSize;
		public Sprite flag;
		public Dictionary<string, LanguageString> languageDefinition;
		/// <summary>
		/// Codes already loaded through "extends". A code loads only when absent from this list,
		/// and Load adds it before reading, so extension chains always end.
		/// </summary>
		List<string> dependancyList;

		#region Initialize

		public Locale()
		{
			languageDefinition = new Dictionary<string, LanguageString>();
		}

		/// <summary>
		/// The list must exist before LoadXML, which may call Load for an extended language.
		/// </summary>
		public Locale( string xmlText )
		{
			dependancyList = new List<string>();
			LoadXML( xmlText );
		}

		#endregion

		#region Loading

		public void Load( string languageCode )
		{
			var xmlText = GetLanguageXML( languageCode );
			dependancyList.Add( languageCode );
			LoadXML( xmlText );
		}

		/// <summary>
		/// A language element naming another code in "extends" loads that code first. The nested
		/// LoadXML replaces languageDefinition with a dictionary of the base strings, and this
		/// document's strings are then added to it, overwriting equal ids. Header attributes are
		/// read after the extension returns, so this document's code, name and font win.
		/// </summary>
		public void LoadXML( string xmlText )
		{
			string stringNodeName = string.Empty;
			LanguageString stringNode = null;
			languageDefinition = new Dictionary<string, LanguageString>();
			using( XmlReader reader = LoadXMLFromText( xmlText ) )
			{
				while( reader.Read() )
				{
					switch( reader.NodeType )
					{
						case XmlNodeType.Element:
							if( reader.Name == "language" )
							{
								stringNodeName = reader.GetAttribute( "extends" );
								if( string.IsNullOrEmpty( stringNodeName ) == false && dependancyList.Contains( stringNodeName ) == false )
								{
									Debug.LogFormat( "Loading extension: {0}", stringNodeName  );
									Load( stringNodeName );
								}
								languageCode = reader.GetAttribute( "code" );
								fullname = reader.GetAttribute( "fullname" );
								fontName = reader.GetAttribute( "font" );
								fontSize = ToFloat( reader.GetAttribute( "fontSize" ), 1f );
								flag = Resources.Load<Sprite>( "flags/" + languageCode );
							}
							else if( reader.Name == "string" )
							{
								// Convert.ToSingle on a missing size attribute gives 0, but a
								// malformed value throws. Sizes are written with a decimal point
								// whatever the system's culture.
								stringNode = new LanguageString( string.Empty, Convert.ToSingle( reader.GetAttribute( "size" ), CultureInfo.InvariantCulture ) );
								stringNodeName = reader.GetAttribute( "id" );
							}
							break;
						// Only text that follows a string element is stored, under that element's
						// id; text before any string element is skipped.
						case XmlNodeType.Text:
							if( stringNode == null )
								continue;
							stringNode.text = reader.Value;
							if( languageDefinition.ContainsKey( stringNodeName ) == false )
								languageDefinition.Add( stringNodeName, stringNode );
							else
								languageDefinition[stringNodeName] = stringNode;
							break;
					}
				}
			}
		}

		public override bool Equals( object obj )
		{
			return ( ( Locale )obj ).languageCode == languageCode;
		}
		#endregion

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	#endregion

    public static GameLocalization Instance
    {
        get
        {
            // Falls back to loading the asset named GameLocalization from Resources when OnEnable
            // has not set the instance.
            if( instance == null )
            {
                instance = Resources.Load<GameLocalization>( "GameLocalization" );
            }
            return instance;
        }
    }

	// Locale Preferences
	public const string LanguagePrefKey = "Language";
	public const string DefaultLanguageCode = "en-GB";
	public string currentLanguage = DefaultLanguageCode;
	static GameLocalization instance;
	public static string[] requests;
	public Locale currentLocale;
	public static UnityEngine.Events.UnityAction onLanguageChanged;

	/// <summary>
	/// Reads the static field rather than Instance, so the asset must already be enabled or
	/// Instance read once. It compares against the raw stored text.
	/// </summary>
	public static bool HasValue( string textValue )
	{
		foreach( var st in instance.currentLocale.languageDefinition )
		{
			if( st.Value.text == textValue )
				return true;
		}
		return false;
	}

	public static bool LocalizationAvailable()
	{
		// Available only when the languagePicker scene can be loaded and at least one locale is
		// found; a single locale is enough.
		if( Application.CanStreamedLevelBeLoaded( "languagePicker" ) == false )
		{
			Debug.Log("i18n: No Lanuage Picker");
			return false;
		}

		List<Locale> locales = new List<Locale>();
		if( Instance.GetSupportedLocales( locales ) == true )
			return true;
		else
			Debug.LogWarning( "i18n: Not enough supported locales: " + locales.Count );

		return false;
	}

    public static string GetString( UnityEngine.UI.Text text, string stringId )
    {
        // Also writes the looked-up text into the given component.
        return text.text = GetString( stringId );
    }

    public static string GetString( TextMesh textMesh, string stringId )
    {
        return textMesh.text = GetString( stringId );
    }

    public static string GetString( string stringId )
    {
        // With no asset found, a placeholder string is returned.
        return Instance != null ? Instance.TextFromId( stringId ) : "! No localization object found !";
    }

    public static string GetStringId( string text )
    {
        return Instance.IdFromText( text );
    }

	/// <summary>
	/// Refreshes every LocalizedTextMesh found in the scene.
	/// </summary>
	public static void UpdateStrings()
	{
		LocalizedTextMesh[] localizedText = (LocalizedTextMesh[])FindObjectsOfType( typeof( LocalizedTextMesh ) );
		foreach( var text in localizedText )
		{
			text.UpdateText();
		}
    }

    /// <summary>
    /// Reverse lookup by a linear scan over the current locale, compared with the stored text
    /// before TextFromId's bracket swap or German padding. Text copied from a label in those cases
    /// finds no id and gives an empty string. When several ids share one text, the last one
    /// enumerated wins.
    /// </summary>
    public string IdFromText(string text)
    {
        // A missing dictionary loads the default language first.
        if( currentLocale.languageDefinition == null )
        {
            LoadLanguage( DefaultLanguageCode );
        }
        if( !string.IsNullOrEmpty( text ) )
        {
            string stringId = string.Empty;
            foreach( var st in currentLocale.languageDefinition )
            {
                if( st.Value.text == text )
                {
                    stringId = st.Key;
                }
            }
            // The id is returned as it is keyed; only texts are padded for German.
            return stringId;
        }
        return string.Empty;
    }

	public string TextFromId( string stringId )
	{
		if( currentLocale.languageDefinition == null )
		{
			LoadLanguage( DefaultLanguageCode );
		}
        // Example: stored "[b]Go[/b]" comes back as "<b>Go</b>", and an unknown id "FOO" comes
        // back as "~_!FOO!_~".
        if (!string.IsNullOrEmpty(stringId) && currentLocale.languageDefinition.ContainsKey(stringId))
        {
            if (currentLocale.languageCode == "de-DE")
            {
                return ThirtyPercent(currentLocale.languageDefinition[stringId].text.Replace("[", "<").Replace("]", ">"));
            }
            else
            {
                return currentLocale.languageDefinition[stringId].text.Replace("[", "<").Replace("]", ">");
            }
        }
        return string.Format("~_!{0}!_~", stringId);
	}

	/// <summary>
	/// Appends dashes numbering 30 percent of the length, rounded up, after a line break if the
	/// text already has one. "Hallo" (5) becomes "Hallo--", "a\nb" (3) becomes "a\nb\n-", and empty
	/// text stays empty.
	/// </summary>
	public string ThirtyPercent( string textString )
	{
		string s = textString;
		int neededChunks = Mathf.CeilToInt( s.Length * 0.3f );
		if( s.Contains( "\n" ) )
			s += "\n";
		for( int i = 0; i < neededChunks; i++ )
		{
			s += "-";
		}
		return s;
	}

	void OnEnable()
	{
		Initialize();
	}

	public void Initialize()
	{
		instance = this;
        // The saved language code, or en-GB when none is saved.
        LoadLanguage( PlayerPrefs.GetString( LanguagePrefKey, DefaultLanguageCode ) );
	}

    /// <summary>
    /// Fills the list and returns whether it has any entry. XML files under dataPath/languages,
    /// subfolders included, are added first without the mobile filter. Resources languages are then
    /// kept only when their names contain "_mob" on mobile, or lack it elsewhere. Each is skipped
    /// when an entry with the same code is already listed.
    /// </summary>
    public bool GetSupportedLocales( List<Locale> locales )
    {
        Locale locale = null;
        locales.Clear();

        if( Directory.Exists( Application.dataPath + "/languages/" ) )
        {
            var files = Directory.GetFiles( Application.dataPath + "/languages/", "*.xml", SearchOption.AllDirectories );
            for( int i = 0; i < files.Length; i++ )
            {
                // A file with no language element adds null, which still counts toward the result.
                locales.Add( LoadLanguageInfo( File.ReadAllText( files[i] ) ) );
            }
        }

        List<UnityEngine.Object> languages = new List<UnityEngine.Object>( Resources.LoadAll( "languages" ) );
        if( GameController.isMobile )
        {
            languages.RemoveAll( l => !l.name.Contains( "_mob" ) );
        }
        else
        {
            languages.RemoveAll( l => l.name.Contains( "_mob" ) );
        }
        for( int i = 0; i < languages.Count; i++ )
        {
            locale = LoadLanguageInfo( ( (TextAsset)languages[i] ).text );
            bool known = false;
            if( locales != null )
            {
                foreach( var existing in locales )
                {
                    if( existing != null && locale != null && ( existing == locale || existing.languageCode == locale.languageCode ) )
                    {
                        known = true;
                        break;
                    }
                }
            }
            if( known )
                continue;
            locales.Add( locale );
        }

        return locales.Count > 0;
    }

    void LanguageDump()
    {
        foreach( var l in currentLocale.languageDefinition )
        {
            Debug.Log( string.Format( "{0}, {1}\n", l.Key, l.Value.text ) );
        }
    }

	/// <summary>
	/// Returns the file's text if the file exists, else the Resources TextAsset's text, else an
	/// empty string.
	/// </summary>
	public static string GetLanguageXML( string languageCode )
	{
		string xmlDocumentText = string.Empty;
		string xmlDocumentPath = string.Format( "{0}/languages/{1}.xml", Application.dataPath, languageCode );
		if( File.Exists( xmlDocumentPath ) )
		{
			var reader = new StreamReader( xmlDocumentPath );
			xmlDocumentText = reader.ReadToEnd();
			reader.Close();
		}
		else
		{
			var languageText = ( TextAsset )Resources.Load( string.Format( "languages/{0}", languageCode ) );
			if( languageText != null )
			{
				xmlDocumentText = languageText.text;
			}
		}
        return xmlDocumentText;
    }

	/// <summary>
	/// Example on mobile with "fr-FR": tries "fr-FR_mob", then "fr-FR", and if both are empty loads
	/// en-GB. When en-GB itself is empty nothing loads and the recursion stops.
	/// </summary>
	public void LoadLanguage( string code )
	{
		string temporaryCode = code + ( GameController.isMobile ? "_mob" : string.Empty );
		string xmlDocumentText = GetLanguageXML( temporaryCode );
		if( string.IsNullOrEmpty( xmlDocumentText ) )
		{
			temporaryCode = code;
			xmlDocumentText = GetLanguageXML( temporaryCode );
		}

		Debug.LogFormat( "Loading {0}...", temporaryCode );
		if( string.IsNullOrEmpty( xmlDocumentText ) == false )
		{
			currentLocale = LoadLanguageFile( xmlDocumentText );
			// The saved code comes from the file's code attribute, not from the code requested.
			PlayerPrefs.SetString( LanguagePrefKey, currentLocale.languageCode );

			if( onLanguageChanged != null )
				onLanguageChanged();
		}
		else if( temporaryCode != DefaultLanguageCode )
		{
			LoadLanguage( DefaultLanguageCode );
		}
	}

	/// <summary>
	/// Skips characters up to the first '&lt;'. On text without one, Peek keeps returning -1 and
	/// the loop ends only when the counter runs out.
	/// </summary>
	public static XmlReader LoadXMLFromText( string xmlText )
	{
		StringReader strReader = new StringReader( xmlText );
		int tries = 10000000;

		// Read past any byte order markers
		while( strReader.Peek() != '<' && --tries > 0 )
		{
			strReader.Read();
		}

		return XmlReader.Create( strReader );
	}

    public static float ToFloat( string floatString, float fallback )
    {
        // Only a missing value falls back; bad text throws from float.Parse. The value is written
        // with a decimal point whatever the system's culture.
        return floatString == null ? fallback : float.Parse( floatString, CultureInfo.InvariantCulture );
    }

    public Locale LoadLanguageFile( string xmlText )
	{
		return new Locale( xmlText );
	}

	/// <summary>
	/// Reads only the first language element's attributes, without strings or extensions, and
	/// returns null when there is none.
	/// </summary>
	public Locale LoadLanguageInfo( string xmlText )
	{
		XmlReader reader = LoadXMLFromText( xmlText );
		Locale locale = new Locale();
		while( reader.Read() )
		{
			switch( reader.NodeType )
			{
				default:
					break;
				case XmlNodeType.Element:
					if( reader.Name == "language" )
					{
						locale.languageCode = reader.GetAttribute( "code" );
						locale.fullname = reader.GetAttribute( "fullname" );
						locale.fontName = reader.GetAttribute( "font" );
						locale.fontSize = ToFloat( reader.GetAttribute( "fontSize" ), 1f );
						locale.flag = Resources.Load<Sprite>( "flags/" + locale.languageCode );
						reader.Close();
						return locale;
					}
					break;
			}
		}
		reader.Close();
		return null;
	}

	public void ChangeLanguageCode( string code )
	{
		LoadLanguage( code );
		// Keeps the requested code even when LoadLanguage fell back to another language.
		currentLanguage = code;
		LocalizedTextMesh.UpdateTextLanugage();
	}

}
