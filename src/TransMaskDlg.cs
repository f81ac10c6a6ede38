/*
 * A singleton overlay that moves itself under the scene object named UI when it wakes and starts
 * hidden; Enable and Disable only switch its active state.
 */
using UnityEngine;

public class TransMaskDlg : MonoBehaviour {

    private Canvas canvas;

    private static TransMaskDlg instance;
    public static TransMaskDlg Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        gameObject.transform.SetParent(GameObject.Find("UI").transform);
        Disable();
    }

    void OnEnable()
    {

    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
