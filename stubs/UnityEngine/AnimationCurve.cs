// Stands in for UnityEngine.AnimationCurve and Keyframe: a curve of keys with tangents, evaluated
// by cubic Hermite interpolation and clamped outside its first and last key.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float in_tangent, float out_tangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = in_tangent;
			this.outTangent = out_tangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		private Keyframe[] m_keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_keys = (Keyframe[])keys.Clone();
			Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public static AnimationCurve Linear(float time_start, float value_start, float time_end, float value_end)
		{
			float tangent = (value_end - value_start) / (time_end - time_start);
			return new AnimationCurve(new Keyframe(time_start, value_start, 0f, tangent), new Keyframe(time_end, value_end, tangent, 0f));
		}

		/// <summary>
		/// This stub always clamps outside the keys, whereas Unity's preWrapMode and postWrapMode
		/// can also loop or ping-pong the curve.
		/// </summary>
		public float Evaluate(float time)
		{
			if (m_keys.Length == 0)
			{
				return 0f;
			}
			if (time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			Keyframe last = m_keys[m_keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (m_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_keys[i - 1];
			Keyframe k1 = m_keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value
				+ (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value
				+ (s3 - s2) * dt * k1.inTangent;
		}
	}
}
