/*
 * Fades a black full-screen mask over 0.5 seconds: FadeOut raises the mask alpha from 0 to 1 and
 * FadeIn lowers it from 1 to 0. UpdateFade advances the fade each frame and invokes the completion
 * callback once at the end. FadeIn also queues a step that deactivates this object before the
 * caller's callback, so the mask stays active from a FadeOut until the following FadeIn finishes.
 */
using UnityEngine;

public class FadeController : MonoBehaviour
{
    [SerializeField] private GameObject mask = null;

    private SpriteRenderer sr = null;
    private float elapsedTime = 0.0f;
    private float time = 0.0f;
    private float start = 0.0f;
    private float end = 0.0f;

    public delegate void OnComplete();
    private OnComplete callback = null;

    private enum STATE
    {
        IDLE,
        FADEIN,
        FADEOUT,
    }
    private STATE state = STATE.IDLE;

    // Use this for initialization
    private void Start()
    {
    }
	
	// Update is called once per frame
	private void Update()
    {
        this.UpdateFade();
	}

    public void FadeOut(OnComplete callback)
    {
        this.state = STATE.FADEOUT;

        this.callback = callback;
        this.sr = this.mask.GetComponent<SpriteRenderer>();

        this.elapsedTime = 0.0f;
        this.time = 0.5f;
        this.start = 0.0f;
        this.end = 1.0f;

        Color color = Color.black;
        color.a = this.start;
        this.sr.material.color = color;

        this.gameObject.SetActive(true);
    }

    public void FadeIn(OnComplete callback)
    {
        this.state = STATE.FADEIN;

        // Delegate order matters: OnCompleteFadeIn runs first, then the caller's callback, both
        // from the single invocation at the end of UpdateFade.
        this.callback = OnCompleteFadeIn;
        this.callback += callback;
        this.sr = this.mask.GetComponent<SpriteRenderer>();

        this.elapsedTime = 0.0f;
        this.time = 0.5f;
        this.start = 1.0f;
        this.end = 0.0f;

        Color color = Color.black;
        color.a = this.start;
        this.sr.material.color = color;
    }

    private void OnCompleteFadeIn()
    {
        this.gameObject.SetActive(false);
    }

    private void UpdateFade()
    {
        if (this.state == STATE.IDLE)
        {
            return;
        }

        Color color = this.sr.material.color;
        color.a = Easing.easeLinear(this.elapsedTime, this.start, this.end - this.start, this.time);
        if (color.a < 0.0f)
        {
            color.a = 0.0f;
        }
        this.sr.material.color = color;

        this.elapsedTime += Time.deltaTime;
        // On the frame whose accumulated time passes 0.5 s, alpha snaps to the exact end value and
        // the state returns to IDLE before the callback runs, so a callback that starts another
        // fade is not cancelled.
        if (this.elapsedTime > this.time)
        {
            color.a = this.end;
            this.sr.material.color = color;
            this.state = STATE.IDLE;
            this.callback();
        }
    }
}
