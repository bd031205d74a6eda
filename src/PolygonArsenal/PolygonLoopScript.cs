/*
 * Replays chosenEffect forever: the coroutine spawns it at this object's position, waits
 * loopTimeLimit seconds, destroys it and starts a fresh coroutine through PlayEffect.
 */
namespace PolygonArsenal{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	
	public class PolygonLoopScript : MonoBehaviour
	{
		public GameObject chosenEffect;	
		public float loopTimeLimit = 2.0f;	
		// Use this for initialization
		void Start () {
			PlayEffect();				
		}
		
		public void PlayEffect()
		{
			StartCoroutine("EffectLoop");		
		}
		
		IEnumerator EffectLoop()
		{
			GameObject effectPlayer = GameObject.Instantiate(chosenEffect);
			// Copied once, so the effect does not follow this object afterwards.
			effectPlayer.transform.position = transform.position;	
			yield return new WaitForSeconds(loopTimeLimit);		
			Destroy(effectPlayer);	
			PlayEffect();	
		}
}
}
