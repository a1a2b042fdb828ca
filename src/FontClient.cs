/*
 * Stores font and material names for the sibling TextMesh and has FontController apply the
 * matching assets whenever a name changes.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FontClient : MonoBehaviour {
	public string FontName {
		get {return font;}
		set {
			font = value;
			Validate();
		}
	}
	
	[SerializeField]
	private string font;
	
	public string MaterialName {
		get {return material;}
		set {
			material = value;
			Validate();
		}
	}
		
	[SerializeField]
	private string material;
	
	public TextMesh textMesh;
	
	/// <summary>
	/// Seeds both names from the assets the TextMesh already uses.
	/// </summary>
	private void Reset(){
		textMesh = GetComponent<TextMesh>();
		font = textMesh.font.name;
		material = textMesh.GetComponent<Renderer>().sharedMaterial.name;
	}
	
	public void Validate(){
		FontController.GetFont( font, material, textMesh );
	}
	
	void OnValidate(){
		Validate();
	}
}
