/*
 * Controls the job screen. ChangeJobCanvas gives a HUD button the mine icon and makes it open the
 * job list, and JobListConstructor hides the HUD and builds that list. LeaveJobUI raises the
 * static leaveJobUI event so the list rows destroy themselves, then hides both job panels. The
 * jobUI singleton, set in Start, is read by JobListScrollView when it configures rows.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JobUI : MonoBehaviour
{
    public static event System.Action leaveJobUI;
    [SerializeField]
    public TMP_Text title;
    [SerializeField]
    public JobActionScrollView jobRecoltScrollView;
    [SerializeField]
    public JobActionScrollView jobEquipmentScrollView;
    [SerializeField]
    public JobListScrollView jobListScrollView;

    public static JobUI jobUI;
    public GameObject JobAction;
    public GameObject JobList;

    public void Start()
    {
        jobUI = this;
    }

    public void ChangeJobCanvas()
    {
        CanvasSpell.canvasSpell.button12.image.sprite = Resources.Load<Sprite>("Spell/Mine");
        Debug.Log(PlayerController.me.playerData.JobDictionnary.TryGetValue(2, out JobData job) ? job.RessourceOfJob.Count : 0);
        CanvasSpell.canvasSpell.button12.onClick.AddListener(JobListConstructor);
    }

    public void JobListConstructor()
    {
        CanvasSpell.canvasSpell.InGameHud.SetActive(false);
        CanvasSpell.canvasSpell.JobList.SetActive(true);
        jobListScrollView.CreationJobList();
    }
    public void LeaveJobUI()
    {
        // The null-conditional call skips raising the event when no row is subscribed.
        leaveJobUI?.Invoke();
        JobAction.SetActive(false);
        JobList.SetActive(false);
    }
}
