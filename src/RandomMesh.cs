/*
 * Gives each listed MeshFilter a mesh picked at random from sharedMeshes, each pick independent,
 * on enable and on every MessageSetSeason while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMesh : MonoBehaviour
{
	public List<MeshFilter> filters;

	public List<Mesh> sharedMeshes;

	private void Reset()
	{
		filters = new List<MeshFilter>(GetComponentsInChildren<MeshFilter>(true));
	}

	private void OnEnable()
	{
		Messenger.AddListener<MessageSetSeason>(HandleSeason, 0);
		ApplyRandomMesh();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<MessageSetSeason>(HandleSeason);
	}

	private void HandleSeason(MessageSetSeason message)
	{
		ApplyRandomMesh();
	}

	private void ApplyRandomMesh()
	{
		foreach (MeshFilter filter in filters)
		{
			// Integer Random.Range leaves out its upper bound, so with three meshes the index is
			// 0, 1 or 2.
			filter.sharedMesh = sharedMeshes[Random.Range(0, sharedMeshes.Count)];
		}
	}
}
