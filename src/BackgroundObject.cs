/*
 * Moves a background sprite by its velocity every frame and offsets it by
 * RepeatObject.GetRepeatPos relative to RepeatObject.center, but only while that center exists.
 */
using UnityEngine;


public class BackgroundObject : MonoBehaviour
{
	public float backgroundSize = 10;
	public Vector3 velocity;
	public SpriteRenderer sprite;
	
	void LateUpdate()
	{
		// Unity's implicit bool test on center is false when it is missing or destroyed, so the
		// sprite hides then.
		sprite.enabled = RepeatObject.center;
		
		if (RepeatObject.center)
		{
			Vector3 velReposition = transform.position + (velocity * Time.fixedDeltaTime);
			Vector3 relative = velReposition - RepeatObject.center.transform.position;
			velReposition += RepeatObject.GetRepeatPos(relative, backgroundSize);	// Reposition due to infinite "waterfall" scrolling
			transform.position = velReposition;
		}
	}
}
