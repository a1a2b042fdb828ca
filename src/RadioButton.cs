/*
 * Drives a group of CheckButtons as a single choice. optionCount builds or trims entries copied
 * from a prototype and placed under the prototype's parent. The selection setter checks the chosen
 * entry (in strip mode, also the ones before it) and reports it through onSelectionChanged. Clicks
 * reach selection through listeners added once per Button, or through a PagePip's onPress.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadioButton : MonoBehaviour {

	public List<CheckButton> checkButtons;

	public CheckButton checkButtonPrototype;
	public GridLayout grid;

	public bool strip;

	[SerializeField]
	int _optionCount;
	public int optionCount
	{
		get
		{
			return _optionCount;
		}
		set
		{
			_optionCount = value;

			if ( checkButtonPrototype == null )
				return;

			// Entries destroyed elsewhere compare equal to null and are dropped before counting.
			checkButtons.RemoveAll( delegate(CheckButton c) {
				return c == null;
			});

			if ( checkButtons.Count != _optionCount )
			{
				while( checkButtons.Count < _optionCount )
				{					
					checkButtons.Add( CheckButton.Instantiate( checkButtonPrototype ) );
				}
				while( checkButtons.Count > _optionCount )
				{
					if ( Application.isPlaying )
						Destroy( checkButtons[checkButtons.Count-1].gameObject );
					else
						DestroyImmediate( checkButtons[checkButtons.Count-1].gameObject );
					checkButtons.RemoveAt( checkButtons.Count - 1 );
				}

				var index = 0;
				checkButtons.ForEach( delegate(CheckButton c) {
					// Cleared so entries report nothing on their own; selection changes come only
					// through the group's listeners.
					c.onChecked = null;
					c.transform.SetParent( checkButtonPrototype.transform.parent );
					c.transform.localScale = checkButtonPrototype.transform.localScale;
					PagePip pip;
					if ( PagePip.Get( c, out pip ) )
					{
						pip.page = index;
						pip.onPress = delegate (int p) {
							selection = p;
						};
					}
					c.gameObject.SetActive( true );
					c.name = string.Format("check{0:00}", index);
					index++;
				});

				checkButtonPrototype.gameObject.SetActive( false );

				// AssignButtons adds a click listener only to entries that have none yet.
				AssignButtons();
			}

			if ( grid != null )
			{
				grid.SetObjects( checkButtons.ConvertAll( delegate(CheckButton c) {
					return c.gameObject;
				} ) );

				grid.Layout();
			}
		}
	}

	public int initialSelection;

	public System.Action<int> onSelectionChanged;

	int _selection;

	public int MaximumOption
	{
		set
		{
			for( int index = 0; index < checkButtons.Count; index++ )
			{
				checkButtons[ index ].gameObject.SetActive( index < value );
			}
		}
	}

	public int selection
	{
		set
		{
			// Clamped to the entry range, so 7 with five entries becomes 4, and copied into
			// initialSelection.
			_selection = Mathf.Clamp( value, 0, checkButtons.Count - 1 );
			initialSelection = _selection;
			for( int index = 0; index < checkButtons.Count; index++ )
			{
				// In strip mode the entries before the selection are checked too: selection 2
				// checks entries 0, 1 and 2.
				checkButtons[ index ].isChecked = ( index == _selection || strip && index < selection );
			}
			if( onSelectionChanged != null )
			{
				onSelectionChanged( _selection );
			}
		}
		get 
		{ 
			return _selection;
		}
	}
	
	// Use this for initialization
	void OnEnable()
	{
		// Running the setter with its own value reconciles the list with the stored count each
		// time the object is enabled.
		optionCount = optionCount;
	}

	void Start()
	{
		selection = initialSelection;
		// Adds a click listener to each entry OnEnable has not wired.
		AssignButtons();
	}

	void AssignButtons()
	{
		for( int index = 0; index < checkButtons.Count; index++ )
		{
			AssignButton( index );
		}
	}

	// The buttons that already have their click listener.
	List<UnityEngine.UI.Button> _wired = new List<UnityEngine.UI.Button>();

	void AssignButton( int index )
	{
		// The index is a parameter, so each listener keeps its own value. _wired stops a Button
		// from getting a second listener when this is called again.
		if ( checkButtons[ index ].button != null && !_wired.Contains( checkButtons[ index ].button ) )
		{
			_wired.Add( checkButtons[ index ].button );
			checkButtons[ index ].button.onClick.AddListener( delegate() {
				CheckedButton( index );
			});
		}
	}

	void CheckedButton( int index )
	{
		selection = index;
	}
}
