/*
 * Tints its sprite with one entry of GameController's color table and, on click, reports that
 * entry's index through onChangePaint. The tint is applied in Awake and again on each enable, and
 * falls back to white while no GameController instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaintButton : MonoBehaviour
{
	public int colorIndex;
	public Image paintSprite;

	Button button;
	public System.Action<int> onChangePaint;

	Mesh mesh;

	public Color color
	{
		get {
			if ( GameController.Instance == null )
				return Color.white;
			return GameController.Instance.colors[colorIndex];
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener( PressPaint );
		ApplyColor();
	}

	void OnEnable()
	{
		ApplyColor();
	}
	
	void OnDestroy()
	{
		button.onClick.RemoveListener( PressPaint );
	}

	void ApplyColor()
	{
		if ( paintSprite != null )
		{
			paintSprite.color = color;
		}
	}

	void PressPaint()
	{
		if ( onChangePaint != null )
		{
			onChangePaint( colorIndex );
		}
	}
}
