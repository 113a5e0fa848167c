/*
 * Shows the arrowGo object while the pointer is over this UI element and hides it when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonActivated : MonoBehaviour,IPointerExitHandler, IPointerEnterHandler
{
    public GameObject arrowGo;

    public void OnPointerExit(PointerEventData eventData)
    {
        arrowGo.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        arrowGo.SetActive(true);
    }    
    
}
