/*
 * Toggles a backdrop Image. OnDialogOpened turns it on, OnDialogClosed turns it off, and any
 * finished scene load turns it off too. The scene hook is held only while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DialogOverlay : MonoBehaviour {
	Image overlay;
	// Use this for initialization
	void Awake() {
		overlay = GetComponent<Image>();
	}

	void Start() {
	}

	void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}
	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		// Each newly loaded scene starts with the backdrop hidden.
		overlay.enabled = false;
	}

	private void OnDialogOpened() {
		overlay.enabled = true;
	}

	private void OnDialogClosed() {
		overlay.enabled = false;
	}

	private void OnDestroy() {
	}
}
