/*
 * An activatable air jet whose activation only raises the shared event.
 */
using UnityEngine;

public class WorldObjectAirJet : WorldObjectActive
{
    public override WorldObjectType WorldObjectType { get { return WorldObjectType.AirJet; } }

    protected override void on_activate()
    {
    }
}
