using System.Collections.Generic;
using UnityEngine;

public class BlockSelfManager : MonoBehaviour {

	public GameManager gameManager;
	public int collumn_index;
	public GameObject explodeObj;
	bool removed = false;
	ParticleSystem partSys;

	void Start ()
	{
    	partSys = gameObject.GetComponent<ParticleSystem>();
	}

	void FixedUpdate ()
	{
		// A hidden renderer means the block was hit or missed; a paused manager freezes its particles;
		// otherwise it falls and may be missed.
		if (!gameManager.isPaused && renderer.enabled)
		{
			if (partSys.isPaused) partSys.Play();
			// A miss costs 200 from both scores so the gap between controlScore and currentScore
			// stays the same; the removed flag keeps the penalty to one charge.
			if (transform.position.y < gameManager.DestroyY)
			{
				if (!removed)
				{
					Global.currentScore -= 200;
					Global.controlScore -= 200;
					gameManager.ResetCombo();
					if (explodeObj != null && !removed)
					{
						Instantiate(explodeObj, transform.position, explodeObj.transform.localRotation);
					}
					gameManager.spawnedBlocks[collumn_index].Remove(gameObject);
					if (Global.isVibrationOn)
					{
						Handheld.Vibrate();
					}
					if (partSys != null)
					{
						partSys.enableEmission = false;
					}
                	// Only the renderer is hidden so the trail particles can fade; the object
                	// itself is destroyed once no particles remain.
                	renderer.enabled = false;
					removed = true;
				}
			}		
		}
		else if (!partSys.isPaused && renderer.enabled)
		{
			partSys.Pause();
		}
		else if (!renderer.enabled)
		{
			partSys.Stop();
			// Hit and missed blocks hand cleanup to ParticleSelfDestruct and drop this script so
			// the miss check cannot run on them.
			gameObject.AddComponent<ParticleSelfDestruct>();
			Destroy(this);
		}
	}
}
