/*
 * A single pooled meteor that drops diagonally onto one grid cell, deals one point of damage to
 * whatever occupies it, and returns itself to the pool. spawn places it up and to the right of the
 * cell and starts a coroutine that moves it in. The static NumActiveMeteors counter rises on each
 * spawn and falls when a meteor lands or a level quit catches it in flight, which lets the storm
 * wait for every meteor.
 */
using UnityEngine;
using System.Collections;

public class PowerUpMeteor : MonoBehaviour, IPoolResource
{
    [SerializeField]
    private float m_camera_shake_intensity;

    [SerializeField]
    private float m_camera_shake_duration;

    private Transform m_transform;

    public static int NumActiveMeteors { get; private set; }

    public float spawn(Cell target_cell, float speed)
    {
        // A non-positive speed sends the meteor straight back to the pool and returns 0, which the
        // caller treats as no launch.
        if (speed <= 0f)
        {
            ResourceManager.Instance.return_to_pool(this);
            return 0f;
        }

        // Converts the top-right screen corner to world space; the smaller of its x and y is used
        // for both axes, so the meteor starts on a 45-degree line from the cell.
        Vector3 world_space = Camera.main.ScreenToWorldPoint(
            new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight)
        );

        float max_world_space = Mathf.Min(world_space.x, world_space.y);

        Vector3 new_position = target_cell.Position + new Vector3(
            max_world_space,
            max_world_space,
            m_transform.position.z
        );

        m_transform.position = new_position;
        // Travel time is distance over speed: an offset of 5 on both axes at speed 2 gives about
        // 7.07 / 2 ≈ 3.54 seconds, when depth adds nothing.
        float duration = Vector3.Distance(m_transform.position, target_cell.Position) / speed;

        gameObject.SetActive(true);
        StartCoroutine(fall_to_target_coroutine(target_cell, duration));

        ++NumActiveMeteors;

        return duration;
    }

    public int ResourceID { get; set; }

    private IEnumerator fall_to_target_coroutine(Cell target_cell, float duration)
    {
        Vector3 target_position = target_cell.Position;
        target_position.z = m_transform.position.z;

        yield return StartCoroutine(GameHelper.lerp_position_coroutine(m_transform, m_transform.position, target_position, duration));

        gameObject.SetActive(false);
        ResourceManager.Instance.return_to_pool(this);

        MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(
            VisualEffectImpactType.Meteor, m_transform.position
        );

        if (target_cell.WorldObject != null)
        {
            DamageEventData damage_event_data = new DamageEventData()
            {
                Culprit = this,
                Amount = 1,
            };

            target_cell.WorldObject.apply_damage(damage_event_data);
        }

        CameraShaker.Instance.shake(m_camera_shake_intensity, m_camera_shake_duration);
        // A quit stops this coroutine before it gets here, so the quit handler counts that meteor
        // off.
        NumActiveMeteors--;
    }

    private void on_level_quit_listener(LevelQuitSource source)
    {
        StopAllCoroutines();

        if (gameObject.activeSelf)
        {
            NumActiveMeteors--;
            gameObject.SetActive(false);
            ResourceManager.Instance.return_to_pool(this);
        }
    }

    private void Awake()
    {
        m_transform = transform;

        LevelManager.on_level_quit_event += on_level_quit_listener;
    }
}
