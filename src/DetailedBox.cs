/*
 * Shows a song name in a TextMesh at most ten characters wide and scrolls longer names as a
 * marquee: it waits three seconds at the start, then moves one character per tenth of a second
 * until the last ten are shown, holds for one second and jumps back to the start.
 */
using UnityEngine;

public class DetailedBox : MonoBehaviour {

	public TextMesh visualName;
	public string path = string.Empty;
	public string songName = string.Empty;
	public GameObject imageHolder;

	public int type;

	int startingChar;
	float timer;

	void Start () 
	{
		if(songName.Length > 10)
		{
			visualName.text = songName.Substring(startingChar, 10);
		}
		else
		{
			visualName.text = songName;
		}
	}	

	void Update () 
	{
		// Names of ten characters or fewer are shown whole in Start, so this check keeps them from
		// scrolling.
		if(visualName.text != songName)
		{
			if(startingChar == 0 && timer > 3)
			{
				startingChar ++;
				
				if(songName.Length - 1 > startingChar + 10)
				{
					visualName.text = songName.Substring(startingChar, 10);
				}
				else
				{
					visualName.text = songName.Substring(startingChar, 10);
				}
				timer = 0;
			}
			else if(startingChar != 0 && startingChar != songName.Length - 10 && timer > 0.1f)
			{				
				startingChar ++;
				visualName.text = songName.Substring(startingChar, 10);
				timer = 0;
			}
			else if(startingChar == songName.Length - 10 && timer > 1)
			{
				startingChar = 0;
				visualName.text = songName.Substring(startingChar, 10);
				timer = 0;
			}	
			else
			{
				timer += Time.deltaTime;
			}
		}
	}
}
