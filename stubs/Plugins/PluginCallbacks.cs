// Stands in for the native side of the vendor plug-ins calling back into the game (UnitySendMessage):
// each answer a stand-in posts is delivered on the next frame, as the native messages are.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginCallbacks : MonoBehaviour
{
	static PluginCallbacks s_instance;
	List<Action> m_answers = new List<Action>();

	public static void post(Action answer)
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("PluginCallbacks").AddComponent<PluginCallbacks>();
		}
		s_instance.m_answers.Add(answer);
	}

	void Update()
	{
		List<Action> answers = m_answers;
		m_answers = new List<Action>();
		foreach (Action answer in answers)
		{
			answer();
		}
	}
}
