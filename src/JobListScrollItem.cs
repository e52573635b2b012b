/*
 * A row in the job list shows one job's name and level. Its button calls
 * JobUIJobActionConstructor, which hides the list, shows the mine panel and fills the harvest and
 * equipment scroll views from that job. Each row subscribes to JobUI.leaveJobUI on Start and
 * destroys its own GameObject when that event fires.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JobListScrollItem : MonoBehaviour
{
    [SerializeField]
    TMP_Text jobName;
    [SerializeField]
    public TMP_Text jobLVL;
    public JobData jobData;
    public Image ressourceImage;
    public Button JobAction;
    [SerializeField]
    public TMP_Text title;
    [SerializeField]
    public JobActionScrollView jobRecoltScrollView;
    [SerializeField]
    public JobActionScrollView jobEquipmentScrollView;

    public void Start()
    {
        JobUI.leaveJobUI += DestroyThis;    
    }

    private void OnDestroy()
    {
        JobUI.leaveJobUI -= DestroyThis;
    }

    public void ChangeJobName(string name)
    {
        jobName.text = name;
    }

    public void ChangeJobLVL(string nb)
    {
        jobLVL.text = nb;
    }

    public void JobUIJobActionConstructor(JobData jobData)
    {
        title.text = jobData.Name;
        CanvasSpell.canvasSpell.JobList.SetActive(false);
        CanvasSpell.canvasSpell.mineUI.SetActive(true);
        jobRecoltScrollView.CreationJobActionRessource(jobData);
        jobEquipmentScrollView.CreationJobActionEquipment(jobData);
    }
    public void DestroyThis()
    {
        // The handler is removed here and again in OnDestroy; removing a delegate that is no
        // longer attached to the event does nothing.
        JobUI.leaveJobUI -= DestroyThis;
        Destroy(this.gameObject);
    }
}
