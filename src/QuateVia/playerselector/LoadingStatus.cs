namespace QuateVia.playerselector
{
	/// <summary>How far the player selector has got in loading the group's players.</summary>
	public enum LoadingStatus
	{
		Loading,
		Loaded,
		FailedFromServer
	}
}
