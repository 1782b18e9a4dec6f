/*
 * Base screen with empty hooks that MenuManager calls on start, end and pause.
 */
using UnityEngine;

public class MenuObject : MonoBehaviour
{

	public virtual void Started()
	{
		
	}
	
	public virtual void Ended()
	{
		
	}
    
	public virtual void Paused()
	{
		
	}
}
