/*
 * Camera singleton that snaps to a target each frame, keeping its starting position as the offset,
 * and falls back to that starting position when no target is set.
 */
using UnityEngine;


public class CameraFollow : MonoBehaviour
{
	public static CameraFollow Instance;
	public bool useFixedUpdate = false;
	private Transform target;
	private Vector3 offset;
	private Vector3 ogPos;
	private Vector3 velocity;
	
	
	public void Awake()
	{
		Instance = this;
		ogPos = transform.position;
	}
	
	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
		// Subtracting zero leaves offset equal to ogPos.
		offset = ogPos - Vector3.zero;
	}
	
	void Update()
	{
		if (target == null)
			transform.position = ogPos;
		else
		{
			Vector3 goal = target.position + offset;
			// Only stores the per-second step toward goal, and nothing here reads it.
			velocity = -(transform.position - goal) / Time.deltaTime;
			transform.position = target.position + offset;
		}
	}
}
