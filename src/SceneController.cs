/*
 * Swaps full-screen scenes instantiated from prefabs under Resources/Prefabs/Scene, with one
 * current scene plus a list of overlay sub-scenes. ChangeScene either swaps at once or runs
 * FadeOut, swaps in the fade-out callback, then runs FadeIn and calls SceneStart only after the
 * mask clears. Each forward change gives the new scene the name of the scene it replaced, which
 * BackScene uses to return. The static instance is set in Awake, so GetInstance returns null
 * before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneController : MonoBehaviour
{
    private const string PREFAB_PATH = "Prefabs/Scene/";

    [SerializeField] private FadeController fadeController = null;

    private static SceneController instance = null;

    private BaseScene currentScene = null;

    private string sceneName = null;
    private string prevSceneName = null;
    private bool isBack = false;

    private List<BaseScene> subScenes = new List<BaseScene>();

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // Reactivates the current scene whenever it is inactive, so it shows again on the next
        // frame.
        if (this.currentScene != null && this.currentScene.gameObject.activeSelf == false)
        {
            this.currentScene.gameObject.SetActive(true);
        }
    }

    public static SceneController GetInstance()
    {
        return instance;
    }

    public void ChangeScene(string sceneName, bool isBack = false, bool isFade = false)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }

        string log = "ChangeScene(" + sceneName + ")";
        if (this.currentScene != null)
        {
            log += " <- " + this.currentScene.name;
        }
        Debug.Log(log);

        this.sceneName = sceneName;
        this.isBack = isBack;

        // Screen tracking happens when the change is requested, before any fade, and is skipped
        // for BootScene and CiScene.
        TrackScreenview();

        if (isFade)
        {
            this.fadeController.FadeOut(OnFadeOutComplete);
        }
        else
        {
            this.ChangeSceneImpl();
            this.currentScene.SceneStart();
        }
    }

    private void ChangeSceneImpl()
    {
        this.prevSceneName = null;
        if (this.currentScene != null)
        {
            this.prevSceneName = this.currentScene.name;
            this.currentScene.SceneDestroy();
            this.currentScene = null;
        }

        this.currentScene = this.CreateScene(this.sceneName);
        // Back navigation does not overwrite the arriving scene's previous name. For example, Game
        // opened from Title stores Title; going back from Game creates Title without recording
        // Game as its back target.
        if (this.isBack == false)
        {
            this.currentScene.SetPrevSceneName(this.prevSceneName);
        }
        this.currentScene.SceneInit();
    }

    public void BackScene(bool isFade = false)
    {
        // If the current scene has no previous name, the empty-name check in ChangeScene makes
        // this do nothing.
        this.ChangeScene(this.currentScene.GetPrevSceneName(), true, isFade);
    }

    private void OnFadeOutComplete()
    {
        this.ChangeSceneImpl();
        this.fadeController.FadeIn(OnFadeInComplete);
    }

    private void OnFadeInComplete()
    {
        this.currentScene.SceneStart();
    }

    public BaseScene GetCurrentScene()
    {
        return this.currentScene;
    }

    public string GetPrevSceneName()
    {
        return this.prevSceneName;
    }

    public void AddSubScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }

        BaseScene scene = this.CreateScene(sceneName);
        this.subScenes.Add(scene);
        scene.SceneInit();
    }

    public void RemoveSubScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }

        // If several sub-scenes share a name, the one added first is removed; an unknown name is
        // ignored.
        BaseScene scene = this.subScenes.Find(s => s.gameObject.name == sceneName);
        if (scene == null)
        {
            return;
        }

        this.subScenes.Remove(scene);
        scene.SceneDestroy();
    }

    private BaseScene CreateScene(string sceneName)
    {
        GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH + sceneName);
        GameObject scene = GameObject.Instantiate(prefab);
        // Instantiate appends "(Clone)" to the name, so the name is reset to match the plain
        // prefab names used by prevSceneName and RemoveSubScene.
        scene.name = prefab.name;
        return scene.GetComponent<BaseScene>();
    }

    private void TrackScreenview()
    {
        if (this.sceneName == "BootScene")
        {
            return;
        }

        if (this.sceneName == "CiScene")
        {
            return;
        }

        string screenName = this.sceneName;
        CGoogleAnalytics analytics = GameObject.Find("/GoogleAnalyticsManager").GetComponent<CGoogleAnalytics>();
        analytics.analytics.TrackScreenview(screenName);
    }
}
