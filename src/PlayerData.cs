/*
 * Holds the player's own copy of the job catalogue. JobLoading reads PlayerJob.php for the login
 * and builds a new JobData for every catalogue job, with the player's level, then sets the loading
 * flag. Because the JobData objects are new, resources attached later stay out of the catalogue.
 * JobRessourceInsertion attaches the player's resources to those jobs, completes in a single step,
 * and sets RessourceInJobInsertionFinish.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public Dictionary<int, JobData> JobDictionnary = new Dictionary<int, JobData>();
    public bool RessourceInJobInsertionFinish;

    //each job of the catalogue, at the player's level (0 for a job that the player never did)
    public IEnumerator JobLoading(PlayerController me)
    {
        yield return DataConnector.dataConnector.ReadAPI("PlayerJob.php", me.loginName, (JSONArray jsn) =>
        {
            Dictionary<int, int> levels = new Dictionary<int, int>();
            for (int i = 0; i < jsn.Count; i++)
            {
                // If a job appears in several rows, the last row's level wins.
                levels[int.Parse(jsn[i]["idJob"].Value)] = int.Parse(jsn[i]["level"].Value);
            }
            foreach (JobData job in JobManager.jobManager.JobDictionnary.Values)
            {
                // A failed lookup leaves level at 0. For example, with catalogue jobs 1 and 2 and
                // a single row giving job 2 level 3, job 1 gets level 0 and job 2 gets level 3.
                levels.TryGetValue(job.Id, out int level);
                JobDictionnary[job.Id] = new JobData(job.Id, job.Name, level, job.ColorJob);
            }
            LoadingGame.loadingGame.jobloadingplayer = true;
        });
    }

    public IEnumerator JobRessourceInsertion(PlayerController me)
    {
        foreach (RessourceData ressource in me.ressourceDictionnary.Values)
        {
            if (JobDictionnary.TryGetValue(ressource.Job, out JobData job))
            {
                // The indexer replaces an existing entry, so running this again does not throw.
                job.RessourceOfJob[ressource.Id] = ressource;
            }
        }
        RessourceInJobInsertionFinish = true;
        yield break;
    }
}
