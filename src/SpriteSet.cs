using UnityEngine;

/// <summary>
/// The frames of a field object. play(n) runs through every frame n times, one frame per
/// FRAME_TIME, and stops back on the first; the owner calls update() once a frame.
/// </summary>
public class SpriteSet : MonoBehaviour {

	private const float FRAME_TIME = 0.2f;

	public Sprite[] sprites;

	[System.NonSerialized]
	public bool isPlaying;

	[System.NonSerialized]
	public int currentFrame;

	private int restCount;
	private float elapsedTime;

	public void play(int count) {
		restCount = count;
		elapsedTime = 0f;
		isPlaying = count > 0;
	}

	public void update() {
		if (!isPlaying) {
			return;
		}
		elapsedTime += Time.deltaTime;
		while (isPlaying && elapsedTime >= FRAME_TIME) {
			elapsedTime -= FRAME_TIME;
			currentFrame = (currentFrame + 1) % sprites.Length;
			if (currentFrame == 0 && --restCount <= 0) {
				isPlaying = false;
			}
		}
	}

	public Sprite getCurrentSprite() {
		return sprites[currentFrame];
	}
}

/// <summary>
/// How many runs through its frames a creature's move takes (the argument of SpriteSet.play).
/// </summary>
public enum TsuchinokoAction {
	MOVE1 = 1,
}
