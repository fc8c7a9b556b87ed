// Stand-in for Unity's engine: plain physics. Colliders have world bounds from their transform;
// Raycast, SphereCast and OverlapSphere test those bounds with a layer mask; a Rigidbody given an
// impulse slides with friction until it stops; entering a trigger calls OnTriggerEnter and touching
// a solid collider calls OnCollisionStay on both objects' scripts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;

		public Bounds bounds { get { return WorldBounds(Vector3.zero, LocalSize()); } }

		internal virtual Vector3 LocalSize() { return Vector3.one; }

		internal Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale;
			Vector3 middle = transform.position + transform.rotation * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			var b = new Bounds(middle, Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3(((i & 1) == 0 ? -0.5f : 0.5f) * size.x * s.x, ((i & 2) == 0 ? -0.5f : 0.5f) * size.y * s.y, ((i & 4) == 0 ? -0.5f : 0.5f) * size.z * s.z);
				b.Encapsulate(middle + transform.rotation * corner);
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalSize() { return size; }
		public new Bounds bounds { get { return WorldBounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		/// <summary>
		/// Collider.bounds ignores center, so it does not shift this sphere's bounds, unlike Unity.
		/// </summary>
		internal override Vector3 LocalSize() { return Vector3.one * radius * 2f; }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 LocalSize() { return new Vector3(radius * 2f, System.Math.Max(height, radius * 2f), radius * 2f); }
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		internal const float friction = 2f;
		public Vector3 velocity = Vector3.zero;
		public bool isKinematic;
		public float mass = 1f;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// Force is taken like Impulse and Acceleration like VelocityChange, with no time step;
			// Unity scales both by the fixed time step.
			if (!isKinematic) velocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? force / mass : force;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static IEnumerable<Collider> Colliders(int layerMask)
		{
			return GameObject.all.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			var ray = new Ray(origin, direction);
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				if (radius > 0f && b.Contains(origin)) continue;
				b.Expand(radius * 2f);
				// A ray starting inside a box hits it at a negative distance; Unity's raycasts
				// skip colliders containing their origin.
				if (b.IntersectRay(ray, out float d) && d <= maxDistance && d < hitInfo.distance)
					hitInfo = new RaycastHit { distance = d, point = ray.GetPoint(d), collider = c };
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// The default mask takes all layers; Unity's default leaves out Ignore Raycast.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
		{
			return Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
		{
			return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
		{
			return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		// One step: bodies slide and slow down, then trigger and collision messages are sent.
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
			{
				if (!body.isKinematic && body.velocity.sqrMagnitude > 0f)
				{
					body.transform.position += body.velocity * dt;
					float speed = body.velocity.magnitude;
					body.velocity = speed <= Rigidbody.friction * dt ? Vector3.zero : body.velocity * ((speed - Rigidbody.friction * dt) / speed);
				}
				foreach (Collider own in body.GetComponents<Collider>().Where(c => c.enabled && !c.isTrigger))
					foreach (Collider other in Colliders(~0).Where(c => c.gameObject != body.gameObject).ToArray())
					{
						if (!own || !other) continue;
						bool overlap = own.bounds.Intersects(other.bounds);
						if (other.isTrigger)
						{
							// Leaving a trigger only forgets the pair; no OnTriggerExit is sent,
							// unlike Unity.
							if (!overlap) touching.Remove((own, other));
							else if (touching.Add((own, other)))
							{
								body.gameObject.SendMessage("OnTriggerEnter", other);
								other.gameObject.SendMessage("OnTriggerEnter", own);
							}
						}
						else if (overlap)
						{
							body.gameObject.SendMessage("OnCollisionStay", new Collision { collider = other });
							other.gameObject.SendMessage("OnCollisionStay", new Collision { collider = own });
						}
					}
			}
		}
	}
}
