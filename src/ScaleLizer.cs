/*
 * Pulses this object's x and y scale with the bass average and leaves z as it is.
 */
using UnityEngine;

public class ScaleLizer : MonoBehaviour {

	public MusicDataCollector referenceCollector;

	private float initialXScale = 1;
	private float initialYScale = 1;

	// Use this for initialization
	void Start () {

		initialXScale = gameObject.transform.localScale.x;
		initialYScale = gameObject.transform.localScale.y;
	}
	
	// Update is called once per frame
	void Update () {

		// Each axis is its Start scale times one plus AvarageBass, so a bass average of 0.5 makes
		// the object 1.5 times as large.
		gameObject.transform.localScale = new Vector3(initialXScale + referenceCollector.AvarageBass*initialXScale,
		                                              initialYScale + referenceCollector.AvarageBass*initialYScale,
		                                              gameObject.transform.localScale.z);

	}
}
