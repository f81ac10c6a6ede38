/*
 * Follows a swipe: each letter swiped is picked out, joined to the previous one by the line and
 * added to the word shown in TextPreview. On release the word goes to WordRegion.CheckAnswer while
 * touch is enabled, and the letters return to their size when WordRegion says how it ended.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    public class LineDrawer : MonoBehaviour
    {
        public static LineDrawer instance;

        private LineRenderer line;
        private List<GameObject> letters = new List<GameObject>();

        void Awake()
        {
            instance = this;
            line = GetComponent<LineRenderer>();
        }

        public void AddLetter(GameObject letter)
        {
            if (!GameLogic.Instance.touchEnabled || letters.Contains(letter))
            {
                return;
            }
            letters.Add(letter);
            letter.transform.DOScale(Pan.Instance.letterScale * 1.2f, 0.1f);
            line.positionCount = letters.Count;
            line.SetPosition(letters.Count - 1, letter.transform.position);
            TextPreview.instance.SetText(GetWord());
        }

        public void Release()
        {
            string word = GetWord();
            line.positionCount = 0;
            if (GameLogic.Instance.touchEnabled)
            {
                WordRegion.Instance.CheckAnswer(word);
            }
            RestoreLetterStatus();
        }

        // result is "Right", "Exist" or "Error"; every swiped letter goes back to its size.
        public void RestoreLetterScales(string result)
        {
            foreach (GameObject letter in letters)
            {
                if (letter != null)
                {
                    letter.transform.DOScale(Pan.Instance.letterScale, 0.2f);
                }
            }
            letters.Clear();
        }

        public void RestoreLetterStatus()
        {
            line.positionCount = 0;
            RestoreLetterScales(string.Empty);
        }

        private string GetWord()
        {
            string word = string.Empty;
            foreach (GameObject letter in letters)
            {
                word += letter.name;
            }
            return word;
        }
    }
}
