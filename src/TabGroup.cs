/*
 * Manages a set of tab buttons. Each TabGroupButton registers through Subscribe and forwards its
 * pointer events, and the group swaps background sprites between idle, hover and active. Selecting
 * a tab activates the objectToSwap entry matching that button's sibling index and deactivates all
 * the others.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabGroup : MonoBehaviour
{
    public List<TabGroupButton> tabButtons;
    public Sprite tabIdle;
    public Sprite tabHover;
    public Sprite tabActive;

    public TabGroupButton selectedTab;
    public List<GameObject> objectToSwap;

    public void Subscribe(TabGroupButton button)
    {
        if (tabButtons == null)
        {
                tabButtons = new List<TabGroupButton>();
        }

        tabButtons.Add(button);
    }

    public void OnTabEnter(TabGroupButton button)
    {
        RestTabs();
        // A hovered tab that is already selected keeps its active sprite.
        if (selectedTab == null || button != selectedTab)
        {
            button.backgroud.sprite = tabHover;
        }
    }
    

    public void OnTabExit(TabGroupButton button)
    {
        RestTabs();
    }

    public void OnTabSelected(TabGroupButton button)
    {
        selectedTab = button;
        RestTabs();
        button.backgroud.sprite = tabActive;
        // The index is the button's position among its parent's children, so hierarchy order must
        // match objectToSwap order. Example: the third child shows objectToSwap[2].
        int index = button.transform.GetSiblingIndex();
        for (int i = 0; i < objectToSwap.Count; i++)
        {
            if (i == index)
            {
                objectToSwap[i].SetActive(true);
            }
            else
            {
                objectToSwap[i].SetActive(false);
            }
        }

    }
    public void RestTabs()
    {
        foreach (TabGroupButton button in tabButtons)
        {
            // The selected tab is skipped so that it keeps its active sprite through every reset.
            if (selectedTab != null && button == selectedTab) { continue; }
            button.backgroud.sprite = tabIdle;
        }
    }
}
