/*
 * Shows the word being swiped above the pan, coloured by how it ended, then fades it. An extra
 * word's letters fly from here to the prize button.
 */
using DG.Tweening;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core
{
    public class TextPreview : MonoBehaviour
    {
        public static TextPreview instance;

        public Text text;

        void Awake()
        {
            instance = this;
            text.text = string.Empty;
        }

        public void SetText(string word)
        {
            text.DOKill();
            text.color = Color.white;
            text.text = word;
        }

        public void SetWrongColor()
        {
            text.color = new Color(0.9f, 0.2f, 0.2f, 1f);
        }

        public void SetValidColor()
        {
            text.color = new Color(0.2f, 0.8f, 0.3f, 1f);
        }

        public void SetExistColor()
        {
            text.color = new Color(1f, 0.8f, 0.2f, 1f);
        }

        public void SetAnswerColor()
        {
            text.color = new Color(0.3f, 0.6f, 1f, 1f);
        }

        public void FadeOut()
        {
            text.DOFade(0f, 0.4f).SetDelay(0.4f);
        }

        public void ShowExtraWordAnime()
        {
            TopCanvasManager.Instance.ObjectMoveTo(text.gameObject, text.transform.position, GameSceneUIManager.Instance.prizeBtn.transform.position, 0.6f);
        }
    }
}
