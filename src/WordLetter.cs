/*
 * Holds one serialized Image reference, Img, for other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordLetter : MonoBehaviour
{
    [SerializeField]
    public Image Img;
}
