/*
 * Holds name-and-sprite symbol definitions as an asset; GetItem returns the first entry whose name
 * matches by EqualsIgnoreCase, or logs an error and returns null.
 */
using System;
using UnityEngine;

[Serializable]
public class TempleGameItemDef
{
	public string name;
	public Sprite sprite;
}

[CreateAssetMenu(menuName = "TempleGame/Item Collection")]
public class TempleGameItemCollection : ScriptableObject
{
	public TempleGameItemDef[] items;

	public TempleGameItemDef GetItem(string name)
	{
		foreach (TempleGameItemDef it in items)
		{
			if (it.name.EqualsIgnoreCase(name)) { return it; }
		}

		Debug.LogError("Didn't find temple item named '" + name + "'!");
		return null;
	}

}
