/*
 * Raises the alpha of a text mesh, or of a named material colour, from zero to a target over a set
 * duration, then removes this component.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {

	public TextMesh textToChange;
	public GameObject objectToChange;
	public bool isObject;
	public float duration = 1;
	public float endingAlpha = 1;
	public string ColorToChange = "_MainColor";

	private float time = 0;


	void Start () 
	{
		if(!isObject && textToChange == null)
		{
			textToChange = this.gameObject.GetComponent<TextMesh>();
		}
	}
	

	void Update () 
	{
		if(!isObject)
		{
			if(textToChange.color.a != endingAlpha)
			{
				Color c = textToChange.color;
				c.a = Mathf.Lerp(0 , endingAlpha, time);
				textToChange.color = c;

				// time is the lerp fraction and grows by deltaTime/duration, so with a duration of
				// 2 it reaches 1 after two seconds. Lerp then returns endingAlpha exactly, and the
				// next frame's check ends the fade.
				time += Time.deltaTime / duration;
			}
			else
			{
				Destroy(this);
			}
		}
		else
		{
			Color c = objectToChange.renderer.material.GetColor(ColorToChange);

			if(c.a != endingAlpha)
			{
				c.a = Mathf.Lerp(0 , endingAlpha, time);
				objectToChange.renderer.material.SetColor(ColorToChange , c);
				
				time += Time.deltaTime / duration;
			}
			else
			{
				Destroy(this);
			}
		}
	}
}
