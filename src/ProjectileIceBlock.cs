/*
 * Ice block projectile whose collider stays off in flight, so it hits nothing while travelling.
 * When homing reaches the target, it plays a landing animation. After the animation it turns the
 * collider on, spawns an impact effect, turns the collider off again after at most 0.1 s, and asks
 * ProjectileManager to pool it when the effect's lifespan ends. If the animation or effect is
 * missing, it is pooled at once.
 */
using System;
using UnityEngine;

public class ProjectileIceBlock : ProjectileBase
{
    [SerializeField]
    private Animation m_animation = null;
    [SerializeField]
    private AnimationControllerSimple m_animation_landing = null;
    [SerializeField]
    private VisualEffectMiscellaneousType m_visual_effect_impact = VisualEffectMiscellaneousType.Invalid;
    [SerializeField]
    private float m_out_of_bounds_offset = default(float);

    // public
    public override void on_spawned(ProjectileSpawnPayload payload)
    {
        base.on_spawned(payload);
        Collider.enabled = false;
    }

    // protected

    protected override void on_target_reached()
    {
        base.on_target_reached();
        play_animation(m_animation_landing, ice_block_land_finished);
    }

    protected override void compute_out_of_bound_limits(float offset)
    {
        // Subtracting the serialized offset widens the limits: with a radius of 0.5 and an offset
        // of 2, each limit sits 1.5 units past the level edge.
        base.compute_out_of_bound_limits(offset - m_out_of_bounds_offset);
    }

    // private

    private void ice_block_land_finished()
    {
        Collider.enabled = true;
        var visual_effect = MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_impact, m_transform.position);
        if (visual_effect == null)
        {
            destroy_projectile();
            return;
        }
        // The collider stays on for 0.1 s, or for the effect lifespan if that is shorter. A
        // lifespan of 0.5 gives 0.1 s of contact and pooling at 0.5 s; a lifespan of 0.05 ends
        // both at 0.05 s.
        var on_duration = Mathf.Min(0.1f, visual_effect.LifeSpan);
        GameHelper.wait_while_paused(this,
            delegate
            {
                Collider.enabled = false;
            },
            on_duration);
        GameHelper.wait_while_paused(this, destroy_projectile, visual_effect.LifeSpan);
    }

    private void play_animation(AnimationControllerSimple animation_to_play, Action action)
    {
        if (m_animation == null)
        {
            destroy_projectile();
            return;
        }
        if (animation_to_play == null)
        {
            destroy_projectile();
            return;
        }
        var animation_length = animation_to_play.AnimationClipLength;
        // A clip length of zero or less counts as a missing animation and pools the projectile
        // without landing.
        if (animation_length <= 0f)
        {
            destroy_projectile();
            return;
        }
        animation_to_play.play_animation(m_animation);
        GameHelper.wait_while_paused(this, action, animation_length);
    }

    private void destroy_projectile()
    {
        // ProjectileManager.destroy ignores projectiles it no longer tracks, so a second call
        // after pooling does nothing.
        MonoBehaviourSingleton<ProjectileManager>.Instance.destroy(this);
    }
}
