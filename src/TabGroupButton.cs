/*
 * A tab button that registers with its TabGroup on Start and forwards click, enter and exit
 * pointer events to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]

public class TabGroupButton : MonoBehaviour,IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public TabGroup tabGroup;
    public Image backgroud;

    public void OnPointerClick(PointerEventData eventData)
    {
        tabGroup.OnTabSelected(this);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        tabGroup.OnTabEnter(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tabGroup.OnTabExit(this);
    }
    private void Start()
    {

        // backgroud is taken from the required Image component, replacing any inspector value.
        // tabGroup must be assigned before Start runs.
        backgroud = GetComponent<Image>();
        tabGroup.Subscribe(this);   
    }
}
