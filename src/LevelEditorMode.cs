/// <summary>
/// Modes a level editor can be in; Invalid (-1) means none.
/// </summary>
public enum LevelEditorMode
{
	Invalid = -1,
	Design = 0,
	Art = 1,
	Enemy = 2,
}
