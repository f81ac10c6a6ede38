/*
 * Full-screen loading mask with a spinning image. It is placed under the "UI" object and shown or
 * hidden through Enable and Disable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MaskDlg : MonoBehaviour
{
	Canvas canvas;

    public Image image;

	private static MaskDlg instance;

	public static MaskDlg Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake() 
	{ 
		transform.SetParent(GameObject.Find("UI").transform);
        
		instance = this;

		canvas = this.gameObject.GetComponentInChildren<Canvas>();
		canvas.worldCamera = Camera.main;

		// Starts hidden; callers show it with Enable.
		this.Disable();
	}

	 void Start() {


	}
	
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each activation points the canvas at the current main camera and starts an endless linear
	/// spin. iTween's RotateBy counts z in full turns, so -1 is one turn every 2.4 seconds.
	/// </summary>
	void OnEnable()
	{
		if (canvas != null)
		{
			canvas.worldCamera = Camera.main;
		}

        Hashtable ht = new Hashtable();
        ht.Add("z", -1);
        ht.Add("time", 2.4);
        ht.Add("easeType", iTween.EaseType.linear);
        ht.Add("loopType", "loop");
        iTween.RotateBy(image.gameObject, ht);
    }

	void OnDisable()
	{
			
	}
}
