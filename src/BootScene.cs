/*
 * Boot sequence that sets up the app's long-lived objects and then hands over to the logo scene.
 * SceneInit loads master data, creates the time, store and door objects from Resources prefabs,
 * starts notifications, and queues the switch to CiScene on UpdateOnce.
 */
using UnityEngine;

public class BootScene : BaseGameScene
{

    public override void SceneInit()
    {
        base.SceneInit();

		DataManager.LoadMaster();
        InitTimeManager ();
        InitStoreManager ();
        InitDoor ();
		gm.InitNotification ();

        UpdateOnce += GotoCi;
	}

    private void GotoCi(){
        SceneController.GetInstance().ChangeScene("CiScene", false, false);
    }

    public override void SceneDestroy()
    {
        base.SceneDestroy();
        Destroy(gameObject);
    }

    private void InitStoreManager(){
        CreateGameObject ("Prefabs/Main/StoreManager");
    }

    private void InitTimeManager(){
        var manager = CreateGameObject ("Prefabs/Main/TimeManager");
        gm.timeManager = manager.GetComponent<TimeManager> ();
        gm.timeManager.StartGetDateTime (null);
    }

    private void InitDoor(){
        var door = CreateGameObject ("Prefabs/Main/Door");
        // Setting the parent this way keeps the world scale, which changes the local scale, so it
        // is set back to one afterwards.
        door.transform.parent = GameObject.Find ("UI Root").transform;
        door.transform.localScale = Vector3.one;
    }

    private GameObject CreateGameObject(string path){
        GameObject res = Resources.Load<GameObject>(path);
        GameObject go = GameObject.Instantiate (res) as GameObject;
        // Keeps the prefab's name and drops the suffix Unity adds to clones.
        go.name = res.name;
        return go;
    }
}
