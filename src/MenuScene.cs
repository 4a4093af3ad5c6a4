/*
 * Menu screen that turns the shared pot background on while it lives and off on destroy. Its
 * buttons lead to the shop through a closing door, to how-to and settings through a wipe fade, to
 * an external list, or to app exit. Each scene change first disables the buttons.
 */
using UnityEngine;

public class MenuScene : AdjustTimeScene {

    /// <summary>
    /// Static, so the name outlives this object, which SceneDestroy destroys.
    /// </summary>
    [System.NonSerialized]
    public static string prevSceneName;

    [SerializeField]
    private GameObject osusumeButton;
    [SerializeField]
    private GameObject exitButton;
    

    public override void SceneInit()
    {
        base.SceneInit();
        PotBgController.GetInstance().SetActiveBg(true);

        FadeIn();
    }

    public override void SceneDestroy()
    {
        base.SceneDestroy();
        PotBgController.GetInstance().SetActiveBg(false);

        Destroy(gameObject);
    }

    public override string GetPrevSceneName()
    {
        return prevSceneName;
    }

    public override void SetPrevSceneName(string name)
    {
        prevSceneName = name;
    }

    public void OnShopClick()
    {
        SetEnabledButtons(false);
        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);

        DoorController door = GameObject.Find("Door").GetComponent<DoorController>();
        door.Close(0.5f, GotoShop);
    }

    private void GotoShop()
    {
        SceneController.GetInstance().ChangeScene("ShopScene");
    }

    private void DoorOpen()
    {
        DoorController door = GameObject.Find("Door").GetComponent<DoorController>();
        door.Open(0.5f, OnCompleteFadeIn);
    }

    public void OnHowToClick()
    {
        SetEnabledButtons(false);
        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);

        WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
        fader.FadeOut(GotoHowTo);
    }

    private void GotoHowTo()
    {
        SceneController.GetInstance().ChangeScene("HowToScene");
    }

    public void OnSettingClick()
    {
        SetEnabledButtons(false);
        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);

        WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
        fader.FadeOut(GotoSetting);
    }

    private void GotoSetting()
    {
        SceneController.GetInstance().ChangeScene("SettingScene");
    }

    /// <summary>
    /// Stays in this scene, so the buttons are left enabled.
    /// </summary>
    public void OnOsusumeClick()
    {
        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
        AdcropsObserver.Show();
    }

    public void OnExitClick()
    {
        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
        ExitApp();
    }

    /// <summary>
    /// Entry matches how the previous scene left: a door from the shop, a wipe from how-to or
    /// settings, with buttons off until OnCompleteFadeIn. Any other previous scene gets no
    /// transition, and buttons are not touched here.
    /// </summary>
    private void FadeIn()
    {
        string prevScene = SceneController.GetInstance().GetPrevSceneName();
        if (prevScene.Contains("ShopScene"))
        {
            SetEnabledButtons(false);
            DoorOpen();
        }
        else if ((prevScene == "HowToScene") || ( prevScene == "SettingScene"))
        {
            SetEnabledButtons(false);
            WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
            fader.FadeIn(OnCompleteFadeIn);
        }
    }

    private void OnCompleteFadeIn()
    {
        SetEnabledButtons(true);
    }
}
