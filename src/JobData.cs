/*
 * Holds one job and its resources, keyed by resource id. The coroutine waits frame by frame until
 * a DataConnector has awoken, then reads JobData.php and adds each row to the JobManager catalogue
 * at level 0. RessourceInsertionServer attaches each catalogue resource to the job its Job field
 * names, and skips resources whose job is unknown. Each step raises ServeurLoadDataCount by one.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class JobData
{
    public int Id;
    public string Name;
    public int JobLevel;
    public string ColorJob;
    public Dictionary<int, RessourceData> RessourceOfJob = new Dictionary<int, RessourceData>();

    public JobData(int id, string name, int jobLevel, string colorJob)
    {
        Id = id;
        Name = name;
        JobLevel = jobLevel;
        ColorJob = colorJob;
    }

    public static IEnumerator JobDataCorroutine()
    {
        while (DataConnector.dataConnector == null)
        {
            yield return null;
        }
        yield return DataConnector.dataConnector.ReadAPI("JobData.php", null, (JSONArray jsn) =>
        {
            for (int i = 0; i < jsn.Count; i++)
            {
                int id = int.Parse(jsn[i]["id"].Value);
                // Dictionary.Add throws if two rows share an id.
                JobManager.jobManager.JobDictionnary.Add(id, new JobData(id, jsn[i]["name"].Value, 0, jsn[i]["colorJob"].Value));
            }
            // The count only rises inside the callback, so a failed request leaves it unchanged.
            LoadingGame.loadingGame.ServeurLoadDataCount++;
        });
    }

    public static void RessourceInsertionServer()
    {
        foreach (RessourceData ressource in JobManager.jobManager.RessourceDictionnary.Values)
        {
            if (JobManager.jobManager.JobDictionnary.TryGetValue(ressource.Job, out JobData job))
            {
                // Add throws if a job already holds this resource, so this step runs once per
                // catalogue.
                job.RessourceOfJob.Add(ressource.Id, ressource);
            }
        }
        LoadingGame.loadingGame.ServeurLoadDataCount++;
    }
}
