using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Child of LevelManager. Once every objective is complete it sets off its explosion around the
/// final target, rewards each leftover level ball that ToastLevelBalls flies off, and completes
/// when those flyoffs are done, or after m_max_flyoff_wait seconds at most.
/// </summary>
[RequireComponent(typeof(LevelCelebrationExplosion))]
public class LevelCelebration : MonoBehaviour
{
	#region Events
	public static event Action on_level_celebration_complete_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	int m_num_explosions = 3;
	[SerializeField]
	float m_explosion_delay = 0.5f;
	[SerializeField]
	float m_explosion_spread = 1.5f;
	[SerializeField]
	float m_max_flyoff_wait = 10f;
	/// <summary>
	/// A Celebration_Ball variant, rolled once per leftover level ball.
	/// </summary>
	[SerializeField]
	LootTableEntryData m_ball_loot;
	#endregion

	#region Properties
	public static bool IsPlaying { get; private set; }
	public static int ExplosionsRemaining { get; private set; }
	#endregion

	#region Public Interface
	/// <summary>
	/// Grants one random entry of the loot's table.
	/// </summary>
	public static void grant_loot(LootTableEntryData loot)
	{
		if (loot == null)
			return;

		LootTable.Entry entry = MonoBehaviourSingleton<LootManager>.Instance.get_random_entry(loot);
		if (entry == null)
			return;

		foreach (PlayerResourceChangeData change in entry.PlayerResources)
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(change, PlayerResourceSource.Loot);
	}
	#endregion

	#region Helpers
	IEnumerator celebration_coroutine(Vector3 origin)
	{
		LevelCelebrationExplosion explosion = GetComponent<LevelCelebrationExplosion>();
		ExplosionsRemaining = Mathf.Max(m_num_explosions, 1);
		while (ExplosionsRemaining > 0)
		{
			yield return new WaitForSeconds(m_explosion_delay);

			// Counted down first, so listeners of the last explosion read 0.
			ExplosionsRemaining--;
			explosion.explode(origin + (Vector3)(UnityEngine.Random.insideUnitCircle * m_explosion_spread));
		}

		yield return new WaitForSeconds(m_max_flyoff_wait);
		complete();
	}

	void complete()
	{
		if (!IsPlaying)
			return;

		stop();
		if (on_level_celebration_complete_event != null)
			on_level_celebration_complete_event();
	}

	void stop()
	{
		StopAllCoroutines();
		IsPlaying = false;
		ExplosionsRemaining = 0;
	}

	void on_all_objectives_complete_listener(ObjectiveBase final_objective)
	{
		IsPlaying = true;
		Vector3 origin = (final_objective.DirtyInstigator != null ? final_objective.DirtyInstigator.Center : Vector3.zero);
		StartCoroutine(celebration_coroutine(origin));
	}

	void on_flyoff_screen_level_ball_finished_listener(Vector3 position)
	{
		if (!IsPlaying)
			return;

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.EventCelebrationBall00);
		grant_loot(m_ball_loot);
	}

	void on_celebration_flyoffs_complete_listener()
	{
		complete();
	}

	void on_level_quit_listener(LevelQuitSource source)
	{
		stop();
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
		FlyoffScreenLevelBall.on_flyoff_screen_level_ball_finished_event += on_flyoff_screen_level_ball_finished_listener;
		ToastLevelBalls.on_celebration_flyoffs_complete_event += on_celebration_flyoffs_complete_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
	}

	void OnDestroy()
	{
		LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
		FlyoffScreenLevelBall.on_flyoff_screen_level_ball_finished_event -= on_flyoff_screen_level_ball_finished_listener;
		ToastLevelBalls.on_celebration_flyoffs_complete_event -= on_celebration_flyoffs_complete_listener;
		LevelManager.on_level_quit_event -= on_level_quit_listener;
		stop();
	}
	#endregion
}
