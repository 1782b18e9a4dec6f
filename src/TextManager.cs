/*
 * Spawns temporary text objects that fade out and destroy themselves, and turns difficulty levels
 * into display names.
 */
using UnityEngine;

public class TextManager : MonoBehaviour 
{

	#region ObjectSpawning
	
	public static GameObject SpawnTextOnPosition(string Text, Vector3 position, float Duration, Color color, int Size, float CharSize, Font FontToUse, TextAnchor Anchor)
	{
		GameObject obj = new GameObject("DeltaScore");
		obj.AddComponent<MeshRenderer>();
		TextMesh text = obj.AddComponent<TextMesh>();
		text.text = Text;
		text.anchor = TextAnchor.MiddleCenter;
		text.font = FontToUse;
		text.fontStyle = FontStyle.Normal;
		text.fontSize = Size;
		text.characterSize = CharSize;
		text.color = color;
		text.anchor = Anchor;
		obj.transform.position = position;
		// The renderer uses the font's own material, so the glyphs draw from that font's texture.
		obj.renderer.material = FontToUse.material;
		// FadeOut runs over the same Duration as the timed Destroy, so the text reaches zero alpha
		// as the object is removed.
		obj.AddComponent<FadeOut>().duration = Duration;
		GameObject.Destroy(obj , Duration);

		return obj;
	}

	public static GameObject SpawnCentralMessage(string Text, float Duration ,Color color,  Font FontToUse)
	{
		GameObject obj = new GameObject("CentralMessage");
		obj.AddComponent<MeshRenderer>();
		TextMesh text = obj.AddComponent<TextMesh>();
		text.text = Text;
		text.anchor = TextAnchor.MiddleCenter;
		text.font = FontToUse;
		text.fontStyle = FontStyle.Normal;
		text.fontSize = 200;
		text.characterSize = 0.024f;
		text.color = color;
		obj.transform.position = Vector3.zero;
		obj.renderer.material = FontToUse.material;
		// Here FadeOut keeps its default one-second duration while the object lives for Duration,
		// and GoToPosition is given a target at z -10.
		obj.AddComponent<FadeOut>();
		obj.AddComponent<GoToPosition>().positionToGo = new Vector3(0,0,-10);
		GameObject.Destroy(obj,Duration);
		
		return obj;
	}
	
	#endregion ObjectSpawning
	
	#region StaticFunctionLibrary
	
	public static string DifficultyParser(int Difficulty)
	{
		// Levels 0 to 3 have names; any other value, negative ones included, reads as Custom.
		switch(Difficulty)
		{
		case 0:
			return "Easy";

			
		case 1:
			return "Normal";

			
		case 2:
			return "Hard";

			
		case 3:
			return "Impossible";
			

		default:
			return "Custom";
		}
	}
	
	#endregion StaticFunctionLibrary
}
