using UnityEngine;

public class MusicParticles : MonoBehaviour 
{
	public MusicDataCollector referenceCollector;
	public float velocityMultiplier = 50;
	public float nullVelocity = 1.0f;

	private float avaragedDb;

	void Update () 
	{
		if(referenceCollector != null)
		{
			// AvarageMedium is summed twice and AvarageHigh not at all.
			avaragedDb = (referenceCollector.AvarageBass+referenceCollector.AvarageMedium+referenceCollector.AvarageMedium)/3*velocityMultiplier;
			

			particleSystem.startSpeed = nullVelocity + avaragedDb;
		}
	}
}
