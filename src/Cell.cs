using UnityEngine;

// One letter box of an answer row; WordRegion places the row's letter in it.
public class Cell : MonoBehaviour
{
}
