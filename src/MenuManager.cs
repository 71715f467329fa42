using System;
using System.Collections.Generic;
using QuateVia.ui.menus;
using UnityEngine;

/// <summary>
/// Opens the menus over the running module: each menu is a prefab under Resources/Menus, opened
/// by name on top of the previous one and closed back to it.
/// </summary>
public class MenuManager : MonoBehaviour
{
	const string MenusPath = "Menus/";

	static MenuManager instance;

	readonly List<GameObject> openMenus = new List<GameObject>();

	/// <summary>Called with the first menu opened over the module.</summary>
	public event Action<GameObject> OnEnteringMenusListener;
	/// <summary>Called with the last menu closed.</summary>
	public event Action<GameObject> OnLeavingMenusListener;
	/// <summary>Called with true before and false after a feedback screenshot.</summary>
	public event Action<bool> OnTakeFeedbackScreenshot;

	/// <summary>The menu manager of the first scene; made when there is none.</summary>
	public static MenuManager Instance
	{
		get
		{
			if (!instance) new GameObject("MenuManager").AddComponent<MenuManager>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>Opens the named menu over the current one; onOpened gets it before it shows.
	/// Returns the menu, or null when there is no such prefab.</summary>
	public GameObject SwitchMenu(string menuName, Action<GameObject> onOpened = null)
	{
		GameObject prefab = Resources.Load<GameObject>(MenusPath + menuName);
		if (prefab == null)
		{
			Debug.LogError("No menu " + menuName);
			return null;
		}
		if (openMenus.Count > 0) openMenus[openMenus.Count - 1].SetActive(false);
		GameObject menu = Instantiate(prefab, transform);
		menu.name = menuName;
		openMenus.Add(menu);
		onOpened?.Invoke(menu);
		Show(menu);
		if (openMenus.Count == 1) OnEnteringMenusListener?.Invoke(menu);
		return menu;
	}

	/// <summary>Closes the top menu and shows again the one it covered, if any. A covered menu is
	/// hidden, so a menu going back from its own OnHideMenu closes only itself.</summary>
	public void BackToPreviousMenu()
	{
		if (openMenus.Count == 0 || !openMenus[openMenus.Count - 1].activeSelf) return;
		GameObject menu = openMenus[openMenus.Count - 1];
		openMenus.RemoveAt(openMenus.Count - 1);
		Hide(menu);
		Destroy(menu);
		if (openMenus.Count > 0) openMenus[openMenus.Count - 1].SetActive(true);
		else OnLeavingMenusListener?.Invoke(menu);
	}

	public bool InMenus()
	{
		return openMenus.Count > 0;
	}

	/// <summary>Shows an error with an OK button; onClosed runs when it is closed.</summary>
	public void ShowErrorDialog(string title, string message, Action onClosed = null)
	{
		Debug.LogWarning("Error dialog: " + title + " " + message);
		ShowDialog("ErrorDialog", title, message, ok => onClosed?.Invoke());
	}

	/// <summary>Asks a yes/no question; answered gets true for yes.</summary>
	public void ShowConfirmDialog(string title, string message, Action<bool> answered)
	{
		Debug.Log("Confirm dialog: " + title + " " + message);
		ShowDialog("ConfirmDialog", title, message, answered);
	}

	void ShowDialog(string menuName, string title, string message, Action<bool> answered)
	{
		SwitchMenu(menuName, m => m.GetComponent<MessageDialog>().Init(title, message, answered));
	}

	static void Hide(GameObject menu)
	{
		foreach (BaseMenu m in menu.GetComponents<BaseMenu>()) m.OnHideMenu();
		menu.SetActive(false);
	}

	static void Show(GameObject menu)
	{
		menu.SetActive(true);
		foreach (BaseMenu m in menu.GetComponents<BaseMenu>()) m.OnShowMenu();
	}
}
