/// <summary>
/// Base of the data kept in a save file; SaveGameSystem stores the concrete type with its values.
/// </summary>
[System.Serializable]
public class SaveGame
{
}
