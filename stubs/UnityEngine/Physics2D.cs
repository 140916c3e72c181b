// Stands in for UnityEngine.Physics2D: no forces and no solver. Step() (called by EngineHost after
// each fixed update) moves each Rigidbody2D to its MovePosition target, sweeping its circle
// colliders against the other colliders and stopping at the first solid contact; new touches send
// OnCollisionEnter2D (or OnTriggerEnter2D when either side is a trigger) to both sides, once until
// they separate. Casts answer from the same colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		// How near counts as touching.
		private const float SKIN = 0.001f;
		private const int MAX_ITERATIONS = 64;

		public static bool raycastsHitTriggers = true;

		// Touching pairs, stored (body circle, other collider).
		private static List<KeyValuePair<CircleCollider2D, Collider2D>> s_touching = new List<KeyValuePair<CircleCollider2D, Collider2D>>();

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layer_mask)
		{
			Vector2 end = origin + direction.normalized * distance;
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.is_live || (layer_mask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !raycastsHitTriggers))
				{
					continue;
				}
				float t = sweep(origin, end, radius, c);
				if (t >= 0f && t < best)
				{
					best = t;
					hit.m_collider = c;
					hit.m_fraction = t;
					hit.m_centroid = origin + (end - origin) * t;
					hit.m_point = c.closest_point(hit.m_centroid);
					hit.m_normal = contact_normal(c, hit.m_centroid);
				}
			}
			return hit;
		}

		internal static void Step()
		{
			s_touching.RemoveAll(pair => !pair.Key.is_live || !pair.Value.is_live || gap(pair.Key.world_radius, pair.Key.world_center, pair.Value) > SKIN * 2f);

			Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
			List<KeyValuePair<GameObject, object>> collision_messages = new List<KeyValuePair<GameObject, object>>();
			List<KeyValuePair<GameObject, object>> trigger_messages = new List<KeyValuePair<GameObject, object>>();

			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				Vector2 delta = body.m_has_move ? body.m_move_target - body.position : Vector2.zero;
				body.m_has_move = false;
				List<CircleCollider2D> circles = new List<CircleCollider2D>();
				foreach (Collider2D c in colliders)
				{
					if (c is CircleCollider2D && c.is_live && c.attachedRigidbody == body)
					{
						circles.Add((CircleCollider2D)c);
					}
				}

				// Sweep every circle; the body stops at the earliest solid contact after the start.
				float t_stop = 1f;
				List<KeyValuePair<CircleCollider2D, Collider2D>> met = new List<KeyValuePair<CircleCollider2D, Collider2D>>();
				List<float> met_t = new List<float>();
				foreach (CircleCollider2D circle in circles)
				{
					Vector2 from = circle.world_center;
					foreach (Collider2D other in colliders)
					{
						if (!other.is_live || other.attachedRigidbody == body || is_touching(circle, other))
						{
							continue;
						}
						float t = sweep(from, from + delta, circle.world_radius, other);
						if (t < 0f)
						{
							continue;
						}
						met.Add(new KeyValuePair<CircleCollider2D, Collider2D>(circle, other));
						met_t.Add(t);
						if (t > 0f && t < t_stop && !circle.isTrigger && !other.isTrigger)
						{
							t_stop = t;
						}
					}
				}

				if (delta != Vector2.zero)
				{
					Vector3 position = body.transform.position;
					position.x += delta.x * t_stop;
					position.y += delta.y * t_stop;
					body.transform.position = position;
				}

				for (int i = 0; i < met.Count; i++)
				{
					CircleCollider2D circle = met[i].Key;
					Collider2D other = met[i].Value;
					bool trigger = circle.isTrigger || other.isTrigger;
					Vector2 center = circle.world_center;
					// Solid contacts count when reached before the stop or touching where it stopped.
					if (met_t[i] > t_stop && (trigger || gap(circle.world_radius, center, other) > SKIN))
					{
						continue;
					}
					s_touching.Add(new KeyValuePair<CircleCollider2D, Collider2D>(circle, other));
					if (trigger)
					{
						add_messages(trigger_messages, circle, other);
						add_messages(trigger_messages, other, circle);
						continue;
					}
					ContactPoint2D contact = new ContactPoint2D();
					contact.m_point = other.closest_point(center);
					contact.m_normal = contact_normal(other, center);
					add_messages(collision_messages, circle, make_collision(other, contact));
					contact.m_normal = -contact.m_normal;
					add_messages(collision_messages, other, make_collision(circle, contact));
				}
			}

			foreach (KeyValuePair<GameObject, object> message in collision_messages)
			{
				message.Key.SendMessage("OnCollisionEnter2D", message.Value, SendMessageOptions.DontRequireReceiver);
			}
			foreach (KeyValuePair<GameObject, object> message in trigger_messages)
			{
				message.Key.SendMessage("OnTriggerEnter2D", message.Value, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Goes to the collider's object and to its body's object when that is another one.
		private static void add_messages(List<KeyValuePair<GameObject, object>> messages, Collider2D receiver, object value)
		{
			messages.Add(new KeyValuePair<GameObject, object>(receiver.gameObject, value));
			Rigidbody2D body = receiver.attachedRigidbody;
			if (body != null && body.gameObject != receiver.gameObject)
			{
				messages.Add(new KeyValuePair<GameObject, object>(body.gameObject, value));
			}
		}

		private static Collision2D make_collision(Collider2D other, ContactPoint2D contact)
		{
			Collision2D collision = new Collision2D();
			collision.m_collider = other;
			collision.m_rigidbody = other.attachedRigidbody;
			collision.m_contacts = new ContactPoint2D[] { contact };
			return collision;
		}

		private static bool is_touching(Collider2D a, Collider2D b)
		{
			return s_touching.Exists(pair => (pair.Key == a && pair.Value == b) || (pair.Key == b && pair.Value == a));
		}

		// Distance between a circle at center and the other collider's surface; 0 or less when they overlap.
		private static float gap(float radius, Vector2 center, Collider2D other)
		{
			return (center - other.closest_point(center)).magnitude - radius;
		}

		// From the collider toward the circle's centre.
		private static Vector2 contact_normal(Collider2D other, Vector2 center)
		{
			Vector2 d = center - other.closest_point(center);
			return d.sqrMagnitude > 1E-12f ? d.normalized : other.inside_normal(center);
		}

		// The fraction of from..to at which a circle first touches the collider, or -1. Advances by
		// the free distance each time, so it never passes through.
		private static float sweep(Vector2 from, Vector2 to, float radius, Collider2D other)
		{
			Vector2 min, max;
			other.get_rect(out min, out max);
			if (Mathf.Min(from.x, to.x) - radius > max.x + SKIN || Mathf.Max(from.x, to.x) + radius < min.x - SKIN ||
				Mathf.Min(from.y, to.y) - radius > max.y + SKIN || Mathf.Max(from.y, to.y) + radius < min.y - SKIN)
			{
				return -1f;
			}
			float length = (to - from).magnitude;
			float t = 0f;
			for (int i = 0; i < MAX_ITERATIONS; i++)
			{
				float free = gap(radius, from + (to - from) * t, other);
				if (free <= SKIN)
				{
					return t;
				}
				if (length <= 0f)
				{
					return -1f;
				}
				t += free / length;
				if (t > 1f)
				{
					return -1f;
				}
			}
			return -1f;
		}
	}
}
