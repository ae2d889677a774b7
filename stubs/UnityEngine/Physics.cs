// Stand-in for the game engine (UnityEngine): the simplest physics that lets bombers, ball, items
// and goals meet. Every collider is a sphere whose radius the host sets, scaled by the object's x
// scale. Each step moves the bodies that aren't kinematic, then sends trigger and collision
// messages for overlapping pairs and pushes solid pairs apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public bool isKinematic;
		internal Vector3 force;

		/// <summary>A force applied over the next physics step.</summary>
		public void AddForce(Vector3 f) { force += f; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public float radius = 0.5f;

		internal float worldRadius { get { return radius * Math.Abs(transform.lossyScaleX); } }
	}

	public class Collision
	{
		/// <summary>The other collider of the contact.</summary>
		public Collider other;
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore)
			{
				ignored.Add((a, b));
				ignored.Add((b, a));
			}
			else
			{
				ignored.Remove((a, b));
				ignored.Remove((b, a));
			}
		}

		static List<Collider> Colliders()
		{
			return EngineHost.ActiveObjects().Select(g => g.collider).Where(c => c != null).ToList();
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			return CheckSphere(position, radius, ~0);
		}

		/// <summary>True when any collider on a layer in the mask overlaps the sphere.</summary>
		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0
				&& Vector3.Distance(c.transform.position, position) < radius + c.worldRadius);
		}

		/// <summary>True when a sphere moved along the ray for the distance would touch a collider.</summary>
		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask)
		{
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float along = Mathf.Clamp(Vector3.Dot(c.transform.position - ray.origin, ray.direction), 0, distance);
				if (Vector3.Distance(ray.origin + ray.direction * along, c.transform.position) < radius + c.worldRadius)
					return true;
			}
			return false;
		}

		static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

		internal static void Step(float dt)
		{
			foreach (GameObject g in EngineHost.ActiveObjects())
			{
				Rigidbody r = g.rigidbody;
				if (r == null)
					continue;
				if (!r.isKinematic)
				{
					r.velocity += r.force / r.mass * dt;
					r.velocity *= Math.Max(0, 1 - r.drag * dt);
					g.transform.position += r.velocity * dt;
				}
				r.force = Vector3.zero;
			}

			List<Collider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.rigidbody, rb = b.rigidbody;
					if ((ra == null && rb == null) || ignored.Contains((a, b)) || a.destroyed || b.destroyed)
						continue;
					Vector3 between = b.transform.position - a.transform.position;
					float overlap = a.worldRadius + b.worldRadius - between.magnitude;
					if (overlap <= 0)
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(ra) && !Dynamic(rb))
						continue;
					now.Add((a, b));
					bool first = !touching.Contains((a, b));
					if (trigger)
					{
						if (first)
							Send(a, b, "OnTriggerEnter", "OnTriggerEnter");
						Send(a, b, "OnTriggerStay", "OnTriggerStay");
					}
					else
					{
						if (first)
							Send(a, b, "OnCollisionEnter", null);
						Separate(a, b, between, overlap);
					}
				}
			touching = now;
		}

		static void Send(Collider a, Collider b, string message, string triggerMessage)
		{
			foreach (Component c in a.gameObject.components.ToArray())
				if (c is MonoBehaviour && !a.destroyed)
					EngineHost.Invoke(c, message, triggerMessage != null ? b : (object)new Collision { other = b });
			foreach (Component c in b.gameObject.components.ToArray())
				if (c is MonoBehaviour && !b.destroyed)
					EngineHost.Invoke(c, message, triggerMessage != null ? a : (object)new Collision { other = a });
		}

		/// <summary>Pushes a solid pair apart by their masses and stops their approach.</summary>
		static void Separate(Collider a, Collider b, Vector3 between, float overlap)
		{
			Rigidbody ra = a.rigidbody, rb = b.rigidbody;
			float ia = Dynamic(ra) ? 1 / ra.mass : 0;
			float ib = Dynamic(rb) ? 1 / rb.mass : 0;
			if (ia + ib == 0)
				return;
			Vector3 normal = between.magnitude > 1e-5f ? between.normalized : Vector3.right;
			a.transform.position -= normal * (overlap * ia / (ia + ib));
			b.transform.position += normal * (overlap * ib / (ia + ib));
			Vector3 va = ra != null ? ra.velocity : Vector3.zero;
			Vector3 vb = rb != null ? rb.velocity : Vector3.zero;
			float approach = Vector3.Dot(vb - va, normal);
			if (approach >= 0)
				return;
			float impulse = -approach / (ia + ib);
			if (ia > 0)
				ra.velocity -= normal * (impulse * ia);
			if (ib > 0)
				rb.velocity += normal * (impulse * ib);
		}
	}
}
