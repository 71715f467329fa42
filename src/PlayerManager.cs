using System.Collections.Generic;
using System.IO;
using QuateVia.files;
using QuateVia.user;
using QuateVia.ZalnenorTools.serialization;

/// <summary>
/// The player manager's archive: players the current user has put aside, listed in the user's
/// file "ArchivedPlayers" and left out of the player selector.
/// </summary>
public static class PlayerManager
{
	const string ArchivedFileName = "ArchivedPlayers";

	static List<long> archived;

	/// <summary>Forgets the list read, so the next look-up reads the current user's file again.</summary>
	public static void ResetArchivedList()
	{
		archived = null;
	}

	public static bool IsArchived(long playerID)
	{
		if (archived == null)
		{
			FileInfo file = DataStorage.Instance.GetUserGameFile(UserHandler.Instance.CurrentUser.UserID, ArchivedFileName);
			archived = file.Exists ? ZalnenorSerializer.DeserializeBinaryFileAuto<List<long>>(file) : new List<long>();
		}
		return archived.Contains(playerID);
	}
}
