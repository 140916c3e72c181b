/*
 * Holds a 3D icon made by parenting a given object under this transform, and spins it about its
 * local Y axis by a fixed number of degrees each frame. init first destroys any previous children
 * through clear, which also caches the transform that Update needs.
 */
using UnityEngine;

public class WidgetIcon3D : MonoBehaviour
{
    #region Inspector
    [SerializeField] float m_rotation_speed;
    #endregion

    Transform m_transform;
    
    #region Properties
    public float RotationSpeed
    {
        get
        {
            return m_rotation_speed;
        }
        set
        {
            m_rotation_speed = value;
        }
    }
    #endregion

    #region Methods
    public void init(GameObject obj)
    {
        clear();

        if (obj == null)
            return ;

        GameHelper.add_child_to_parent(obj.transform, m_transform, false);
        NGUITools.SetLayer(obj, obj.layer);
        SpriteRenderer[] renderers = obj.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers)
        {
            // Lowers each sprite renderer's sorting order by the renderer count plus one; with 3
            // renderers every order drops by 4, keeping their relative order.
            r.sortingOrder -= renderers.Length + 1;
        }
    }

    public void clear()
    {
        if (m_transform == null)
            m_transform = transform;
        
        foreach (Transform child in m_transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }
    #endregion

    void Update()
    {
        // Nothing rotates until clear has cached the transform; the speed is applied per frame
        // without deltaTime.
        if (m_transform != null && m_rotation_speed != 0f)
            m_transform.Rotate(0f, m_rotation_speed, 0f);
    }
}
