using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled fly-off: after the show delay it appears at its origin and follows its bezier path
/// from start to end, then finishes and is handed back to FlyoffManager's pool.
/// </summary>
public abstract class FlyoffBase : MonoBehaviour
{
	#region Events
	public static event Action<FlyoffBase> on_dismiss_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField] FlyoffDepth m_depth;
	[SerializeField] protected BezierPath m_bezier;
	[SerializeField] protected Transform m_icon;
	[SerializeField] protected UILabel m_label;
	#endregion

	#region Properties
	public FlyoffDepth Depth { get { return m_depth; } }
	#endregion

	#region Public Methods
	public virtual void play(Choreography.Options options)
	{
		NGUITools.SetActive(this, true);
		StopAllCoroutines();
		StartCoroutine(play_coroutine(options));
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Tells FlyoffManager how long this type flies: the time its path takes.
	/// </summary>
	protected virtual void register()
	{
		MonoBehaviourSingleton<FlyoffManager>.Instance.register_duration(GetType(), m_bezier.Duration);
	}

	protected virtual void on_show()
	{
		NGUITools.SetActive(m_icon, true);
		NGUITools.SetActive(m_label, true);
	}

	/// <summary>
	/// Hides the flyoff and raises the dismiss event; false when it was not flying.
	/// </summary>
	protected virtual bool on_finished()
	{
		if (!gameObject.activeSelf)
		{
			return false;
		}

		NGUITools.SetActive(this, false);
		if (on_dismiss_event != null)
		{
			on_dismiss_event(this);
		}
		return true;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Icon and text stay hidden through the delay. The path moves this whole flyoff.
	/// </summary>
	IEnumerator play_coroutine(Choreography.Options options)
	{
		NGUITools.SetActive(m_icon, false);
		NGUITools.SetActive(m_label, false);

		if (options.ShowDelay > 0f)
		{
			yield return new WaitForSeconds(options.ShowDelay);
		}

		if (options.ChoreographyOrigin != null)
		{
			transform.position = options.ChoreographyOrigin.position;
		}

		if (m_label != null && options.Text != null)
		{
			m_label.text = options.Text;
		}

		on_show();

		// A flyoff runs its whole path.
		BezierPath.Options bezier_options = options.BezierOptions;
		bezier_options.T_Start = 0f;
		bezier_options.T_End = 1f;
		bezier_options.OnFinishedEvent += on_path_finished;
		m_bezier.Target = transform;
		m_bezier.play(bezier_options);
	}

	void on_path_finished()
	{
		on_finished();
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		register();
	}
	#endregion
}
