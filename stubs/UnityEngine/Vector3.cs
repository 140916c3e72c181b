// Stands in for UnityEngine.Vector3: a 3D vector with the math the game calls.
namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public Vector3 normalized
		{
			get
			{
				Vector3 v = this;
				v.Normalize();
				return v;
			}
		}

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1E-05f ? this / m : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float max_distance_delta)
		{
			Vector3 delta = target - current;
			float distance = delta.magnitude;
			if (distance <= max_distance_delta || distance == 0f)
			{
				return target;
			}
			return current + delta / distance * max_distance_delta;
		}

		// Turns current toward target by at most max_radians_delta; its length moves toward
		// target's length by at most max_magnitude_delta.
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float max_radians_delta, float max_magnitude_delta)
		{
			float from_length = current.magnitude;
			float to_length = target.magnitude;
			float length = Mathf.MoveTowards(from_length, to_length, max_magnitude_delta);
			if (from_length < 1E-05f || to_length < 1E-05f)
			{
				return MoveTowards(current, target, max_magnitude_delta);
			}
			Vector3 from = current / from_length;
			Vector3 to = target / to_length;
			float cos = Mathf.Clamp(Dot(from, to), -1f, 1f);
			float angle = Mathf.Acos(cos);
			if (angle <= max_radians_delta)
			{
				return to * length;
			}
			Vector3 side = to - from * cos;
			if (side.sqrMagnitude < 1E-10f)
			{
				// Opposite directions: turn in any plane that holds current.
				side = Cross(from, Mathf.Abs(from.z) < 0.9f ? forward : right);
			}
			side.Normalize();
			return (from * Mathf.Cos(max_radians_delta) + side * Mathf.Sin(max_radians_delta)) * length;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		/// <summary>
		/// Equals uses the same tolerance as == in this stub, unlike Unity, where Equals compares
		/// the components exactly.
		/// </summary>
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}
}
