/*
 * Drives the map hero's animations: a walking cross-fade when a path starts, random idles when it
 * ends, and a celebration whose clip length is returned so callers can wait on it. Walking and
 * celebrating both stop the random idles first.
 */
using UnityEngine;

public class WidgetMapHero : MonoBehaviour
{
    #region Inspector
    [SerializeField] Animation       m_animation;
    [SerializeField] AnimationClip   m_clip_celebration;
    [SerializeField] AnimationClip   m_clip_walking;
    [SerializeField] AnimationRandom m_random_idle;
    #endregion

    #region Properties
    /// <summary>
    /// True while the celebration clip plays; WidgetMapScrollable waits on it before moving the
    /// hero.
    /// </summary>
    public bool IsCelebrating
    {
        get
        {
            return m_animation.IsPlaying(m_clip_celebration.name);
        }
    }
    #endregion

    #region Event Handling
    public void on_path_start()
    {
        m_random_idle.stop();
        m_animation.CrossFade(m_clip_walking.name);
    }

    public void on_path_finished_listener()
    {
        m_random_idle.play_random_animation();
    }
    #endregion

    #region Methods
    public float celebrate()
    {
        gameObject.SetActive(true);

        m_random_idle.stop();
        m_animation.CrossFade(m_clip_celebration.name);
        return m_clip_celebration.length;
    }
    #endregion
}
