/*
 * Copies the serialized fps, prefix, loop and snap settings into the base animation fields in
 * Awake. Update is replaced so it advances at most one frame per call, once accumulated time
 * exceeds 1/fps, only in play mode and only with two or more frames.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class UISpriteAnimationFix : UISpriteAnimation
{
    [SerializeField] protected int fps = 30;
    [SerializeField] protected string prefix = string.Empty;
    [SerializeField] protected bool isLoop = true;
    [SerializeField] protected bool isSnap = true;

    private void Awake()
    {
        this.mFPS = this.fps;
        this.mPrefix = this.prefix;
        this.mLoop = this.isLoop;
        this.mSnap = this.isSnap;
    }

    protected override void Update()
    {
        if (this.mActive)
        {
            if (this.mSpriteNames.Count > 1 && Application.isPlaying && this.mFPS > 0)
            {
                this.mDelta += Time.deltaTime;
                float rate = 1f / mFPS;

                if (rate < this.mDelta)
                {
                    // At 30 fps the rate is about 0.0333 s, so a delta of 0.05 advances one frame
                    // and carries about 0.0167 s forward.
                    this.mDelta = (rate > 0f) ? this.mDelta - rate : 0f;
                    if (++this.mIndex >= this.mSpriteNames.Count)
                    {
                        this.mIndex = 0;
                        // A non-looping run stops here with the index at 0 but the sprite
                        // unchanged, so the last frame stays shown.
                        this.mActive = this.mLoop;
                    }

                    if (this.mActive)
                    {
                        this.mSprite.spriteName = this.mSpriteNames[this.mIndex];
                        if (this.mSnap) this.mSprite.MakePixelPerfect();
                    }
                }
            }
        }
    }
}
