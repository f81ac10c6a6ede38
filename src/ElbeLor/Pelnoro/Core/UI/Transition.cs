/*
 * The black cover drawn over a scene change: the fade-out covers the screen before the next scene
 * loads (its callers load 0.6 s later) and the fade-in uncovers the new scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class Transition : MonoBehaviour
    {
        public Image cover;

        private static Transition instance;

        public static Transition Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            cover.color = new Color(0, 0, 0, 0);
        }

        public void PlayFadeOutAnim()
        {
            cover.DOKill();
            cover.DOFade(1f, 0.5f);
        }

        public void PlayFadeInAnim()
        {
            cover.DOKill();
            cover.DOFade(0f, 0.5f);
        }
    }
}
