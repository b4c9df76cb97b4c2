/*
 * Restarts every child particle system on enable: all are stopped and cleared at once, then played
 * again one frame later from a coroutine.
 */
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	ParticleSystem[] systems;


	void OnEnable() {
		systems = GetComponentsInChildren<ParticleSystem>();

		foreach( ParticleSystem system in systems ) {
			system.Stop(true);
			system.Clear(true);
		}

		StartCoroutine("WaitFrame");
	}


	System.Collections.IEnumerator WaitFrame() {
		yield return null;

		foreach( ParticleSystem system in systems ) {
			system.Play(true);
		}
	}
}
