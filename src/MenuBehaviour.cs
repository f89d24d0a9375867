using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Selects FirstSelected whenever this menu becomes active.
/// </summary>
public class MenuBehaviour : MonoBehaviour
{
    public GameObject FirstSelected;

	private void OnEnable()
	{
		// Selection waits one frame, because selecting on the enabling frame leaves the button
		// highlighted.
		StartCoroutine(SelectFirstObjectLater());
	}

	public void SelectFirstObject()
	{
		EventSystem.current.SetSelectedGameObject(FirstSelected);
        FirstSelected.GetComponent<Button>().Select();
	}

	IEnumerator SelectFirstObjectLater()
	{
		// We must wait until the next frame to select the button
		// if we don't, the button will stay highlighted yellow.
		yield return null;
		// Clearing the selection first makes re-selecting the same object take effect.
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(FirstSelected);
	}
}
