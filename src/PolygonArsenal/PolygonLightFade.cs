/*
 * Fades this object's Light linearly to zero over life seconds, then destroys the object when
 * killAfterLife is set.
 */
namespace PolygonArsenal{	
	using UnityEngine;
	
	public class PolygonLightFade : MonoBehaviour 
	{
		Light li;
		float initIntensity;
		[Header ("Seconds to dim the light")]
		public float life = 0.2f;
		public bool killAfterLife=true;

		// Use this for initialization
		void Start () 
		{
			if (gameObject.GetComponent<Light>())
			{
				li = gameObject.GetComponent<Light>();				
				initIntensity = li.intensity;
			}
			else
				print("No light object found on " + gameObject.name);
		}
		
		// Update is called once per frame
		void Update () 
		{
			if (gameObject.GetComponent<Light>())
			{
				// Intensity 2 with life 0.2 loses 10 per second and reaches 0 after 0.2 seconds.
				li.intensity-=initIntensity * (Time.deltaTime / life);
				if(killAfterLife==true&&li.intensity<=0)
				Destroy(gameObject);
			}			
		}
	}
}
