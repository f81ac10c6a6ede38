/*
 * Holds one word's state: a found flag plus arrays of cells, letters, coins, hint flags and
 * animation flags, all exposed through read-write properties. InitWord allocates the five arrays
 * at one length, so an index means the same slot in each of them, and callers fill the slots
 * afterward.
 */
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;

public class Word : MonoBehaviour
{

    [SerializeField]
    private bool found;

    [SerializeField]
    private Cell[] cells;

    [SerializeField]
    private WordLetter[] letters;

    [SerializeField]
    private WordLetter[] coins;

    [SerializeField]
    private bool[] hinted;

    [SerializeField]
    private bool[] animating;

    [SerializeField]
    public HorizontalLayoutGroup LayoutGroup;

    [SerializeField]
    public CanvasGroup CanvasGroup;

    [SerializeField]
    public RectTransform Rect;

    public bool Found
    {
        get
        {
            return found;
        }
        set
        {
            found = value;
        }
    }

    public Cell[] Cells
    {
        get
        {
            return cells;
        }
        set
        {
            cells = value;
        }
    }

    public WordLetter[] Letters
    {
        get
        {
            return letters;
        }
        set
        {
            letters = value;
        }
    }

    /// <summary>
    /// Named Coin but backed by the coins array; InitWord also sets the array through this
    /// property.
    /// </summary>
    public WordLetter[] Coin
    {
        get
        {
            return coins;
        }
        set
        {
            coins = value;
        }
    }

    public bool[] Hinted
    {
        get
        {
            return hinted;
        }
        set
        {
            hinted = value;
        }
    }
    public bool[] Animating
    {
        get
        {
            return animating;
        }
        set
        {
            animating = value;
        }
    }

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clears found and replaces every array, dropping earlier contents; Cell and WordLetter slots
    /// start null and flag slots start false. For length 4, each array has indices 0 to 3.
    /// </summary>
    public void InitWord(int length)
    {
        found = false;
        cells = new Cell[length];
        letters = new WordLetter[length];
        this.Coin = new WordLetter[length];
        hinted = new bool[length];
        animating = new bool[length];
    }
}
