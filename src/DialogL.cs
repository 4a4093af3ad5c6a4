/*
 * Shows a dialog frame by resetting its sprite to the first frame and replaying a sprite
 * animation. Once the animation stops, Update reveals a content object that Open moved under the
 * dialog and hid. Close hides both and returns the content to its former parent.
 */
using UnityEngine;

public class DialogL : MonoBehaviour
{
    private UISpriteAnimation anim = null;
    private UISprite sprite = null;
    private string startName = null;
    private GameObject contents = null;
    private Transform contentsParent = null;

    private void Awake()
    {
        // Needs a UISpriteAnimation among the children with a UISprite on the same object; the
        // sprite name read here is the frame Open resets to before each replay.
        this.anim = base.GetComponentInChildren<UISpriteAnimation>();
        this.sprite = this.anim.GetComponent<UISprite>();
        this.startName = this.sprite.spriteName;
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (this.contents != null &&
            this.contents.activeSelf == false &&
            this.anim.isPlaying == false)
        {
            this.contents.SetActive(true);
        }
    }

    public void Open(GameObject contents)
    {
        if (contents != null)
        {
            this.contents = contents;
            this.contentsParent = contents.transform.parent;
            contents.transform.parent = base.gameObject.transform;
            contents.SetActive(false);
        }

        base.gameObject.SetActive(true);
        this.sprite.spriteName = this.startName;
        this.anim.Play();
    }

    public void Close()
    {
        base.gameObject.SetActive(false);
        if (this.contents != null)
        {
            this.contents.SetActive(false);
            this.contents.transform.parent = this.contentsParent;
            this.contents = null;
        }
    }
}
