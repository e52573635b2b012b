/*
 * Builds the job list for the local player by instantiating one row prefab under the scroll
 * content for each entry in PlayerController.me.playerData.JobDictionnary. Each new row takes the
 * shared title and scroll views from the JobUI singleton, so JobUI.jobUI must already be set when
 * this runs.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JobListScrollView : MonoBehaviour
{
    [SerializeField]
    Transform scrollViewContent2;
    [SerializeField]
    GameObject prefabJobList;
    [SerializeField]
    List<GameObject> JobActions;
    public void CreationJobList()
    {
        // With no local player, no rows are created.
        if (PlayerController.me != null)
        {
            foreach (KeyValuePair<int, JobData> dicoRead in PlayerController.me.playerData.JobDictionnary)
            {
                Debug.Log(dicoRead.Value.RessourceOfJob.Count);
                string jobName = dicoRead.Value.Name;
                string jobLVL = dicoRead.Value.JobLevel.ToString();
                JobListScrollItem newJobListScrollItem;
                // If the instantiated prefab has no JobListScrollItem, the object is still created
                // but left unconfigured.
                if (Instantiate(prefabJobList, scrollViewContent2).TryGetComponent<JobListScrollItem>(out newJobListScrollItem))
                {
                    // ColorJob is stored without the leading '#', so it is prepended before
                    // parsing.
                    ColorUtility.TryParseHtmlString("#" + dicoRead.Value.ColorJob, out Color color);
                    newJobListScrollItem.ressourceImage.color = color;
                    newJobListScrollItem.jobRecoltScrollView = JobUI.jobUI.jobRecoltScrollView;
                    newJobListScrollItem.jobEquipmentScrollView = JobUI.jobUI.jobEquipmentScrollView;
                    newJobListScrollItem.title = JobUI.jobUI.title;
                    newJobListScrollItem.ChangeJobName(jobName);
                    newJobListScrollItem.ChangeJobLVL(jobLVL);
                    newJobListScrollItem.jobData = dicoRead.Value;
                    // The lambda captures the foreach variable, and C# gives each iteration its
                    // own copy, so each button opens the job of its own row.
                    newJobListScrollItem.JobAction.onClick.AddListener(delegate { newJobListScrollItem.JobUIJobActionConstructor(dicoRead.Value); });
                }
            }
        }
    }

}
