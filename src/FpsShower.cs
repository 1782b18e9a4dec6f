/*
 * Shows frames per second in a GUIText in the top-right corner by counting frames over windows of
 * about one second.
 */
using UnityEngine;

[RequireComponent (typeof (GUIText))]
public class FpsShower : MonoBehaviour {
	GUIText textLayer;
	float currentCounter;
	int frames;

	void Start ()
	{
		textLayer = GetComponent<GUIText> ();
		currentCounter = 0;
		frames = 0;
		textLayer.text = "0fps";
		textLayer.anchor = TextAnchor.UpperRight;
		textLayer.font.name = "Arial";
		textLayer.fontStyle = FontStyle.Normal;
		textLayer.fontSize = 20;
		textLayer.transform.position = new Vector3(1,1,0);
	}
	
	void Update ()
	{
		if (currentCounter < 1)
		{
			frames++;
		}
		else
		{
			// A window closes on the first frame after one second has passed, so the shown count
			// is approximate.
			textLayer.text = frames + "fps";
			frames = 0;
			currentCounter = 0;
		}
		currentCounter += Time.deltaTime;
	}
}
