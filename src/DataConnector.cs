/*
 * Awake publishes the instance through the static dataConnector field. ReadSQL opens a new MySQL
 * connection from the four connection fields for each call and runs the text without reading any
 * rows. ReadAPI is a coroutine: it posts the same four fields, plus who when given, as form
 * fields, and passes the parsed reply to readRows only on success. A failed request is only
 * logged, and the callback is never called.
 */
using System;
using System.Collections;
using MySqlConnector;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class DataConnector : MonoBehaviour
{
    public static DataConnector dataConnector;

    public string mySQLserver;
    public string username;
    public string password;
    public string dbname;
    public string http;
    public string api;

    private void Awake()
    {
        dataConnector = this;
    }

    public void ReadSQL(string q)
    {
        using (MySqlConnection connection = new MySqlConnection("Server=" + mySQLserver + ";User ID=" + username + ";Password=" + password + ";Database=" + dbname))
        {
            connection.Open();
            using (MySqlCommand command = new MySqlCommand(q, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    //posts the connection (and who) to a file of the web API and reads the rows it echoes
    public IEnumerator ReadAPI(string php, string who, Action<JSONArray> readRows)
    {
        WWWForm form = new WWWForm();
        form.AddField("servername", mySQLserver);
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("dbname", dbname);
        if (who != null) { form.AddField("who", who); }
        using (UnityWebRequest www = UnityWebRequest.Post(http + "://" + api + "/unityPHP/" + php, form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                // A reply that is not a JSON array reaches readRows as null, because of the as
                // cast.
                readRows(JSON.Parse(www.downloadHandler.text) as JSONArray);
            }
        }
    }
}
