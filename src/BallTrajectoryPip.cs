/*
 * Moves one preview marker in a loop along the trajectory path and fades it out near the path's
 * end. BallTrajectory calls init once with a start-time offset, then calls set_values whenever the
 * aim changes. Update advances the path and sets the alpha from the fade window.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallTrajectoryPip : MonoBehaviour {
	#region Inspector
	
	[SerializeField] private SpriteRenderer m_sprite_renderer;
	
	#endregion
	
	#region Members
	
	private PathBaseSimple	m_path;
	
	private Transform m_transform;

	private float m_fade_percent_start;
	private float m_fade_percent_end;
	
	#endregion
	
	#region Initialization
	
	public void init(float inital_time) {
		if(this.m_transform == null) {
			this.m_transform = this.transform;
		}
		
		// Each pip gets a fresh looping path with its own time offset, which keeps the pips spaced
		// apart along the same points.
		this.m_path = new PathBaseSimple(PathType.LinearUniform, WrapMode.Loop);
		this.m_path.set_time(inital_time);
	}
	
	#endregion
	
	#region Public properties
	
	public void set_values(List<Vector3> points, float duration, float fade_percent_start, float fade_percent_end, Color color){
		this.m_fade_percent_start = fade_percent_start;
		this.m_fade_percent_end = fade_percent_end;

		this.m_transform.position = this.m_path.set_points(points, duration);
		this.m_sprite_renderer.color = color;
	}
	
	#endregion
	
	#region MonoBehaviour
	
	private void Update() {
		if(this.m_path == null) {
			return;
		}
		
		this.m_transform.position = this.m_path.update(Time.deltaTime);
		
		if(this.m_sprite_renderer != null) {
			float fade_percent = 1;
			
			// Alpha is 1 before the window and 0 at or after its end, and it eases out
			// quadratically in between: with a window of 0.4 to 0.6, RawT 0.5 gives 1 - 0.25 =
			// 0.75.
			if(this.m_path.RawT >= this.m_fade_percent_end) {
				fade_percent = 0;
			}
			else if(this.m_path.RawT > this.m_fade_percent_start) {
				float value = Mathf.Clamp01((this.m_path.RawT - this.m_fade_percent_start) / (this.m_fade_percent_end - this.m_fade_percent_start));
				fade_percent = 1 - (value * value);
			}
			
			// Only the alpha changes here; the RGB tint comes from set_values.
			this.m_sprite_renderer.color = new Color(this.m_sprite_renderer.color.r, this.m_sprite_renderer.color.g, this.m_sprite_renderer.color.b, fade_percent);
		}
	}
	
	#endregion
}
