/*
 * Inspector-configured tween of one float material property. A coroutine blends from the start
 * value to the end value over Duration seconds, shaped by Curve.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MaterialPropertyFloatInterpolationData
{
    [SerializeField] private string m_property_name = null;
    [SerializeField] private float m_start_value = 0.0f;
    [SerializeField] private float m_end_value = 0.0f;
    [SerializeField] private float m_duration = 0.0f;
    [SerializeField] private AnimationCurve m_curve = null;

    public string PropertyName { get { return m_property_name; } }
    public float StartValue { get { return m_start_value; } }
    public float EndValue { get { return m_end_value; } }
    public float Duration { get { return m_duration; } }
    public AnimationCurve Curve { get { return m_curve; } }

    public IEnumerator interpolate_coroutine(Material target)
    {
        // A null target or a non-positive duration exits at once and leaves the property
        // unchanged.
        if (null == target)
        {
            yield break;
        }

        if (Duration <= 0.0f)
        {
            yield break;
        }

        float time = 0.0f;
        float t = 0.0f;
        // Curve.Evaluate is called with t only while t < 1, so the end value is written after the
        // loop. Time does not advance while the world is paused.
        while (t < 1.0f)
        {
            if (!Main.IsWorldPaused)
            {
                // Unity's == reports a destroyed Material as null, so the tween stops if the
                // material goes away mid-run.
                if (null == target)
                {
                    yield break;
                }

                // The value is written before time advances, so the first frame applies
                // Curve.Evaluate(0).
                target.SetFloat(PropertyName, Mathf.Lerp(StartValue, EndValue, Curve.Evaluate(t)));

                time += Time.deltaTime;
                t = time / Duration;
            }
            // Each loop pass lasts one frame, including paused frames that change nothing.
            yield return new WaitForEndOfFrame();
        }

        if (null != target)
        {
            target.SetFloat(PropertyName, Mathf.Lerp(StartValue, EndValue, Curve.Evaluate(1.0f)));
        }
    }
}
