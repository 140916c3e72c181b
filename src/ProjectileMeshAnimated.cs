/*
 * Projectile built around an animated mesh. On spawn it starts the travel animation when the mesh,
 * its Animation and the travel controller are all set. It can carry one other animated mesh by
 * reparenting it under an attach point. It remembers that mesh's old parent so reset can give the
 * mesh back before the projectile is pooled. Outside code can enable, disable or turn the collider
 * into a trigger.
 */
using UnityEngine;

public class ProjectileMeshAnimated : ProjectileBase
{
    [SerializeField]
    protected MeshAnimated m_mesh = null;
    [SerializeField]
    private AnimationControllerSimple m_animation_travel = null;
    [SerializeField]
    private Transform m_mesh_attach_transform = null;
    [SerializeField]
    private float m_out_of_bounds_offset = default(float);

    private MeshAnimated m_mesh_attached = null;
    private Transform m_mesh_attached_parent = null;

    // public
    public override void on_spawned(ProjectileSpawnPayload payload)
    {
        base.on_spawned(payload);
        if (m_mesh == null)
        {
            return;
        }
        if (m_mesh.Animation == null)
        {
            return;
        }
        if (m_animation_travel == null)
        {
            return;
        }
        m_animation_travel.play_animation(m_mesh.Animation);
    }

    public override void reset()
    {
        // The carried mesh is handed back before the base reset, so a pooled projectile does not
        // keep another object's mesh.
        dettach_mesh();
        m_mesh_attached = null;
        m_mesh_attached_parent = null;
        base.reset();
    }

    public void toggle_collider_is_trigger(bool on_off)
    {
        Collider.isTrigger = on_off;
    }

    public void toggle_collider_enable(bool on_off)
    {
        Collider.enabled = on_off;
    }

    public void attach_mesh(MeshAnimated mesh_to_attach)
    {
        // Attaching the mesh already carried does nothing.
        if (m_mesh_attached == mesh_to_attach)
        {
            return;
        }
        if (!attach_mesh_prep(mesh_to_attach))
        {
            return;
        }
        // worldPositionStays is false, so the mesh keeps its local position, rotation and scale
        // and is placed relative to the attach point.
        mesh_to_attach.Transform.SetParent(m_mesh_attach_transform, false);
    }

    // protected

    protected override void compute_out_of_bound_limits(float offset)
    {
        // Subtracting the serialized offset widens the out-of-bounds limits beyond the level
        // edges, as in ProjectileIceBlock.
        base.compute_out_of_bound_limits(offset - m_out_of_bounds_offset);
    }

    // private

    private bool attach_mesh_prep(MeshAnimated mesh_to_attach)
    {
        // A mesh without a parent is refused, since there would be nowhere to return it; any mesh
        // already carried is given back first.
        if (mesh_to_attach == null || mesh_to_attach.transform.parent == null)
        {
            return false;
        }
        dettach_mesh();
        m_mesh_attached = mesh_to_attach;
        m_mesh_attached_parent = mesh_to_attach.transform.parent;
        return true;
    }

    /// <summary>
    /// Puts the carried mesh back under its recorded parent, keeping its local pose, then forgets
    /// both references.
    /// </summary>
    private void dettach_mesh()
    {
        if (m_mesh_attached == null || m_mesh_attached_parent == null)
        {
            return;
        }
        m_mesh_attached.Transform.SetParent(m_mesh_attached_parent, false);
        m_mesh_attached = null;
        m_mesh_attached_parent = null;
    }
}
