/*
 * The round pan of base letters. Load puts one letter object per base letter, named by its
 * letter, on a circle under CenterPoint. A swipe starts on a letter and drags over the others:
 * the pointer events reach the pan from the letter under the finger and go on to LineDrawer,
 * unless a tutorial has switched LineDrawer off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core
{
    public class Pan : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public GameObject letterPrefab;
        public Vector3 letterScale = new Vector3(1f, 1f, 1f);
        public float radius = 1.4f;

        private Transform centerPoint;

        private static Pan instance;

        public static Pan Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            centerPoint = transform.Find("CenterPoint");
        }

        public void Load(LevelData data)
        {
            foreach (char c in data.BaseLetters)
            {
                GameObject letter = Instantiate(letterPrefab, centerPoint);
                letter.name = c.ToString();
                letter.GetComponentInChildren<Text>().text = letter.name;
                letter.transform.localScale = letterScale;
                letter.SetActive(true);
            }
            ArrangeLetters();
        }

        public void Clear()
        {
            for (int i = centerPoint.childCount - 1; i >= 0; i--)
            {
                GameObject letter = centerPoint.GetChild(i).gameObject;
                // The letter leaves the pan at once, so the next level's letters are alone in it.
                letter.transform.SetParent(transform, false);
                Destroy(letter);
            }
        }

        // Puts the letters in a new order around the circle; nothing else changes.
        public void Shuffle()
        {
            int count = centerPoint.childCount;
            if (count < 2)
            {
                return;
            }
            string before = LettersInOrder();
            while (LettersInOrder() == before && before != new string(before[0], count))
            {
                for (int i = 0; i < count; i++)
                {
                    centerPoint.GetChild(Random.Range(0, count)).SetAsLastSibling();
                }
            }
            ArrangeLetters();
        }

        public void PanFadeIn()
        {
            GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
        }

        public void PanFadeOut()
        {
            GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Transform letter = LetterAt(eventData.pointerEnter);
            if (letter != null && LineDrawer.instance.gameObject.activeInHierarchy)
            {
                LineDrawer.instance.AddLetter(letter.gameObject);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (LineDrawer.instance.gameObject.activeInHierarchy)
            {
                LineDrawer.instance.Release();
            }
        }

        // The letter under the pointer is the pan letter that is, or holds, the object hit.
        private Transform LetterAt(GameObject hit)
        {
            Transform t = hit == null ? null : hit.transform;
            while (t != null && t.parent != centerPoint)
            {
                t = t.parent;
            }
            return t;
        }

        private string LettersInOrder()
        {
            string letters = string.Empty;
            for (int i = 0; i < centerPoint.childCount; i++)
            {
                letters += centerPoint.GetChild(i).name;
            }
            return letters;
        }

        private void ArrangeLetters()
        {
            int count = centerPoint.childCount;
            for (int i = 0; i < count; i++)
            {
                float angle = Mathf.PI / 2 + 2 * Mathf.PI * i / count;
                centerPoint.GetChild(i).localPosition = new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0);
            }
        }
    }
}
