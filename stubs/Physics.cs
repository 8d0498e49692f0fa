// Stand-in for Unity's physics (UnityEngine: Rigidbody, Collision, the physics step). Each body is a
// sphere of diameter lossyScale.x that moves by its velocity; a new overlap of two bodies sends
// OnCollisionEnter to both, with no other response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;

		public Vector3 position => transform.position;

		public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}

	public static class Physics
	{
		static readonly HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)>();

		internal static void Step()
		{
			var bodies = Engine.objects.SelectMany(o => o.components.OfType<Rigidbody>()).ToList();
			foreach (var body in bodies) body.transform.position += body.velocity * Time.fixedDeltaTime;
			for (int i = 0; i < bodies.Count; i++)
				for (int j = i + 1; j < bodies.Count; j++)
				{
					Rigidbody a = bodies[i], b = bodies[j];
					if (Vector3.Distance(a.position, b.position) >= (a.transform.lossyScale.x + b.transform.lossyScale.x) / 2)
						touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						var hitA = new Collision { gameObject = b.gameObject, relativeVelocity = b.velocity - a.velocity };
						var hitB = new Collision { gameObject = a.gameObject, relativeVelocity = a.velocity - b.velocity };
						foreach (var component in a.gameObject.components.ToList()) Engine.Send(component, "OnCollisionEnter", hitA);
						foreach (var component in b.gameObject.components.ToList()) Engine.Send(component, "OnCollisionEnter", hitB);
					}
				}
		}
	}
}
