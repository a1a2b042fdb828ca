using System;
using UnityEngine;

/// <summary>
/// One level: its tiles by grid index on the 8x8 hex grid, and what the game shows of it.
/// </summary>
public class LevelData : ScriptableObject
{
	[Serializable]
	public class TileData
	{
		/// <summary>
		/// A tile type of HexTile.tileTypes; "Null" is a cell that is not on the board.
		/// </summary>
		public string tileType = "Null";
		public int variant;
		/// <summary>
		/// In steps of 60 degrees.
		/// </summary>
		public int rotation;
	}

	public const int GridSize = 8;

	public string levelName = string.Empty;
	/// <summary>
	/// The level's number in the set, from 1 (world * 15 + its number in the world).
	/// </summary>
	public int index;
	/// <summary>
	/// From 0.
	/// </summary>
	public int world;
	/// <summary>
	/// The board's extent in cells.
	/// </summary>
	public int columns;
	public int rows;
	/// <summary>
	/// Moves for the third star, and the best possible (for the crown).
	/// </summary>
	public int par;
	public int ocdPar;
	/// <summary>
	/// How many berry bushes the board has.
	/// </summary>
	public int berries;
	public float cameraDistance;
	public Vector3 cameraFocus;
	public string completeSound = string.Empty;
	public string completeString = string.Empty;
	public HelpManager helpManager;
	/// <summary>
	/// By grid index (row * GridSize + column); cells past the end are not on the board.
	/// </summary>
	public TileData[] tiles = new TileData[0];

	/// <summary>
	/// The centre of a grid cell. Rows are offset by half a cell every other row, so the six
	/// neighbours of a cell are all √3 from its centre.
	/// </summary>
	public static Vector3 GetTilePosition(int index)
	{
		int column = index % GridSize;
		int row = index / GridSize;
		float sqrt3 = Mathf.Sqrt(3f);
		return new Vector3((column + (row % 2) * 0.5f) * sqrt3, 0f, row * 1.5f);
	}
}
