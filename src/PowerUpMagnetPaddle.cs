/*
 * Activation sets the singleton paddle's IsMagnetic flag and reports success; this class never
 * clears it.
 */
using UnityEngine;

public class PowerUpMagnetPaddle : PowerUpBase
{
    public override PlayerResourceType PlayerResourceType
    {
        get { return PlayerResourceType.PowerUpMagnetPaddle; }
    }

    protected override bool on_activate()
    {
        Paddle.Instance.IsMagnetic = true;
        return true;
    }
}
