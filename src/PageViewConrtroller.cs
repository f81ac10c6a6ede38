/*
 * Paging arrows: both handlers call ChangePageNum and then ToggleArrows, which hides the left
 * arrow while index is 0, its default value.
 */
using UnityEngine;

public class PageViewConrtroller : MonoBehaviour
{   
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject viewPort;
   
    private int index; 
    public void LeftArrowClicked()
    {   
        ChangePageNum();
        ToggleArrows();
    }

    public void RightArrowClicked()
    {
        ChangePageNum();
        ToggleArrows();
    }


    public void ToggleArrows()
    {
        if(index == 0){
            leftArrow.SetActive(false);
        }
    }

    public void ChangePageNum(){
    }
}
