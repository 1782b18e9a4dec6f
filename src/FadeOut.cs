/*
 * Lowers the alpha of a text mesh, or of a named material colour, from its value at Start to zero
 * over a set duration, then removes this component.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{
	public TextMesh textToChange;
	public GameObject objectToChange;
	public bool isObject;
	public float duration = 1;
	public string ColorToChange = "_MainColor";

	private float startingAlpha;
	private float time = 0;

	// Use this for initialization
	void Start () 
	{
		if(textToChange == null)
		{
			textToChange = this.gameObject.GetComponent<TextMesh>();
		}

		if(!isObject)
		{
			// The starting alpha is read once, so the fade always runs from the alpha the object
			// had at Start.
			startingAlpha = textToChange.color.a;
		}
		else
		{
			startingAlpha = objectToChange.renderer.material.GetColor(ColorToChange).a;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!isObject)
		{
			if(textToChange.color.a != 0)
			{
				Color c = textToChange.color;
				// Once time reaches 1, Lerp clamps to exactly 0, so the next frame's check fails
				// and only this component is destroyed; the GameObject stays.
				c.a = Mathf.Lerp(startingAlpha , 0, time);
				textToChange.color = c;
				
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
			
			if(c.a != 0)
			{
				c.a = Mathf.Lerp(startingAlpha , 0, time);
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
