// Stands in for UnityEngine.LayerMask: a bit mask of layers, and the project's layer names
// (Unity keeps them in the project settings): the built-in layers, then the game's from 8 on.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] s_layer_names = new string[]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"UILower", "UIUpper", "TouchInput", "Tutorial", "WorldObject", "WorldBounds", "Ball", "Paddle",
			"FailZone", "Automation", "Loot", "Projectile", "PaddleProjectile",
		};

		private int m_mask;

		public static int NameToLayer(string layer_name)
		{
			return string.IsNullOrEmpty(layer_name) ? -1 : Array.IndexOf(s_layer_names, layer_name);
		}

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int mask)
		{
			LayerMask result = new LayerMask();
			result.m_mask = mask;
			return result;
		}
	}
}
