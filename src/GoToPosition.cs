using UnityEngine;

/// <summary>
/// Moves its object toward positionToGo at speed units a second and stops there.
/// </summary>
public class GoToPosition : MonoBehaviour
{
	public Vector3 positionToGo;
	public float speed = 10f;

	void Update ()
	{
		transform.position = Vector3.MoveTowards(transform.position, positionToGo, speed * Time.deltaTime);
	}
}
