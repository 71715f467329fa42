using QuateVia.ui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the game's modules: the component at the root of each module scene (login, player
/// selector, level selector, a mini-game...).
/// </summary>
public abstract class GameModule : MonoBehaviour
{
	/// <summary>The button that leaves the module.</summary>
	public Button exitButton;

	/// <summary>Leaves the module; true when the module handled it.</summary>
	public virtual bool ExitModule()
	{
		return false;
	}

	/// <summary>The module's developer cheat; none by default.</summary>
	public virtual void ProcessModuleCheat()
	{
	}

	/// <summary>Makes the scene's buttons unclickable, e.g. while the game exits.</summary>
	protected void DisableGUIButtons()
	{
		GUIHandler.DisabledUIObjects = true;
		foreach (Button button in FindObjectsOfType<Button>()) button.interactable = false;
	}

	/// <summary>The active module of the given type, or null.</summary>
	public static T FindModule<T>() where T : GameModule
	{
		return FindObjectOfType<T>();
	}
}
