/*
 * A brick that takes damage only from hits whose normal is not within 85 degrees of its configured
 * direction; other hits spawn an anisotropic impact effect instead. can_be_damaged first applies
 * the base brick's rules and then compares the hit normal with the direction. apply_damage uses
 * that same check to choose between the effect and the base damage. Loaded save data sets the
 * direction.
 */
using UnityEngine;

public class WorldObjectAnisotropic : WorldObjectBrick
{
    public enum Direction
    {
        Down,
        Up,
        Left,
        Right
    };

    const float DAMAGE_ANGLE_THRESHOLD = 85.0f; // in degrees

    [SerializeField]
    private Direction m_anisotropic_direction = Direction.Down;

    public override WorldObjectType WorldObjectType { get { return WorldObjectType.Anisotropic; } }
    public Direction AnisotropicDirection { get { return m_anisotropic_direction; } }

    public override bool can_be_damaged(DamageEventData damage_event_data)
    {
        if (!base.can_be_damaged(damage_event_data))
        {
            return false;
        }
        else if (!damage_event_data.Normal.HasValue)
        {
            // Without a normal there is nothing to compare with the direction, so the hit counts
            // as damaging.
            return true;
        }

        // An enum value not listed below leaves the zero vector, whose dot product of 0 always
        // passes the test.
        Vector2 direction = Vector2.zero;
        switch (m_anisotropic_direction)
        {
            case Direction.Down:
                direction = -Vector2.up;
                break;

            case Direction.Up:
                direction = Vector2.up;
                break;

            case Direction.Left:
                direction = -Vector2.right;
                break;

            case Direction.Right:
                direction = Vector2.right;
                break;
        }

        // cos(85°) is about 0.087. With Down, a normal of (0,-1) gives a dot of 1 and is blocked,
        // while (1,0) gives 0 and (0,1) gives -1, so both of those damage the brick.
        float threshold = Mathf.Cos(Mathf.Deg2Rad * DAMAGE_ANGLE_THRESHOLD);
        return Vector2.Dot(damage_event_data.Normal.Value, direction) <= threshold;
    }

    public override void apply_damage(DamageEventData damage_event_data)
    {
        if (!can_be_damaged(damage_event_data))
        {
            MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectImpactType.Anisotropic, Position);
        }
        else
        {
            base.apply_damage(damage_event_data);
        }
    }

    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        m_anisotropic_direction = data.AnisotropicDirection;
        return true;
    }
}
