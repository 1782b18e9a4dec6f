/*
 * Slides this object along z between its start position and a point deltaZ away, lerping over
 * duration seconds. toggle set to true moves the object toward the start, and false moves it
 * toward the far point. Toggle flips the direction and restarts the lerp. Refresh takes both end
 * points again from the current position.
 */
using UnityEngine;

public class TranslateItem : MonoBehaviour {

	public float deltaZ = -15f;
	public float duration = 2f;
	public bool toggle = true;

	public Vector3 startingPosition;
	public Vector3 arrivingPosition;

	private float time = 0;


	void Start () 
	{
		startingPosition = transform.position;
		arrivingPosition = new Vector3(transform.position.x,transform.position.y,transform.position.z + deltaZ);
	}
	

	void Update () 
	{
		if(toggle)
		{
			// Once time reaches 1, Lerp returns the end z exactly, so this check stops both the
			// motion and the growth of time.
			if(transform.position.z != startingPosition.z)
			{
				// Each lerp starts from the opposite end, so toggling midway makes the object jump
				// to that end first.
				transform.position = new Vector3(transform.position.x,transform.position.y, Mathf.Lerp(arrivingPosition.z , startingPosition.z , time));

				time += Time.deltaTime / duration;
			}
		}
		else if(!toggle)
		{
			if(transform.position.z != arrivingPosition.z)
			{
				transform.position = new Vector3(transform.position.x,transform.position.y, Mathf.Lerp(startingPosition.z , arrivingPosition.z , time));
				
				time += Time.deltaTime / duration;
			}
		}
	}

	public void Toggle()
	{
		time = 0;
		
		if(toggle)
			toggle = false;
		else
			toggle = true;
	}

	public void Refresh()
	{
		this.startingPosition = transform.position;
		this.arrivingPosition = new Vector3(transform.position.x,transform.position.y,transform.position.z + deltaZ);

		// Resetting time restarts the lerp between the new end points.
		time = 0;
	}
}
