// Stand-in for Unity's 2D physics (headless, plain): gravity and velocity, landing on ground colliders, triggers, OverlapCircle and Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		internal Vector2 m_Velocity;
		internal float m_GravityScale = 1f;
		internal bool m_IsKinematic;
		[NonSerialized] internal Vector2 pendingForce;

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public float gravityScale
		{
			get { return m_GravityScale; }
			set { m_GravityScale = value; }
		}

		/// <summary>Kinematic bodies ignore gravity and forces but still move by their velocity.</summary>
		public bool isKinematic
		{
			get { return m_IsKinematic; }
			// Turning a body kinematic stops it, as the scripts' kinematic on/off toggle relies on.
			set { m_IsKinematic = value; if (value) velocity = Vector2.zero; }
		}

		/// <summary>A continuous force (mass 1): applied over the next physics step of Time.fixedDeltaTime, as Unity does.</summary>
		public void AddForce(Vector2 force)
		{
			pendingForce = pendingForce + force;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		internal bool m_IsTrigger;
		internal Vector2 m_Offset;
		[NonSerialized] internal Rigidbody2D stepBody;
		[NonSerialized] internal Vector2 stepCenter;
		[NonSerialized] internal Vector2 stepHalf;
		[NonSerialized] internal float stepRadius;

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		public Vector2 offset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		/// <summary>
		/// The offset is scaled but not rotated, and WorldHalfSize gives an axis-aligned box.
		/// Colliders therefore ignore the transform's rotation here, unlike Unity, where they turn
		/// with it.
		/// </summary>
		internal Vector2 WorldCenter()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 p = t.position;
			return new Vector2(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y);
		}

		/// <summary>Half extents of the world bounding box (for a circle: the radius both ways).</summary>
		internal abstract Vector2 WorldHalfSize();

		internal virtual bool IsCircle
		{
			get { return false; }
		}

		internal bool Usable
		{
			get { return m_Enabled && IsAlive && gameObject.activeInHierarchy; }
		}

		internal Rigidbody2D FindBody()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				Component c = t.gameObject.GetComponent(typeof(Rigidbody2D));
				if (c != null)
					return (Rigidbody2D)c;
			}
			return null;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		internal Vector2 m_Size = new Vector2(1f, 1f);

		public Vector2 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Vector2 WorldHalfSize()
		{
			Vector3 s = transform.lossyScale;
			return new Vector2(Math.Abs(m_Size.x * s.x) / 2f, Math.Abs(m_Size.y * s.y) / 2f);
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		internal float m_Radius = 0.5f;

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}

		internal override Vector2 WorldHalfSize()
		{
			float r = WorldRadius();
			return new Vector2(r, r);
		}

		internal override bool IsCircle
		{
			get { return true; }
		}
	}

	public struct RaycastHit2D
	{
		private Vector2 m_Point;
		private float m_Distance;
		private Collider2D m_Collider;

		internal RaycastHit2D(Vector2 point, float distance, Collider2D collider)
		{
			m_Point = point;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector2 point
		{
			get { return m_Point; }
		}

		public Collider2D collider
		{
			get { return m_Collider; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.m_Collider != null;
		}
	}

	public static class Physics2D
	{
		/// <summary>
		/// A fixed value that scripts can't reach, unlike Unity's public Physics2D.gravity, which
		/// comes from the project settings and can be set at run time.
		/// </summary>
		internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

		/// <summary>The layer collision matrix of the project's Physics 2D settings: pairs of layers whose colliders never meet.</summary>
		private static readonly bool[,] ignoredLayers = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignoredLayers[layer1, layer2] = ignore;
			ignoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignoredLayers[layer1, layer2];
		}

		/// <summary>The first enabled collider (triggers too) of an active object on a layer in the mask that overlaps the circle.</summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach (Collider2D c in EngineHost.colliders.ToArray())
			{
				if (!c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (EngineHost.CircleOverlaps(point, radius, c))
					return c;
			}
			return null;
		}

		/// <summary>The nearest hit along the ray within distance (a ray starting inside a collider hits it at the origin).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			float len = direction.magnitude;
			if (len <= 0f)
				return new RaycastHit2D();
			Vector2 dir = direction / len;
			Collider2D best = null;
			float bestT = float.MaxValue;
			foreach (Collider2D c in EngineHost.colliders.ToArray())
			{
				if (!c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t;
				if (EngineHost.RayHits(origin, dir, c, out t) && t <= distance && t < bestT)
				{
					bestT = t;
					best = c;
				}
			}
			if (best == null)
				return new RaycastHit2D();
			return new RaycastHit2D(origin + dir * bestT, bestT, best);
		}
	}

	public static partial class EngineHost
	{
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		private static readonly HashSet<TriggerPair> triggerPairs = new HashSet<TriggerPair>();

		private struct TriggerPair : IEquatable<TriggerPair>
		{
			internal readonly Collider2D a;
			internal readonly Collider2D b;

			internal TriggerPair(Collider2D x, Collider2D y)
			{
				if (x.instanceId < y.instanceId)
				{
					a = x;
					b = y;
				}
				else
				{
					a = y;
					b = x;
				}
			}

			public bool Equals(TriggerPair other)
			{
				return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b);
			}

			public override bool Equals(object obj)
			{
				return obj is TriggerPair && Equals((TriggerPair)obj);
			}

			public override int GetHashCode()
			{
				return a.instanceId * 7919 + b.instanceId;
			}
		}

		/// <summary>
		/// One physics step of scaled time (none while Time.timeScale is 0): forces, gravity and
		/// velocity; a falling body lands on top of a non-trigger collider of a static or kinematic
		/// object; then trigger enter/exit messages.
		/// </summary>
		private static bool PhysicsStep()
		{
			float dt = deltaTime;
			if (dt <= 0f)
				return false;
			List<Collider2D> usable = new List<Collider2D>();
			foreach (Collider2D c in colliders)
			{
				if (c.Usable)
				{
					c.stepBody = c.FindBody();
					usable.Add(c);
				}
			}
			foreach (Rigidbody2D body in bodies.ToArray())
			{
				if (!body.IsAlive || !body.gameObject.activeInHierarchy)
					continue;
				if (!body.m_IsKinematic)
				{
					body.m_Velocity = body.m_Velocity + body.pendingForce * fixedDeltaTime;
					body.m_Velocity = body.m_Velocity + GravityStep(body, dt);
				}
				body.pendingForce = Vector2.zero;
				Transform t = body.transform;
				Vector3 move = new Vector3(body.m_Velocity.x * dt, body.m_Velocity.y * dt, 0f);
				t.position = t.position + move;
				if (!body.m_IsKinematic && body.m_Velocity.y <= 0f)
					Land(body, move.y, usable);
			}
			foreach (Collider2D c in usable)
			{
				c.stepCenter = c.WorldCenter();
				c.stepHalf = c.WorldHalfSize();
				c.stepRadius = c.stepHalf.x;
			}
			UpdateTriggers(usable);
			return true;
		}

		private static Vector2 GravityStep(Rigidbody2D body, float dt)
		{
			return Physics2D.gravity * (body.m_GravityScale * dt);
		}

		/// <summary>
		/// This is the only contact resolved: a falling body is lifted onto the top of a collider.
		/// Nothing stops sideways or upward movement, dynamic bodies pass through one another, and
		/// this step sends no collision messages. Unity's solver handles contacts in every
		/// direction and sends OnCollisionEnter2D and the related messages.
		/// </summary>
		private static void Land(Rigidbody2D body, float movedY, List<Collider2D> usable)
		{
			float bestShift = 0f;
			bool landed = false;
			foreach (Collider2D own in usable)
			{
				if (own.m_IsTrigger || !ReferenceEquals(own.stepBody, body))
					continue;
				Vector2 c = own.WorldCenter();
				Vector2 h = own.WorldHalfSize();
				float bottom = c.y - h.y;
				float oldBottom = bottom - movedY;
				foreach (Collider2D ground in usable)
				{
					if (ground.m_IsTrigger || ReferenceEquals(ground.stepBody, body) || Physics2D.GetIgnoreLayerCollision(own.gameObject.layer, ground.gameObject.layer))
						continue;
					if (ground.stepBody != null && !ground.stepBody.m_IsKinematic)
						continue;
					Vector2 gc = ground.WorldCenter();
					Vector2 gh = ground.WorldHalfSize();
					float top = gc.y + gh.y;
					if (c.x + h.x <= gc.x - gh.x || c.x - h.x >= gc.x + gh.x)
						continue;
					if (bottom < top && oldBottom >= top - 0.01f)
					{
						float shift = top - bottom;
						if (!landed || shift > bestShift)
							bestShift = shift;
						landed = true;
					}
				}
			}
			if (!landed)
				return;
			Transform t = body.transform;
			t.position = t.position + new Vector3(0f, bestShift, 0f);
			body.m_Velocity = new Vector2(body.m_Velocity.x, 0f);
		}

		/// <summary>
		/// Only enter and exit messages are sent. Unity also sends OnTriggerStay2D on each step
		/// while a pair keeps overlapping.
		/// </summary>
		private static void UpdateTriggers(List<Collider2D> usable)
		{
			List<Collider2D> withBody = new List<Collider2D>();
			List<Collider2D> without = new List<Collider2D>();
			foreach (Collider2D c in usable)
			{
				if (c.stepBody != null)
					withBody.Add(c);
				else
					without.Add(c);
			}
			HashSet<TriggerPair> now = new HashSet<TriggerPair>();
			List<TriggerPair> entered = new List<TriggerPair>();
			for (int i = 0; i < withBody.Count; i++)
			{
				Collider2D a = withBody[i];
				for (int j = i + 1; j < withBody.Count; j++)
					TestPair(a, withBody[j], now, entered);
				foreach (Collider2D b in without)
					TestPair(a, b, now, entered);
			}
			List<TriggerPair> exited = new List<TriggerPair>();
			foreach (TriggerPair p in triggerPairs)
			{
				if (!now.Contains(p))
					exited.Add(p);
			}
			triggerPairs.Clear();
			triggerPairs.UnionWith(now);
			foreach (TriggerPair p in exited)
			{
				SendTrigger(p.a, p.b, "OnTriggerExit2D");
				SendTrigger(p.b, p.a, "OnTriggerExit2D");
			}
			foreach (TriggerPair p in entered)
			{
				SendTrigger(p.a, p.b, "OnTriggerEnter2D");
				SendTrigger(p.b, p.a, "OnTriggerEnter2D");
			}
		}

		private static void TestPair(Collider2D a, Collider2D b, HashSet<TriggerPair> now, List<TriggerPair> entered)
		{
			if (!a.m_IsTrigger && !b.m_IsTrigger)
				return;
			if (Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
				return;
			if (ReferenceEquals(a.stepBody, b.stepBody))
				return;
			if (!Overlaps(a, b))
				return;
			TriggerPair p = new TriggerPair(a, b);
			if (now.Add(p) && !triggerPairs.Contains(p))
				entered.Add(p);
		}

		/// <summary>To the behaviours of the collider's object and of its body's object, if still active.</summary>
		private static void SendTrigger(Collider2D self, Collider2D other, string message)
		{
			if (!self.IsAlive || !self.gameObject.activeInHierarchy)
				return;
			SendToObject(self.gameObject, message, other);
			Rigidbody2D body = self.stepBody;
			if (body != null && body.IsAlive && !ReferenceEquals(body.gameObject, self.gameObject) && body.gameObject.activeInHierarchy)
				SendToObject(body.gameObject, message, other);
		}

		private static void SendToObject(GameObject go, string message, Collider2D other)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.IsAlive && mb.awoken)
					SendMessage(mb, message, other, typeof(Collider2D));
			}
		}

		/// <summary>Uses the shapes cached for this step.</summary>
		private static bool Overlaps(Collider2D a, Collider2D b)
		{
			if (a.IsCircle && b.IsCircle)
			{
				float r = a.stepRadius + b.stepRadius;
				float dx = a.stepCenter.x - b.stepCenter.x, dy = a.stepCenter.y - b.stepCenter.y;
				return dx * dx + dy * dy < r * r;
			}
			if (a.IsCircle || b.IsCircle)
			{
				Collider2D circle = a.IsCircle ? a : b, box = a.IsCircle ? b : a;
				return CircleBoxOverlaps(circle.stepCenter, circle.stepRadius, box.stepCenter, box.stepHalf);
			}
			return Math.Abs(a.stepCenter.x - b.stepCenter.x) < a.stepHalf.x + b.stepHalf.x && Math.Abs(a.stepCenter.y - b.stepCenter.y) < a.stepHalf.y + b.stepHalf.y;
		}

		private static bool CircleBoxOverlaps(Vector2 center, float radius, Vector2 cc, Vector2 h)
		{
			float nx = Math.Max(cc.x - h.x, Math.Min(center.x, cc.x + h.x));
			float ny = Math.Max(cc.y - h.y, Math.Min(center.y, cc.y + h.y));
			float ex = center.x - nx, ey = center.y - ny;
			return ex * ex + ey * ey < radius * radius;
		}

		internal static bool CircleOverlaps(Vector2 center, float radius, Collider2D c)
		{
			Vector2 cc = c.WorldCenter();
			if (c.IsCircle)
			{
				float r = radius + ((CircleCollider2D)c).WorldRadius();
				float dx = center.x - cc.x, dy = center.y - cc.y;
				return dx * dx + dy * dy < r * r;
			}
			return CircleBoxOverlaps(center, radius, cc, c.WorldHalfSize());
		}

		/// <summary>Distance along the (unit) ray to the collider; 0 when the origin is inside it.</summary>
		internal static bool RayHits(Vector2 o, Vector2 d, Collider2D c, out float t)
		{
			Vector2 cc = c.WorldCenter();
			t = 0f;
			if (c.IsCircle)
			{
				float r = ((CircleCollider2D)c).WorldRadius();
				float mx = o.x - cc.x, my = o.y - cc.y;
				float cq = mx * mx + my * my - r * r;
				if (cq <= 0f)
					return true;
				float bq = mx * d.x + my * d.y;
				float disc = bq * bq - cq;
				if (bq > 0f || disc < 0f)
					return false;
				t = -bq - (float)Math.Sqrt(disc);
				return true;
			}
			Vector2 h = c.WorldHalfSize();
			float tMin = 0f, tMax = float.MaxValue;
			if (!Slab(o.x, d.x, cc.x - h.x, cc.x + h.x, ref tMin, ref tMax) || !Slab(o.y, d.y, cc.y - h.y, cc.y + h.y, ref tMin, ref tMax))
				return false;
			t = tMin;
			return true;
		}

		private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
		{
			if (Math.Abs(d) < 1e-8f)
				return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2)
			{
				float s = t1;
				t1 = t2;
				t2 = s;
			}
			tMin = Math.Max(tMin, t1);
			tMax = Math.Min(tMax, t2);
			return tMin <= tMax;
		}
	}
}
