/*
 * Plays a looping tutorial animation: a hand glides between letters on the game's pan while the
 * connecting lines fade in and out. Start reads the letter positions, builds the path for the
 * current TutorialProgress and starts a chain of iTween callbacks on this object. The chain runs
 * LineEmerge, HandEmerge, HandMove, optionally HandMoveStep2, then HandVanish and LineVanish, and
 * returns to LineEmerge, so it never ends by itself. ShowStepTwo switches the panels and masks,
 * sets progress to 1 and restarts the chain on the longer path.
 */
using System.Collections;
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

public class Tutorial1 : MonoBehaviour
{
    /// <summary>
    /// Awake takes entries 0 and 1 as lineRenderer1 and lineRenderer2, so the canvas needs at least
    /// two child LineRenderers. The alpha tweens run on lineRenderer1's object but recolour every
    /// entry.
    /// </summary>
    private LineRenderer[] lineRenderers;
    private LineRenderer lineRenderer1;
    private LineRenderer lineRenderer2;
    private GameObject pan;
    private float interval;
    private bool play;

    public GameObject info1;
    public GameObject info2;
    public GameObject hand;

    public GameObject mask1;
    public GameObject mask2;

    private bool playing;
    private float t1, t2;
    /// <summary>
    /// Hand path: points[0] is where the hand appears and points[1] is its first move target.
    /// points[2] is the second target, used only once progress is above zero.
    /// </summary>
    public Vector3[] points;

        private static Tutorial1 instance;
    public static Tutorial1 Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
        play = true;
        lineRenderers = gameObject.GetComponentsInChildren<LineRenderer>();
        lineRenderer1 = lineRenderers[0];
        lineRenderer2 = lineRenderers[1];
        UpdateCamera();
    }
    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }
    void Start()
    {
        // Letter positions come from children of this CenterPoint named by their letter, so the
        // pan must hold U, P and C.
        pan = GameLogic.instance.transform.Find("Pan").Find("CenterPoint").gameObject;

        WordRegion.Instance.GetRegion("UP", mask1);
        WordRegion.Instance.GetRegion("CUP", mask2);

        foreach (LineRenderer line in lineRenderers)
        {
            // The lines start fully transparent so that the first LineEmerge fades them in from
            // zero.
            line.material.color = new Color (1, 1, 1, 0);
        }
        CheckStep();
        playing = true;
        // ShowStepTwo already starts the chain. The LineEmerge call below restarts it, and only
        // one chain keeps running because LineEmerge stops the running tweens first.
        if (UserData.Instance.GetService().TutorialProgress > 0)
        {
            ShowStepTwo();
        }
        LineEmerge();
    }
    void OnEnable()
    {
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
    }

    /// <summary>
    /// Builds the hand path and line positions from TutorialProgress. At 0 the order is U, P, C and
    /// only the first renderer is placed. Otherwise the order is C, U, P and both renderers are
    /// placed.
    /// </summary>
    private void CheckStep()
    {
        if (UserData.Instance.GetService().TutorialProgress == 0)
        {
            points = new Vector3[3];
            points[0] = pan.transform.Find("U").position;
            points[1] = pan.transform.Find("P").position;
            points[2] = pan.transform.Find("C").position;

            for (int i = 0; i < pan.transform.childCount; i++)
            {
                // Setting z to 0 puts the lines and the hand on one plane, whatever depth the
                // letters sit at.
                points[i].z = 0f;
            }

            for (int i = 0; i < lineRenderers[0].positionCount; i++)
            {
                lineRenderers[0].SetPosition(i, points[i]);
            }
        }
        else
        {

            points = new Vector3[3];
            points[0] = pan.transform.Find("C").position;
            points[1] = pan.transform.Find("U").position;
            points[2] = pan.transform.Find("P").position;

            for (int i = 0; i < points.Length; i++)
            {
                points[i].z = 0f;
            }

            // Renderer j, position i takes points[i + j]. With two positions each, renderer 0
            // spans C to U and renderer 1 spans U to P.
            for (int j = 0; j < lineRenderers.Length; j++)
            {
                for (int i = 0; i < lineRenderers[j].positionCount; i++)
                {
                    lineRenderers[j].SetPosition(i, points[i + j]);
                }
            }
        }
    }

    public void ShowStepTwo()
    {
        info1.SetActive(false);
        info2.SetActive(true);

        mask1.SetActive(false);
        mask2.SetActive(true);

        hand.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0f);
        
        foreach (LineRenderer line in lineRenderers)
        {
            line.material.color = new Color(1, 1, 1, 0f);
        }
        // Progress is written before CheckStep so that the rebuild takes the C, U, P branch and
        // HandMove later picks the two-move path.
        UserData.Instance.GetService().TutorialProgress = 1;
        CheckStep();
        t1 = 0;
        t2 = 0;

        for (int j = 0; j < lineRenderers.Length; j++)
        {
            for (int i = 0; i < lineRenderers[j].positionCount; i++)
            {
                lineRenderers[j].SetPosition(i, points[i + j]);
            }
        }
        play = true;
        interval = 0;
        LineEmerge();
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Stopping both tween owners first lets this act as a restart without two chains overlapping.
    /// One cycle takes 0.5 s here, 0.4 s in HandEmerge, 0.4 s per move, 0.4 s in HandVanish and 0.2
    /// s in LineVanish. That adds up to 1.9 s at progress 0 and 2.3 s once HandMoveStep2 is
    /// included.
    /// </summary>
    private void LineEmerge()
    {
        iTween.Stop(hand);
        iTween.Stop(lineRenderer1.gameObject);
        Hashtable hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1);
        hash.Add("onupdate", "UpdateLineAlpha");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "HandEmerge");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("time", 0.2f);
        hash.Add("delay", 0.3f);
        iTween.ValueTo(lineRenderer1.gameObject, hash);
    }

    private void HandEmerge()
    {
        // The hand snaps to the start of the path before fading in, so every cycle begins at
        // points[0].
        hand.transform.position = points[0];
        Hashtable hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1);
        hash.Add("onupdate", "UpdateHandAlpha");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "HandMove");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("time", 0.2f);
        hash.Add("delay", 0.2f);
        iTween.ValueTo(hand, hash);
    }

    private void HandMove()
    {
        Hashtable hash = new Hashtable();
        hash.Add("position", points[1]);
        hash.Add("time", 0.4f);
        // Progress decides the path length: at 0 the hand stops at points[1], otherwise it goes on
        // to points[2] through HandMoveStep2.
        if (UserData.Instance.GetService().TutorialProgress == 0)
        {
            hash.Add("oncomplete", "HandVanish");
        }
        else
        {
            hash.Add("oncomplete", "HandMoveStep2");
        }
        hash.Add("oncompletetarget", gameObject);
        hash.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(hand, hash);
    }
    private void HandMoveStep2()
    {
        Hashtable hash = new Hashtable();
        hash.Add("position", points[2]);
        hash.Add("time", 0.4f);
        hash.Add("oncomplete", "HandVanish");
        hash.Add("easetype", iTween.EaseType.easeOutQuad);
        hash.Add("oncompletetarget", gameObject);
        iTween.MoveTo(hand, hash);
    }
    private void HandVanish()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("onupdate", "UpdateHandAlpha");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "LineVanish");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("time", 0.2f);
        hash.Add("delay", 0.2f);
        iTween.ValueTo(hand, hash);
    }

    private void LineVanish()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("onupdate", "UpdateLineAlpha");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "LineEmerge");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("time", 0.2f);
        hash.Add("delay", 0f);
        iTween.ValueTo(lineRenderer1.gameObject, hash);
    }

    private void UpdateHandAlpha(float alpha)
    {
        hand.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, alpha);
    }

    /// <summary>
    /// Every renderer, not only lineRenderer1, which owns the tween, gets white with the tweened
    /// alpha.
    /// </summary>
    private void UpdateLineAlpha(float alpha)
    {
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].GetComponent<LineRenderer>().material.color = new Color(1, 1, 1, alpha);
        }
    }
}
