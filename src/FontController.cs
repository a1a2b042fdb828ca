/*
 * Holds a shared registry of fonts and their allowed materials and applies them to TextMeshes by
 * name. Instance is set by the first controller that is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FontController : MonoBehaviour {
	private static FontController instance;
	public static FontController Instance {
		get {
			// Scene search and Resources loading run only in play mode; in the editor Instance
			// keeps whatever OnEnable assigned.
			if( instance == null && Application.isPlaying ){
				instance = (FontController) FindObjectOfType( typeof( FontController ) );
				if( instance == null ) instance = Resources.Load<FontController>( "FontController" );
			}
			return instance;
		}
	}
	
    [System.Serializable]
    public class FontCollection {
        public Font font;
        public List<Material> materials;
    }
	
	public List<FontCollection> fonts;
	
	public static void GetFont( string fontName, string materialName, TextMesh textMesh ){
		if( Instance == null ) return;
		FontCollection collection = Instance.fonts.Find( f => f.font != null && f.font.name == fontName );
		// An unknown font name leaves the TextMesh untouched.
		if( collection == null || collection.font == null ) return;
		
		textMesh.font = collection.font;
		Material material = collection.materials.Find( m => m.name == materialName );
		// A material name that isn't listed still switches the font but keeps the current
		// material.
		if( material != null ){
			textMesh.GetComponent<Renderer>().sharedMaterial = material;
		}
	}
	
	void OnEnable(){
		if( instance == null ){
			instance = this;
		}
	}
	
	void OnLevelWasLoaded( int level ){
		if( instance == null ){
			instance = this;
		}
	}
}
