/*
 * Holds the scene's container transforms for players, NPCs, objects and temporary items.
 * ClearEnvironment empties those four containers; LoginTransform is not cleared.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Utils;

public class EnvironmentController : MonoBehaviour {
	public static EnvironmentController Instance;
	public Transform players;
	public Transform npcs;
	public Transform objects;
	public Transform temp;
	public Transform LoginTransform;

	void Start(){
		Instance = this;
	}

	public void ClearEnvironment(){
		players.DestroyAllChildren ();
		npcs.DestroyAllChildren ();
		objects.DestroyAllChildren ();
		temp.DestroyAllChildren ();
	}
}
