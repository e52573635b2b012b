using Mirror;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingGame : NetworkBehaviour
{
    public static LoadingGame loadingGame;
    public int ServeurLoadDataCount = 0;
    [SyncVar]
    public bool ServeurLoadData;

    public bool getplayerressource;
    public bool jobloadingplayer;
    // Start is called before the first frame update
    void Start()
    {
        loadingGame = this;
        StartCoroutine(LoadGame());
    }

    private IEnumerator LoadGame()//ordre de lancement precis
    {
        while (DataConnector.dataConnector == null)
        {
            yield return null;
        }
        while (JobManager.jobManager == null)
        {
            yield return null;//les trois manager(gestionnaire a eu le temps de se charger
        }

        JobManager jobM = JobManager.jobManager;//instance chargement donnee pour gerer les eventuelle update
        

        if (netIdentity.isServer)
        {
            StartCoroutine(jobM.runDB(jobM.RessourceData()));//furtur oblige small mort
            StartCoroutine(jobM.goPlayer());//furtur no oblige
            while (ServeurLoadDataCount < 2)
            {
                yield return null;
            }
            StartCoroutine(jobM.runDB(JobData.JobDataCorroutine()));//si finit par basebdd car use large memoire
            while (ServeurLoadDataCount < 3)//attente 0 car job data boucle while (ex : ressource permet a job de l'utiliser)
            {
                yield return null;
            }
            JobData.RessourceInsertionServer();
            while (ServeurLoadDataCount < 4)
            {
                yield return null;//attend les different chargement
            }
            ServeurLoadData = true;
        }

        if (netIdentity.isClient)//Update ressource besoin d'autorite serveur
        {
            while (PlayerController.me == null)
            {
                yield return null;
            }
            while (!ServeurLoadData)//attent d'avoir charger les donnee sur le serveur
            {
                yield return null;
            }
            PlayerController pc = PlayerController.me;
            CmdRessourceAndJobLoading(pc);
            while (!getplayerressource || !jobloadingplayer)
            {
                yield return null;
            }
            CmdAskJobRessource(pc);
            StartCoroutine(pc.PlayerInfo(pc));

            while (JobUI.jobUI == null)
            {
                yield return null;
            }
            while (!pc.playerData.RessourceInJobInsertionFinish)
            {
                yield return null;
            }
            pc.CanvasChangeSpell();
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdRessourceAndJobLoading(PlayerController me)
    {
        Debug.Log("begin client");
        if (MyNetworkManager.usedb)
        {
            StartCoroutine(JobManager.jobManager.GetPlayerRessource(me)); //instance chargement donnee pour gerer les eventuelle update
            StartCoroutine(me.playerData.JobLoading(me));
        }
        else
        {
            getplayerressource = true;
            jobloadingplayer = true;
        }//[SyncVar] en requete pour un joueur, Objet?, la ressource en provenance de JobManager
    }
    [Command(requiresAuthority = false)]
    public void CmdAskJobRessource(PlayerController me)//corouting pour pas freeze
    {
        StartCoroutine(me.playerData.JobRessourceInsertion(me));
    }
}
