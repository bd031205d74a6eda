/*
 * Spins this object each frame by rotateVector degrees per second, in local or world axes as
 * rotateSpace selects; e.g. (0, 90, 0) gives a quarter turn around Y every second.
 */
namespace PolygonArsenal{
	using UnityEngine;
	
	public class PolygonRotation : MonoBehaviour 
	{
		public enum spaceEnum{Local,World};
		public spaceEnum rotateSpace;
		[Header ("Rotate axises by degrees per second")]
		public Vector3 rotateVector = Vector3.zero;
		
		// Use this for initialization
		void Start () 
		{
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(rotateSpace == spaceEnum.Local)	
			transform.Rotate(rotateVector * Time.deltaTime);
			if(rotateSpace == spaceEnum.World)
			transform.Rotate(rotateVector * Time.deltaTime, Space.World);				
		}
	}
}
