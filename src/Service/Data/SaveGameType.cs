namespace Service.Data
{
	/// <summary>
	/// The kind of game a savegame holds, written as an int into its meta file.
	/// </summary>
	public enum SaveGameType
	{
		Session,
	}
}
