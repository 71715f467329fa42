/*
 * Compares Transforms by one chosen field of their PlayerManagerElement component, so entries can
 * be sorted by name, times, correct percentage or alerts, ascending or reversed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//This is used for sorting the player manager
class PlayerManagerComparison : IComparer<Transform>
{
	private PlayerManagerSort.SortField field;
	/// <summary>
	/// Multiplies every comparison result, so 1 keeps ascending order and -1 reverses it.
	/// </summary>
	private int direction;

	public PlayerManagerComparison(PlayerManagerSort.SortField field, int direction)
	{
		this.field = field;
		this.direction = direction;
	}

	public int Compare(Transform item1, Transform item2)
	{
		PlayerManagerElement element1 = item1.GetComponent<PlayerManagerElement>();
		PlayerManagerElement element2 = item2.GetComponent<PlayerManagerElement>();
		// A Transform without the component counts as equal to anything, so where it lands is left
		// to the sort.
		if(element1 == null || element2 == null)
		{
			return 0;
		}
		switch(field)
		{
		// With None or an unlisted field, every pair is equal and the order is left to the sort.
		case PlayerManagerSort.SortField.None:
		default:
			return 0;

		case PlayerManagerSort.SortField.PlayerName:
			return element1.playerName.CompareTo(element2.playerName) * direction;

		case PlayerManagerSort.SortField.PlayTime:
			return element1.levelTimeValue.CompareTo(element2.levelTimeValue) * direction;
		case PlayerManagerSort.SortField.CreationDate:
			return element1.createdTimeValue.CompareTo(element2.createdTimeValue) * direction;
		case PlayerManagerSort.SortField.LastPlayedDate:
			return element1.lastPlayedTimeValue.CompareTo(element2.lastPlayedTimeValue) * direction;
		case PlayerManagerSort.SortField.TotalCorrectPercentage:
			return element1.totalCorrectPercentage.CompareTo(element2.totalCorrectPercentage) * direction;
		case PlayerManagerSort.SortField.AlertLevel:
			// Equal levels fall back to alert count, so with direction 1, level 2 with count 3
			// sorts before level 2 with count 5.
			if(element1.AlertLevel == element2.AlertLevel)
			{
				return element1.AlertCount.CompareTo(element2.AlertCount) * direction;
			}
			return element1.AlertLevel.CompareTo(element2.AlertLevel) * direction;
		}
	}
}
