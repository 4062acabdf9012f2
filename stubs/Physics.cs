// Stand-in for Unity's physics (Rigidbody, BoxCollider, ConfigurableJoint, Physics), written for this project. Once a
// fixed step: a body on a joint is posed by the joint's targetRotation about its anchor; any other awake body is moved
// by gravity, forces and drag, carrying the mass of the bodies posed on it (a force added to one of them goes to it);
// a free body and those posed on it do not sink below y = 0. No collisions, friction or spin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Vector3 min => center - extents;
	}

	public struct RaycastHit
	{
	}

	public struct Touch
	{
	}

	// A unit box, scaled and turned with its object.
	public class Collider : Component
	{
		// The world-axis bounds of the rotated box.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 half = t.localScale * 0.5f;
				Vector3 ax = t.rotation * new Vector3(half.x, 0f, 0f);
				Vector3 ay = t.rotation * new Vector3(0f, half.y, 0f);
				Vector3 az = t.rotation * new Vector3(0f, 0f, half.z);
				Vector3 extents = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds { center = t.position, extents = extents };
			}
		}
	}

	public sealed class BoxCollider : Collider
	{
	}

	public sealed class ConfigurableJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Quaternion targetRotation = Quaternion.identity;
		internal bool posed;
		internal Quaternion restRotation;
		internal Vector3 connectedAnchor;
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool freezeRotation;
		public Vector3 velocity;
		Vector3 force;
		bool sleeping;
		int step;

		public void Sleep()
		{
			sleeping = true;
			velocity = Vector3.zero;
		}

		public void AddForce(Vector3 added)
		{
			Rigidbody root = Root();
			root.force += added;
			root.sleeping = false;
		}

		ConfigurableJoint Joint()
		{
			ConfigurableJoint joint = (ConfigurableJoint)GetComponent(typeof(ConfigurableJoint));
			return joint != null && joint.connectedBody != null ? joint : null;
		}

		internal Rigidbody Root()
		{
			ConfigurableJoint joint = Joint();
			return joint == null ? this : joint.connectedBody.Root();
		}

		// Posed after the body it hangs on: its rest rotation against that body times targetRotation, its anchor kept.
		void Pose(int now)
		{
			ConfigurableJoint joint = Joint();
			if (joint == null || step == now)
			{
				return;
			}
			step = now;
			Rigidbody other = joint.connectedBody;
			other.Pose(now);
			Transform t = transform;
			Transform o = other.transform;
			if (!joint.posed)
			{
				joint.posed = true;
				joint.restRotation = Quaternion.Inverse(o.rotation) * t.rotation;
				joint.connectedAnchor = o.InverseTransformPoint(t.TransformPoint(joint.anchor));
			}
			Vector3 before = t.position;
			t.rotation = o.rotation * joint.restRotation * joint.targetRotation;
			t.position = o.TransformPoint(joint.connectedAnchor) - t.rotation * Vector3.Scale(joint.anchor, t.localScale);
			velocity = (t.position - before) / Time.deltaTime;
		}

		static int steps;

		internal static void Step()
		{
			steps++;
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in Engine.scene)
			{
				Rigidbody body = (Rigidbody)go.GetComponent(typeof(Rigidbody));
				if (body != null)
				{
					bodies.Add(body);
				}
			}
			foreach (Rigidbody body in bodies)
			{
				body.Pose(steps);
			}
			float dt = Time.deltaTime;
			Dictionary<Rigidbody, float> chainMass = new Dictionary<Rigidbody, float>();
			Dictionary<Rigidbody, float> lowest = new Dictionary<Rigidbody, float>();
			foreach (Rigidbody body in bodies)
			{
				Rigidbody root = body.Root();
				chainMass[root] = chainMass.GetValueOrDefault(root) + body.mass;
			}
			foreach (Rigidbody body in bodies)
			{
				if (body.Joint() == null && !body.sleeping)
				{
					body.velocity += ((body.useGravity ? Physics.gravity : Vector3.zero) + body.force / chainMass[body]) * dt;
					body.velocity *= Mathf.Max(0f, 1f - body.drag * dt);
					body.transform.position += body.velocity * dt;
				}
				body.force = Vector3.zero;
			}
			foreach (Rigidbody body in bodies)
			{
				Collider box = body.collider;
				if (box != null)
				{
					Rigidbody root = body.Root();
					float y = box.bounds.min.y;
					lowest[root] = lowest.TryGetValue(root, out float low) ? Mathf.Min(low, y) : y;
				}
			}
			foreach (Rigidbody body in bodies)
			{
				if (lowest.TryGetValue(body.Root(), out float low) && low < 0f)
				{
					body.transform.position += new Vector3(0f, -low, 0f);
					if (body.velocity.y < 0f)
					{
						body.velocity.y = 0f;
					}
				}
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// True when the sphere overlaps a box collider of the scene (a box gone to NaN overlaps nothing).
		public static bool CheckSphere(Vector3 position, float radius)
		{
			foreach (GameObject go in Engine.scene)
			{
				Collider box = (Collider)go.GetComponent(typeof(Collider));
				if (box != null)
				{
					Transform t = box.transform;
					Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
					Vector3 half = t.localScale * 0.5f;
					Vector3 outside = new Vector3(Math.Max(Math.Abs(local.x) - half.x, 0f), Math.Max(Math.Abs(local.y) - half.y, 0f), Math.Max(Math.Abs(local.z) - half.z, 0f));
					if (outside.sqrMagnitude < radius * radius)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
