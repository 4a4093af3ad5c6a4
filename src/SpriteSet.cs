using UnityEngine;

// SKELETON: to be made to work (field issue)
public class SpriteSet : MonoBehaviour {
	public Sprite[] sprites;
	public bool isPlaying;
	public int currentFrame;
	public void play(int action) {}
	public void update() {}
	public Sprite getCurrentSprite() { return sprites[currentFrame]; }
}

public enum TsuchinokoAction {
	MOVE1,
}
