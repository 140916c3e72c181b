/*
 * Spawns one extra ball per configured angle range, each launched at a random angle within its
 * range.
 */
using UnityEngine;

public class PowerUpMultiBall : PowerUpBase   
{
    [SerializeField]
    private AngleDefinition[] m_angles;

    public override PlayerResourceType PlayerResourceType
    {
        get { return PlayerResourceType.PowerUpMultiBall; }
    }

    protected override bool on_activate()
    {
        for (int i = 0; i < m_angles.Length; ++i)
        {
            float angle = Random.Range(m_angles[i].MinAngle, m_angles[i].MaxAngle);
            float angle_rad = angle * Mathf.Deg2Rad;

            // The negated cosine flips the x axis: 0 degrees points left, 90 straight up and 180
            // right, and 45 gives about (-0.71, 0.71).
            Vector2 direction_vec = new Vector2(
                -Mathf.Cos(angle_rad),
                Mathf.Sin(angle_rad)
            );

            BallManager.Instance.spawn_new_ball(direction_vec);
        }

        // An empty angle array spawns nothing but still reports success.
        return true;
    }

    [System.Serializable]
    private class AngleDefinition
    {
        [Range(0f, 180f)]
        [SerializeField]
        private float m_min_angle;

        [Range(0f, 180f)]
        [SerializeField]
        private float m_max_angle;

        public float MinAngle
        {
            get { return m_min_angle; }
        }

        public float MaxAngle
        {
            get { return m_max_angle; }
        }
    }
}
