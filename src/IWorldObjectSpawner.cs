using System.Collections.Generic;

/// <summary>
/// A world object that spawns others from saved spawnable data.
/// </summary>
public interface IWorldObjectSpawner
{
	List<WorldObjectSaveDataSpawnable> SpawnableData { get; }
}
