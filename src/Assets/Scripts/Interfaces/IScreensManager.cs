/*
 * Contract for setting a screen GameObject on or off and listing screens.
 */
using UnityEngine;

public interface IScreensManager
{
	void SetScreen(GameObject screen, bool value = true);

	GameObject GetCurrentScreen();

	GameObject[] GetAllScreens();
}
