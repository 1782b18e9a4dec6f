/*
 * Draws the collector's SPECTRUM as a mirrored line in local space with a LineRenderer. The object
 * can optionally be moved to a fraction of the screen height, and the line stretched across the
 * screen width.
 */
using UnityEngine;

public class SpectrumLine : MonoBehaviour {
	
	public Material lineMaterial;
	public bool fillScreen;
	public bool useScreenY;
	public MusicDataCollector referenceCollector;
	public float length = 4f;
	public float screenY = 1;
	public float width = 0.1f;

	private float startingX = 0;
	private LineRenderer line;
	
	void Start () 
	{
		if(referenceCollector != null)
		{
			gameObject.AddComponent<LineRenderer>(); 
			line = gameObject.GetComponent<LineRenderer>();
			
			line.SetVertexCount(referenceCollector.samples - 2);
			line.SetWidth(width,width);
			line.material = lineMaterial;
			line.useWorldSpace = false;

			if(useScreenY)
			{
				// screenY is a fraction of the screen height: 0.5 puts the object's y at the
				// middle of the view at its depth.
				Vector3 lenghtScreen = Camera.main.ScreenToWorldPoint(new Vector3(0,Screen.height*screenY,Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
				
				this.transform.position = new Vector3(this.transform.position.x,
				                                      lenghtScreen.y,
				                                      this.transform.position.z);
			}


			if(fillScreen)
			{
				Vector3 lenghtScreen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
				
				// The line spans twice the right edge's world x, and its points start at that edge
				// and step left.
				length = lenghtScreen.x * 2;
				startingX = lenghtScreen.x;
			}
		}
		
		
	}
	
	void Update () 
	{
		if(referenceCollector != null)
		{
				DrawLine();
		}
	}
	
	void DrawLine()
	{
		for(int i = 1; i < referenceCollector.samples - 1; i++)
		{
			// The first half of the points reads bins upward from 1 to the middle, and the second
			// half reads them back down, so the shape is mirrored. Gain rises from 5 toward 25 at
			// the middle. With 64 samples, the half count is 31 by integer division: i=31 reads
			// bin 31 at gain 25, and i=32 reads bin 31 again at gain 5+20*31/31 = 25.
			if(i <= (referenceCollector.samples-1)/2)
			{
				float potencialization = ((float)i / ((referenceCollector.samples-1)/2));
				line.SetPosition(i-1, new Vector3(startingX - (length / (referenceCollector.samples - 2) * (i-1)), referenceCollector.SPECTRUM[i] * (5 + 20*potencialization)));
			}
			else
			{
				float potencialization = (float)(referenceCollector.samples-1 - i) / ((referenceCollector.samples-1)/2);
				line.SetPosition(i-1, new Vector3(startingX - (length / (referenceCollector.samples - 2) * (i)), referenceCollector.SPECTRUM[referenceCollector.samples-1-i] * (5 + 20*potencialization)));
			}
		}
	}
}
