/*
 * Base of every dialog. Show activates the dialog's object, Hide deactivates it, and Close is the
 * player's dismissal: it hides the dialog and opens nothing else.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
