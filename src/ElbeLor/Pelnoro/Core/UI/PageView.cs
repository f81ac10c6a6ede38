/*
 * Pages through its child objects, one shown at a time. pageTo clamps the index to the pages
 * there are and tells OnPageChanged.
 */
using System;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class PageView : MonoBehaviour
    {
        public int currentPageIndex;
        public Action<int> OnPageChanged;

        public void pageTo(int index)
        {
            currentPageIndex = Mathf.Clamp(index, 0, transform.childCount - 1);
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == currentPageIndex);
            }
            if (OnPageChanged != null)
            {
                OnPageChanged(currentPageIndex);
            }
        }

        public void pageRight()
        {
            pageTo(currentPageIndex + 1);
        }

        public void pageLeft()
        {
            pageTo(currentPageIndex - 1);
        }
    }
}
