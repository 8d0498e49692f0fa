/*
 * Decides whether a relative velocity, scaled by mass ratio and the other body's cross-section,
 * stays within threshold.
 */
using UnityEngine;


public class ForceHandler : MonoBehaviour
{
	public Rigidbody rigbod;
	
	public float threshold = 50;
	public bool considerMass = true;
	public bool considerVolume = true;
	
	
	public bool TestForce(Rigidbody other, Vector3 relVel = default)
	{
		Vector3 s = relVel;
		// An explicit zero vector also falls back to the velocity difference.
		if (relVel == default)	// If relVel is not defined explicitly
			s = rigbod.velocity - other.velocity;
		
		// Massadjustment
		if (considerMass)
			s *= other.mass / rigbod.mass;
		
		// Size adjustment
		if (considerVolume)
			s /= Mathf.PI * Mathf.Pow(other.transform.lossyScale.x, 2);
		
		return s.magnitude <= threshold;
	}
}
