/*
 * The daily scene's canvas: the coins and the buttons. Like the other scene canvases it sits under
 * the persistent UI object and stays hidden outside its scene.
 */
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class DailySceneUIManager : MonoBehaviour
    {
        public Image coinImg;
        public Text coinLabel;

        private static DailySceneUIManager instance;

        public static DailySceneUIManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            gameObject.transform.SetParent(GameObject.Find("UI").transform);
            gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
            gameObject.SetActive(false);
        }

        public void ShowUI()
        {
            gameObject.SetActive(true);
            coinLabel.text = UserData.Instance.GetService().Coin.ToString();
        }

        public void HideUI()
        {
            gameObject.SetActive(false);
        }

        public void UpdateCamera()
        {
            Functions.Instance.UpdateCamera(gameObject, "UI", UIConfig.BaseUISortingOrder);
        }
    }
}
