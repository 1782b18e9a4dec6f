/*
 * Destroys its GameObject once the attached particle system has stopped and has no live particles,
 * or at once if there is no particle system.
 */
using UnityEngine;

public class ParticleSelfDestruct : MonoBehaviour {

	private ParticleSystem parSys;

	void Start () 
	{
		parSys = this.gameObject.GetComponent<ParticleSystem>();
	}

	void Update () 
	{
		if(parSys != null)
		{
			if(parSys.isStopped && parSys.particleCount == 0)
			{
				Destroy(this.gameObject);
			}
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
