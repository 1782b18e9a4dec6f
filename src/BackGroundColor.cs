/*
 * Tints this object's material from the music collector's readings about every 0.05 seconds of
 * fixed time. With fillScreen set, it first scales the object to cover the camera's view at the
 * object's depth.
 */
using UnityEngine;

public class BackGroundColor : MonoBehaviour {

	public bool fillScreen;
	public MusicDataCollector referenceCollector;
	public bool useAvarages = true;
	public string ColorToModify = "_Color";

	private float timer = 0.0f;
	private Color newColor;

	// Use this for initialization
	void Start () 
	{
		if(fillScreen)
		{
			Vector3 zeroScreen = Camera.main.ScreenToWorldPoint(new Vector3(0,0,Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
			Vector3 sizeScreen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
			// Width and height are the world distances between the screen's bottom-left and
			// top-right corners at this depth, so a unit-sized quad fills the view.
			this.transform.localScale = new Vector3(Mathf.Abs(sizeScreen.x - zeroScreen.x), Mathf.Abs(zeroScreen.y - sizeScreen.y), 1);
		}
	}
	
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(timer >= 0.05f)
		{

			newColor = this.gameObject.renderer.material.GetColor(ColorToModify);

			if(!useAvarages)
			{
				newColor.r = referenceCollector.SPECTRUM[1];
				// Raw mode reads three fixed bins, each with its own gain: with 64 samples, red
				// reads bin 1, blue reads bin 7 and green reads bin 16.
				newColor.b = referenceCollector.SPECTRUM[referenceCollector.samples/8 - 1]*5;
				newColor.g = referenceCollector.SPECTRUM[referenceCollector.samples/4]*10;
			}
			else
			{
				newColor.r = referenceCollector.AvarageBass * 3;
				newColor.b = referenceCollector.AvarageMedium * 6;
				newColor.g = referenceCollector.AvarageHigh * 12;
			}


			this.gameObject.renderer.material.SetColor(ColorToModify, newColor);


			timer = 0;
		}
		else
		{
			timer += Time.fixedDeltaTime;
		}
	}
}
