/*
 * Caches Unity layer indices, each looked up by name with LayerMask.NameToLayer the first time its
 * property is read. Every property follows the same pattern: a static field starts at -1, meaning
 * not looked up yet, and is filled on first access. NameToLayer also returns -1 for a name missing
 * from the project's layer settings. Such a property therefore repeats the lookup on every access
 * and keeps returning -1, which is not a valid layer index.
 */
using UnityEngine;

public static class LayerDefinitions
{
    /// <summary>
    /// -1 doubles as the "not looked up" marker and as NameToLayer's result for an unknown name.
    /// </summary>
    private static int s_layer_ui_lower         = -1;
    private static int s_layer_ui_upper         = -1;
    private static int s_layer_touch_input      = -1;
    private static int s_layer_tutorial         = -1;
    private static int s_layer_world_object     = -1;
	private static int s_layer_world_bounds     = -1;
    private static int s_layer_ball             = -1;
    private static int s_layer_paddle           = -1;
    private static int s_layer_fail_zone        = -1;
    private static int s_layer_automation       = -1;
    private static int s_layer_loot             = -1;
    private static int s_layer_projectile       = -1;
    private static int s_layer_paddle_projectile = -1;

    public static int UILower
    {
        get
        {
            // Once a real index is cached, later reads skip the name lookup entirely.
            if (-1 == s_layer_ui_lower)
            {
                s_layer_ui_lower = LayerMask.NameToLayer("UILower");
            }
            return s_layer_ui_lower;
        }
    }

    public static int UIUpper
    {
        get
        {
            if (-1 == s_layer_ui_upper)
            {
                s_layer_ui_upper = LayerMask.NameToLayer("UIUpper");
            }
            return s_layer_ui_upper;
        }
    }

    public static int TouchInput
    {
        get
        {
            if (-1 == s_layer_touch_input)
            {
                s_layer_touch_input = LayerMask.NameToLayer("TouchInput");
            }
            return s_layer_touch_input;
        }
    }

    public static int Tutorial
    {
        get
        {
            if (-1 == s_layer_tutorial)
            {
                s_layer_tutorial = LayerMask.NameToLayer("Tutorial");
            }
            return s_layer_tutorial;
        }
    }

    public static int WorldObject
    {
        get
        {
            if (-1 == s_layer_world_object)
            {
                s_layer_world_object = LayerMask.NameToLayer("WorldObject");
            }
            return s_layer_world_object;
        }
    }

    public static int WorldBounds
    {
        get
        {
            if (-1 == s_layer_world_bounds)
            {
                s_layer_world_bounds = LayerMask.NameToLayer("WorldBounds");
            }
            return s_layer_world_bounds;
        }
    }

    public static int Ball
    {
        get
        {
            if (-1 == s_layer_ball)
            {
                // The string must match the layer name in the project exactly, since the lookup is
                // by name.
                s_layer_ball = LayerMask.NameToLayer("Ball");
            }
            return s_layer_ball;
        }
    }

    public static int Paddle
    {
        get
        {
            if (-1 == s_layer_paddle)
            {
                s_layer_paddle = LayerMask.NameToLayer("Paddle");
            }
            return s_layer_paddle;
        }
    }

    public static int FailZone
    {
        get
        {
            if (-1 == s_layer_fail_zone)
            {
                s_layer_fail_zone = LayerMask.NameToLayer("FailZone");
            }
            return s_layer_fail_zone;
        }
    }

    public static int Automation
    {
        get
        {
            if (-1 == s_layer_automation)
            {
                s_layer_automation = LayerMask.NameToLayer("Automation");
            }
            return s_layer_automation;
        }
    }

    public static int Loot
    {
        get
        {
            if (-1 == s_layer_loot)
            {
                s_layer_loot = LayerMask.NameToLayer("Loot");
            }
            return s_layer_loot;
        }
    }

	public static int Projectile
	{
		get
		{
			if(-1 == s_layer_projectile)
			{
				// Follows the same lazy pattern as the other layers. Only the indentation differs.
				s_layer_projectile = LayerMask.NameToLayer("Projectile");
			}
			return s_layer_projectile;
		}
	}

    public static int PaddleProjectile
    {
        get
        {
            if (-1 == s_layer_paddle_projectile)
            {
                // This is the last cached layer. A new layer would need its own -1 field and a
                // property in this same shape.
                s_layer_paddle_projectile = LayerMask.NameToLayer("PaddleProjectile");
            }
            return s_layer_paddle_projectile;
        }
    }
}
