/*
 * Applies a DamageInfo to each named recipient. It looks up the recipient's organic adapter by
 * name, spawns a damage message at that adapter's transform, then applies the damage. Instance is
 * assigned in Start, but UseDamage is static and does not use it.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Utils;

public class DamageController : MonoBehaviour {
	public static DamageController Instance;
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	public static void UseDamage(DamageInfo dmg){
		if (dmg.Recipients.Length > 0) {
			foreach (string recipient in dmg.Recipients) {
				// Empty names in Recipients are skipped.
				if (recipient != string.Empty) {
					var organicAdapter = OrganicController.RetrieveOrganic (recipient);
					MessageFactory.CreateDamageMessage (organicAdapter.transform, dmg);
					organicAdapter.ApplyDamage (dmg);
				}
			}
		}
	}
}
