/*
 * Instantiates one row under content for each resource of a job and calls Init on it right away.
 * Resources whose Type is "Equipment" go to the equipment view, and all other types go to the
 * resource view.
 */
using UnityEngine;

public class JobActionScrollView : MonoBehaviour
{
    public Transform content;
    public GameObject prefabJobActionRessource;

    public void CreationJobActionRessource(JobData jobData)
    {
        Creation(jobData, false);
    }

    public void CreationJobActionEquipment(JobData jobData)
    {
        Creation(jobData, true);
    }

    private void Creation(JobData jobData, bool equipment)
    {
        foreach (RessourceData ressource in jobData.RessourceOfJob.Values)
        {
            if ((ressource.Type == "Equipment") == equipment)
            {
                Instantiate(prefabJobActionRessource, content).GetComponent<JobActionRessourceScrollItem>().Init(ressource);
            }
        }
    }
}
