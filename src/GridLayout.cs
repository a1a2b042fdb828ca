/*
 * Places objects on a grid of local positions. Layout drops null entries and optionally sorts by
 * name. It then turns each index into a pair by dividing by the row count when columns come first,
 * or by the column count otherwise. Position is the offset plus size times that pair, plus row and
 * column offsets chosen by parity. It reruns on Start, OnValidate, setting Size and SetObjects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class GridLayout : MonoBehaviour
{
    /// <summary>
    /// FormerlySerializedAs lets data saved under the unprefixed names load into these fields.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs( "offset" )]
    Vector2 _offset = Vector2.zero;
    [SerializeField]
    [FormerlySerializedAs( "size" )]
    Vector2 _size = Vector2.zero;
    public Vector2 Size
    {
        get
        {
            return _size;
        }
        set
        {
            _size = value;
            Layout();
        }
    }
    [SerializeField]
    [FormerlySerializedAs( "oddRowOffset" )]
    Vector2 _oddRowOffset = Vector2.zero;
    [SerializeField]
    [FormerlySerializedAs( "evenRowOffset" )]
    Vector2 _evenRowOffset = Vector2.zero;
    [SerializeField]
    [FormerlySerializedAs( "oddColumnOffset" )]
    Vector2 _oddColumnOffset = Vector2.zero;
    [SerializeField]
    [FormerlySerializedAs( "evenColumnOffset" )]
    Vector2 _evenColumnOffset = Vector2.zero;
    [SerializeField]
    [FormerlySerializedAs( "object" )]
    List<GameObject> _objects;
    [SerializeField]
    [FormerlySerializedAs( "columns" )]
    int _columns;
    [SerializeField]
    [FormerlySerializedAs( "rows" )]
    int _rows;
    [SerializeField]
    [FormerlySerializedAs( "columnsFirst" )]
    bool _columnsFirst;
    [SerializeField]
    [FormerlySerializedAs( "sorted" )]
    bool _sorted;

    /// <summary>
    /// Keeps the caller's list itself, so Layout's null removal and sort also change that list.
    /// </summary>
    public void SetObjects( List<GameObject> objects )
    {
        _objects = objects;
        Layout();
    }

    void Start()
    {
        Layout();
    }

    public void Layout()
    {
        if( _objects == null )
        {
            return;
        }
        _objects.RemoveAll( o => o == null );
        if( _sorted )
            _objects.Sort( ( x, y ) => x.name.CompareTo( y.name ) );
        int x, y;

        // Example with columns 3 and columnsFirst off: i 4 gives y 1, x 1, and i 5 gives y 1, x 2.
        for( int i = 0; i < _objects.Count; i++ )
        {
            // Wrapping needs the count the order divides by: rows when columns come first, else
            // columns.
            if( _columnsFirst ? _rows > 0 : _columns > 0 )
            {
                if( _columnsFirst )
                {
                    x = i / _rows;
                    y = i % _rows;
                }
                else
                {
                    y = i / _columns;
                    x = i % _columns;
                }
            }
            else
            {
                // With no wrap count, columnsFirst lines everything up along the horizontal axis,
                // otherwise along the vertical.
                if( _columnsFirst )
                {
                    y = i;
                    x = 0;
                }
                else
                {
                    y = 0;
                    x = i;
                }
            }
            // y steps the horizontal axis by size.x and x steps the vertical by size.y, keeping
            // local z. Row offsets follow x's parity and column offsets y's. For i 5 above:
            // offset.x plus size.x, offset.y plus 2 times size.y, plus evenRowOffset and
            // oddColumnOffset.
            _objects[i].transform.localPosition =
            new Vector3( _offset.x + ( _size.x * y ), _offset.y + ( _size.y * x ), _objects[i].transform.localPosition.z ) +
            ( (Vector3)_evenRowOffset * ( 1 - ( x & 1 ) ) ) +
            ( (Vector3)_oddRowOffset * ( x & 1 ) ) +
            ( (Vector3)_evenColumnOffset * ( 1 - ( y & 1 ) ) ) +
            ( (Vector3)_oddColumnOffset * ( y & 1 ) );
        }
    }

    /// <summary>
    /// Reruns the layout in the editor when a serialized value changes.
    /// </summary>
    void OnValidate()
    {
        Layout();
    }
}
