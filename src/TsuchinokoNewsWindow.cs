/*
 * Fills the news popup with the creature image for an id and the news text, prefixed with NGUI
 * black color markup.
 */
using UnityEngine;

public class TsuchinokoNewsWindow : MonoBehaviour {
    [SerializeField]
    private UI2DSprite tsuchinoko;
    [SerializeField]
    private UILabel label;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void Setup(int id, string news)
    {
        tsuchinoko.sprite2D = GameUtil.LoadTsuchinoko(id);
        label.text = "[000000]" + news;
    }
}
