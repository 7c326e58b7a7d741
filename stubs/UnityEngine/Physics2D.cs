// Stand-in for the Unity engine's colliders and 2D physics: no forces, nothing moves; each fixed step tests box overlaps and sends trigger/collision enter, stay and exit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal virtual void Bounds(out Vector2 min, out Vector2 max) { min = max = transform.position; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 center;

		internal override void Bounds(out Vector2 min, out Vector2 max)
		{
			Vector3 scale = transform.lossyScale;
			Vector2 c = transform.position + Vector3.Scale(scale, center);
			// Boxes are always axis-aligned, with no rotation applied as Unity would.
			Vector2 half = new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)) / 2f;
			min = c - half;
			max = c + half;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override void Bounds(out Vector2 min, out Vector2 max)
		{
			Vector3 scale = transform.lossyScale;
			Vector2 c = transform.position;
			// The circle is treated as the square around it, so two circles can overlap at their
			// corners where Unity's round shapes would not touch.
			float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			min = c - new Vector2(r, r);
			max = c + new Vector2(r, r);
		}
	}

	/// <summary>
	/// Carries only gameObject, while Unity's Collision2D also reports contact points, relative
	/// velocity and more.
	/// </summary>
	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
	}

	internal static class Physics2D
	{
		internal static List<Collider2D> colliders = new List<Collider2D>();
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		class Contact
		{
			public Collider2D a, b;
			public bool trigger;
		}

		internal static void Clear()
		{
			colliders.Clear();
			contacts.Clear();
		}

		internal static void Step()
		{
			colliders.RemoveAll(c => c.m_Destroyed);
			List<Collider2D> on = new List<Collider2D>();
			foreach (Collider2D c in colliders)
				if (Usable(c)) on.Add(c);
			int n = on.Count;
			Vector2[] min = new Vector2[n], max = new Vector2[n];
			for (int i = 0; i < n; i++) on[i].Bounds(out min[i], out max[i]);
			HashSet<long> seen = new HashSet<long>();
			List<Contact> entered = new List<Contact>(), stayed = new List<Contact>(), exited = new List<Contact>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					if (min[i].x >= max[j].x || min[j].x >= max[i].x || min[i].y >= max[j].y || min[j].y >= max[i].y) continue;
					if (on[i].gameObject == on[j].gameObject) continue;
					long key = Key(on[i], on[j]);
					bool trigger = on[i].isTrigger || on[j].isTrigger;
					seen.Add(key);
					Contact c;
					if (contacts.TryGetValue(key, out c) && c.trigger == trigger)
						stayed.Add(c);
					else
					{
						if (c != null) exited.Add(c);
						c = new Contact { a = on[i], b = on[j], trigger = trigger };
						contacts[key] = c;
						entered.Add(c);
					}
				}
			foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(contacts))
				if (!seen.Contains(pair.Key))
				{
					contacts.Remove(pair.Key);
					if (Usable(pair.Value.a) && Usable(pair.Value.b)) exited.Add(pair.Value);
				}
			foreach (Contact c in exited) Send(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
			foreach (Contact c in entered) Send(c, c.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
			foreach (Contact c in stayed) Send(c, c.trigger ? "OnTriggerStay2D" : "OnCollisionStay2D");
		}

		// a disabled collider or a deactivated object drops its contacts silently
		internal static void Drop(Collider2D c)
		{
			if (Usable(c)) return;
			foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(contacts))
				if (pair.Value.a == c || pair.Value.b == c) contacts.Remove(pair.Key);
		}

		static bool Usable(Collider2D c)
		{
			return !c.m_Destroyed && c.enabled && !c.gameObject.m_Prefab && !c.gameObject.m_Asleep && c.gameObject.activeInHierarchy;
		}

		static long Key(Collider2D a, Collider2D b)
		{
			return a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
		}

		static void Send(Contact c, string message)
		{
			if (c.trigger)
			{
				Deliver(c.a.gameObject, message, c.b);
				Deliver(c.b.gameObject, message, c.a);
			}
			else
			{
				Deliver(c.a.gameObject, message, new Collision2D { gameObject = c.b.gameObject });
				Deliver(c.b.gameObject, message, new Collision2D { gameObject = c.a.gameObject });
			}
		}

		static void Deliver(GameObject go, string message, object arg)
		{
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Engine.Call(mb, message, true, arg);
		}
	}
}
