// Stands in for the SponsorPay (Fyber) plug-in's scene object, which holds the one plug-in instance
// the game talks to; it is made on first use and goes with the scene.
using UnityEngine;

namespace SponsorPay
{
	public class SponsorPayPluginMonoBehaviour : MonoBehaviour
	{
		static SponsorPayPluginMonoBehaviour s_instance;
		SponsorPayPlugin m_plugin = new SponsorPayPlugin();

		public static SponsorPayPlugin PluginInstance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new GameObject("SponsorPayPlugin").AddComponent<SponsorPayPluginMonoBehaviour>();
				}
				return s_instance.m_plugin;
			}
		}
	}
}
