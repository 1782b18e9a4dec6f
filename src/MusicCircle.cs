/*
 * Draws the collector's DATA as a ring in local space with a LineRenderer. Every frame, one point
 * per inner sample is placed around a circle of the given radius and lifted by that sample's
 * value.
 */
using UnityEngine;

public class MusicCircle : MonoBehaviour {
	
	public Material lineMaterial;
	public bool fillScreen;
	public MusicDataCollector referenceCollector;
	public float radius = 4f;
	public float width = 0.1f;
	
	private LineRenderer line;
	
	void Start () 
	{
		if(referenceCollector != null)
		{
			gameObject.AddComponent<LineRenderer>(); 
			line = gameObject.GetComponent<LineRenderer>();
			
			// The first and last bins are left out, giving samples - 2 vertices.
			line.SetVertexCount(referenceCollector.samples - 2);
			line.SetWidth(width,width);
			line.material = lineMaterial;
			
			line.useWorldSpace = false;

			if(fillScreen)
			{
				Vector3 zeroScreen = Camera.main.ScreenToWorldPoint(new Vector3(0,0,Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
				// With fillScreen set, the radius becomes the world x of the screen's left edge at
				// this object's depth.
				radius = zeroScreen.x;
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
		float angle = 0.0f;
		
		for(int i = 1; i < referenceCollector.samples - 1; i++)
		{
			// Points are spaced 360/(samples-3) degrees apart, so the last vertex lands at 360
			// degrees and closes the ring. With 64 samples, that is 62 points about 5.9 degrees
			// apart.
			line.SetPosition(i-1, GetCirclePosition(ref angle, referenceCollector.DATA[i], referenceCollector.samples - 3, radius));
		}
	}
	
	
	Vector3 GetCirclePosition(ref float angle, float height, float segments, float radius){
		float x = Mathf.Sin(Mathf.Deg2Rad * angle) * radius;
		float z = Mathf.Cos(Mathf.Deg2Rad * angle) * radius;
		
		angle += 360/segments;
		
		return new Vector3(x, height, z);
	}
}
