/*
 * Sets this object's particle start speed every frame to a base speed plus the mean of the
 * collector's three band averages, times a multiplier.
 */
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
			avaragedDb = (referenceCollector.AvarageBass+referenceCollector.AvarageMedium+referenceCollector.AvarageHigh)/3*velocityMultiplier;
			

			particleSystem.startSpeed = nullVelocity + avaragedDb;
		}
	}
}
