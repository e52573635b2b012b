/*
 * Loads resource definitions and per-player resource stock on the server from an HTTP endpoint
 * that returns JSON. RessourceData fills RessourceDictionnary with every resource type at quantity
 * 0. runDB starts a given coroutine only when MyNetworkManager.usedb is set and otherwise counts
 * the step as done. When a client calls CmdRessourceAndJobLoading, GetPlayerRessource merges that
 * player's stored quantities into the definitions and keeps them on the server-side
 * PlayerController. It then sends each entry to the owning client through a TargetRpc, which flags
 * loading complete once the client has received as many entries as there are definitions.
 */
using Mirror;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using static UnityEngine.Networking.UnityWebRequest;

public class JobManager : NetworkBehaviour
{
    /// <summary>
    /// Static instance assigned in Start; other code reaches the manager through it.
    /// </summary>
    public static JobManager jobManager;

    public Dictionary<int, RessourceData> RessourceDictionnary = new Dictionary<int, RessourceData>();
    public Dictionary<int, JobData> JobDictionnary = new Dictionary<int, JobData>();
    /// <summary>
    /// Counts completed load steps; goPlayer waits until it reaches at least 1.
    /// </summary>
    public int go;

    /// <summary>
    /// Client-side count of entries received by TargetRpcRessourceAndJobLoading, compared against
    /// finishCount.
    /// </summary>
    public int countFinishJobRessoruceLoading;

    private void Start()
    {
        jobManager = this;
    }

    /// <summary>
    /// Yields every frame until some load step has incremented go, then adds one to the server load
    /// count.
    /// </summary>
    public IEnumerator goPlayer()
    {
        while(go<1)
        {
            yield return null;
        }
        LoadingGame.loadingGame.ServeurLoadDataCount++;
    }

    public IEnumerator runDB(IEnumerator fonction)
    {
        yield return null;
        if (MyNetworkManager.usedb)
        {
            StartCoroutine(fonction);
        }
        else
        {
            // Without a database the step is counted as done at once, so goPlayer and the loading
            // count still advance.
            go++;
            LoadingGame.loadingGame.ServeurLoadDataCount++;
        }
    }

    public IEnumerator RessourceData()
    {
        // Waits until a DataConnector instance exists, because the form fields and URL are built
        // from it.
        while (DataConnector.dataConnector == null)
        {
            yield return null;
        }
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/RessourceData.php";

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            // On failure only the error is logged; go and the load count are not incremented, so
            // goPlayer keeps waiting.
            if (www.result != Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);

                // Expects a JSON array of objects whose numeric fields arrive as strings;
                // int.Parse throws on a non-numeric value. Example: isCritical "1" becomes true
                // and "0" becomes false.
                JSONArray jsn = (JSONArray)JSON.Parse(www.downloadHandler.text);
                for (int i = 0; i < jsn.Count; i++)
                {
                    int id = int.Parse(jsn[i]["id"].Value);
                    string name = jsn[i]["name"].Value;
                    int level = int.Parse(jsn[i]["level"].Value);
                    int price = int.Parse(jsn[i]["price"].Value);
                    int job = int.Parse(jsn[i]["jobId"].Value);
                    int timeUnit = int.Parse(jsn[i]["timeUnit"].Value);
                    string ColorRessource = jsn[i]["colorRessource"].Value;
                    JSONObject otherInfo = jsn[i]["otherInfo"].AsObject;
                    string type = jsn[i]["type"].Value;
                    bool isCritical = System.Convert.ToBoolean(int.Parse(jsn[i]["isCritical"].Value));
                    string quality = jsn[i]["quality"].Value;
                    // Definitions start at quantity 0; Add throws if the response repeats an id.
                    RessourceDictionnary.Add(id, new RessourceData(id, 0, name, level, price, job, timeUnit, ColorRessource, otherInfo, type, isCritical, quality));
                }
                go++;
                LoadingGame.loadingGame.ServeurLoadDataCount++;
            }
        }
    }
    /// <summary>
    /// requiresAuthority = false lets any client invoke this on the server. The three coroutines
    /// run on the server and start together without waiting on each other.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdRessourceAndJobLoading(PlayerController me)
    {
        if (MyNetworkManager.usedb)
        {
            // GetPlayerRessource iterates RessourceDictionnary, so it relies on RessourceData
            // having filled it already.
            StartCoroutine(GetPlayerRessource(me));
            StartCoroutine(me.playerData.JobLoading(me));
            StartCoroutine(me.playerData.JobRessourceInsertion(me));
        }
    }

    public IEnumerator GetPlayerRessource(PlayerController me)
    {
        // Reset so that the loading screen waits for this player's resources.
        LoadingGame.loadingGame.getplayerressource = false;
        while (DataConnector.dataConnector == null)
        {
            yield return null;
        }
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);
        form.AddField("who", me.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/RessourcePlayer.php";

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            if (www.result != Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSONArray jsn = JSONNode.Parse(www.downloadHandler.text) as JSONArray;
                // Maps resource id to stored quantity. A null or empty response leaves the map
                // empty, and every resource then gets quantity 0.
                Dictionary<int, int> ressourcestocked = new Dictionary<int, int>();
                if (jsn != null)
                {
                    if (jsn.Count != 0)
                    {


                        for (int i = 0; i < jsn.Count; i++)
                        {
                            ressourcestocked.Add(int.Parse(jsn[i]["idRessource"].Value), int.Parse(jsn[i]["quantity"].Value));
                        }
                    }
                }
                // One TargetRpc is sent per definition, and each carries the total. Example: 12
                // definitions produce 12 RPCs, each with finishCount 12, so the client knows when
                // it has them all.
                int finishCount = RessourceDictionnary.Values.Count;
                foreach (RessourceData y in RessourceDictionnary.Values)
                {
                    int id = y.Id;
                    int quantity = 0;

                    if (ressourcestocked.ContainsKey(id))
                        quantity = ressourcestocked[id];


                    string name = y.Name;
                    int level = y.Level;
                    int price = y.Price;
                    int job = y.Job;
                    int timeUnit = y.TimeUnit;
                    string ColorRessource = y.ColorRessource;
                    JSONObject otherInfo = y.OtherInfo;
                    // otherInfo travels as a JSON string, or null when absent, and is parsed again
                    // on the client.
                    string json2 = null;
                    if (otherInfo != null)
                    {
                        json2 = otherInfo.ToString();
                    }
                    string type = y.Type;
                    bool isCritical = y.IsCritical;
                    string quality = y.Quality;
                    // Add throws if this player's dictionary already holds the id.
                    me.ressourceDictionnary.Add(id, new RessourceData(id, quantity, name, level, price, job, timeUnit, ColorRessource, otherInfo, type, isCritical, quality));
                    TargetRpcRessourceAndJobLoading(me.gameObject.GetComponent<NetworkIdentity>().connectionToClient, id, quantity, name, level, price, job, timeUnit, ColorRessource, json2, type, isCritical, quality,finishCount);
                    
                }
                go++;
                // On a host the server player's flag is set here, because the TargetRpc returns
                // early on the server.
                if(me.isServer)
                LoadingGame.loadingGame.getplayerressource = true;

            }
        }

    }
    [TargetRpc]
    public void TargetRpcRessourceAndJobLoading(NetworkConnection target,int id, int quantity, string name, int level, int price, int job, int timeUnit, string ColorRessource, string jsonString, string type, bool isCritical, string quality, int finishCount)
    {
        // On a host the target player is the server, whose dictionary GetPlayerRessource has
        // already filled, so adding the entries again would duplicate them.
        if (target.identity.isServer)
        {
            return;
        }

        JSONObject json = null;
        if(jsonString != null)
        {
            json = JSON.Parse(jsonString) as JSONObject;
        }
        
        PlayerController.me.ressourceDictionnary.Add(id, new RessourceData(id, quantity, name, level, price, job, timeUnit, ColorRessource, json, type, isCritical, quality));
        countFinishJobRessoruceLoading++;
        // Example: with finishCount 12, the flag is set when the counter reaches 12.
        if(countFinishJobRessoruceLoading >= finishCount)
        LoadingGame.loadingGame.getplayerressource = true;
    }
}
