// Stand-in for UnityEngine.Transform: a parent/children tree with local position,
// rotation and scale; world values are composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }

		internal Transform()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return m_children.Count; } }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Scales are multiplied axis by axis and rotation is ignored, unlike Unity, where a
			// rotated parent's scale mixes into the child's lossyScale.
			get { return m_parent == null ? localScale : scale(m_parent.lossyScale, localScale); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>
		/// Nothing here refuses a parent that is this transform or one of its descendants, unlike
		/// Unity, which rejects such a parent.
		/// </summary>
		public void SetParent(Transform parent, bool world_position_stays)
		{
			if (parent == m_parent)
			{
				return;
			}
			bool was_active = gameObject.activeInHierarchy;
			Vector3 world_position = position;
			Quaternion world_rotation = rotation;
			Vector3 world_scale = lossyScale;
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
			if (world_position_stays)
			{
				position = world_position;
				rotation = world_rotation;
				localScale = parent == null ? world_scale : scale(world_scale, inverse(parent.lossyScale));
			}
			bool now_active = gameObject.activeInHierarchy;
			if (now_active && !was_active)
			{
				gameObject.activate_tree();
			}
			else if (was_active && !now_active)
			{
				gameObject.deactivate_tree();
			}
		}

		public Transform GetChild(int index) { return m_children[index]; }

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.m_children.Find(c => c.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * scale(localScale, point);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = m_parent == null ? point : m_parent.InverseTransformPoint(point);
			return scale(inverse(localScale), Quaternion.Inverse(localRotation) * (local - localPosition));
		}

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(new Vector3(x, y, z)); }

		internal override void destroy_now()
		{
			Debug.LogError("Can't destroy Transform component of '" + name + "'.");
		}

		static Vector3 scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 inverse(Vector3 v)
		{
			return new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);
		}
	}
}
