/*
 * Drives one field creature or leaf through its life with a per-frame state machine in Update: it
 * rises from the ground, idles, is caught by a press or drag, then flies into the pot or is thrown
 * off screen and fades out. Setup must run before the first Update, because every state reads
 * info, master, gs and spriteSet. Each state advances its own elapsedTime and eases from startPos;
 * both are reset in one place when the state changes. MaskSprite re-crops the sprites whenever
 * frame, height or scale changes, so the body looks cut off at the ground line. On a catch, user
 * counts and item totals are updated and the scene is told to sort, open dialogs or start effects.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class FieldTsuchinoko : MonoBehaviour
{
	/// <summary>
	/// Height above initPos at which the body is fully out; it is also the height of the cropped
	/// strip while the body idles.
	/// </summary>
	private const float VISIBLE_HEIGHT = 100f;
				/// <summary>
				/// At 60 frames per second this is 300 units per second, so HIDE reaches 100 in
				/// about 1/3 second.
				/// </summary>
				private const float GROW_SPEED = 5f;
	private const float MAX_SCALE = 2f;
					private const float SCALE_UP_TIME = 1f / 3f;
				/// <summary>
				/// At 60 frames per second the stretch shrinks 6 per second, so going from
				/// MAX_SCALE 2 back to 1 takes about 1/6 second.
				/// </summary>
				private const float SCALE_DOWN_SPEED = 0.1f;
	private const float UP_TIME = 0.75f;
		private const float UP_FADE_WAIT_TIME = UP_TIME;
	/// <summary>
	/// A caught creature that lights up waits 1.5 seconds instead of 0.75 before moving to the pot.
	/// </summary>
	private const float RARE_UP_FADE_WAIT_TIME = UP_TIME * 2f;
			private const float MOVE_TIME = 1f / 3f;
			private const float THROW_TIME = 2f / 3f;
	private const float UP_HEIGHT = 200f;
				private const float SHAKE_TIME = 4f / 3f;
	private const float SHAKE_WIDTH = 25f;
				private const float FADE_OUT_TIME = 1f / 6f;
					/// <summary>
					/// In seconds; the wait before the next idle animation is drawn from 0 to about
					/// 16.7 seconds.
					/// </summary>
					private const float MAX_ANIMATION_INTERVAL = 50f / 3f;
				private const float POP_TIME = 0.2f;
	private const float POP_HEIGHT = 25f;
				/// <summary>
				/// Shifts the pot target left so the body sits over the shake point.
				/// </summary>
				private const float TSUCHINOKO_CENTER_DX = 10f;
	private const float MIN_VOICE_INTERVAL = 20f;
	private const float MAX_VOICE_INTERVAL = 60f;
	/// <summary>
	/// The speeds are given per frame at this rate.
	/// </summary>
	private const float FRAMES_PER_SECOND = 60f;
	/// <summary>
	/// Every 10000th catch of the base creature also counts as a king catch, e.g. counts 10000 and
	/// 20000.
	/// </summary>
	private const int KING_NUM = 10000;

	[SerializeField]
	private GameObject rareLight = null;
	[SerializeField]
	private GameObject ticketPrefab = null;
	[SerializeField]
	private GameObject dropTicketPrefab = null;
	[SerializeField]
	private GameObject omanjyuPrefab = null;

	/// <summary>
	/// Creatures run HIDE to WAIT, may hop between WAIT and HOP, and on a catch go UP_WAIT, then
	/// DOWN back to WAIT while power remains, otherwise UP, FADE_WAIT, MOVE, then IN, SHAKE,
	/// FADE_OUT. Leaves go MOVE, THROW, FADE_OUT instead.
	/// </summary>
	public enum STATE
	{
		HIDE,
		WAIT,
		HOP,
		UP_WAIT,
		UP,
		DOWN,
		FADE_WAIT,
		FADE_OUT,
		MOVE,
		THROW,
		IN,
		SHAKE,
		PAUSE,
	}

	/// <summary>
	/// MAX is the count used for the random pick in Setup, so only LINEAR and IN_BOUNCE are chosen.
	/// </summary>
	public enum EASING
	{
		LINEAR,
		IN_BOUNCE,
		MAX,
	}

	private GameScene gs;
	/// <summary>
	/// State saved by Pause and restored by Play; it holds HIDE until Pause is first called.
	/// </summary>
	private STATE pauseState;

	[System.NonSerialized]
	public int serial;

	private STATE state;
	[System.NonSerialized]
	public Vector3 initPos;
	private Vector3 position;
	private Vector3 scale;
	private Vector3 lastPos;
	private Vector3 lastScale;
	private bool isClipping;
	private Color color;
	private float spriteHeight;
	private float elapsedTime;
	private Vector3 startPos;
	private Color startColor;
	private int lastSpriteFrame;
	private EASING easing;
	[System.NonSerialized]
	public bool isCatch;
	private float nextAnimationTime;
	private float nextVoiceTime;
	private bool isRare;
	private Vector3 throwPositon;
	[System.NonSerialized]
	public bool isPotIn;
	/// <summary>
	/// Extra catches the object absorbs before it is taken; Setup stores info.power - 1, so power 3
	/// bounces back twice and rises on the third catch.
	/// </summary>
	private int power;
	private Animator tail;

	[System.NonSerialized]
	public TsuchinokoInfo info;

	private bool isLight;
	private	bool isNew;
	private	bool isKing;

	private SpriteRenderer sr;
	private SpriteRenderer rsr;
	private SpriteRenderer tsr;
	private Sprite baseSprite;
	private int order;
	private SpriteSet spriteSet;
	private Sprite ticket;
	/// <summary>
	/// Every sprite made by Sprite.Create is kept here, so it can be destroyed when a newer crop
	/// replaces it.
	/// </summary>
	private System.Collections.Generic.List<Sprite> cropedSprites = new System.Collections.Generic.List<Sprite>();

	[System.NonSerialized]
	public TsuchinokoMasterData master;

	void Start()
	{
	}
	
	void Update()
	{
		// While paused nothing advances: timers, sounds and animations stay frozen.
		if (state == STATE.PAUSE)
		{
			return;
		}

		// Transitions are collected in next and applied once at the end, so the new state starts
		// on the following frame with a zero elapsedTime.
		STATE next = state;

		bool isFeverAppear = false;
		bool isKingAppear = false;
		bool isNewAppear = false;

		if (state == STATE.HIDE)
		{
			spriteHeight += Time.deltaTime * FRAMES_PER_SECOND * GROW_SPEED;
			if (spriteHeight > VISIBLE_HEIGHT)
			{
				spriteHeight = VISIBLE_HEIGHT;
			}
			position.y = initPos.y + spriteHeight;
			transform.localPosition = position;

			if (spriteHeight >= VISIBLE_HEIGHT)
			{
				next = STATE.WAIT;
			}
		}

		if (state == STATE.HOP)
		{
			// Sine arc that lifts the body 25 units and lands it back after 0.2 seconds.
			position.y = hop(elapsedTime, startPos.y, POP_HEIGHT, POP_TIME);
			elapsedTime += Time.deltaTime;
			if (elapsedTime > POP_TIME)
			{
				position.y = startPos.y;
				next = STATE.WAIT;
			}
			transform.localPosition = position;
		}
		
		if (state == STATE.UP_WAIT)
		{
			// Stretch time is 1/3 second, or 1/3 + 1/6 = 0.5 second with the bounce easing.
			float length = SCALE_UP_TIME;
			if (easing == EASING.IN_BOUNCE)
			{
				length += FADE_OUT_TIME;
			}

			if (easing == EASING.IN_BOUNCE)
			{
				// Both easings take scale.y from 1 to 2 over length.
				scale.y = Easing.easeInBounce(elapsedTime, 1f, 1f, length);
			}
			else
			{
				scale.y = Easing.easeLinear(elapsedTime, 1f, 1f, length);
			}
			elapsedTime += Time.deltaTime;
			if (elapsedTime > length)
			{
				scale.y = MAX_SCALE;

				// A remaining power absorbs this catch; only the last catch plays the rise sound
				// and attaches any ticket or omanjyu.
				next = power > 0 ? STATE.DOWN : STATE.UP;
				if (next == STATE.UP)
				{
					SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.TSUCHINOKO_UP, false);

					CheckTicket();
					CheckOmanjyu();
					CheckSuperTsuchinoko();
					CheckUltraTsuchinoko();
				}
			}
			transform.localScale = scale;
			
			// The sprite pivot is its top, so raising the top by spriteHeight times the extra
			// scale keeps the bottom on the ground line: at scale 2 and spriteHeight 100 the top
			// sits 200 above initPos.
			position.y = initPos.y + VISIBLE_HEIGHT + spriteHeight * (scale.y - 1f);
			transform.localPosition = position;
		}
		else if (state == STATE.DOWN)
		{
			// DOWN lasts a single frame: it uses up one power and snaps back to the idle pose.
			power--;
			scale.y = 1f;
			transform.localScale = scale;
			
			position.y = initPos.y + VISIBLE_HEIGHT;
			transform.localPosition = position;

			next = STATE.WAIT;
		}
		else if (state == STATE.UP)
		{
			float s = scale.y - Time.deltaTime * FRAMES_PER_SECOND * SCALE_DOWN_SPEED;
			if (s < 1f)
			{
				s = 1f;
			}
			scale.y = s;
			transform.localScale = scale;
			
			// Rises UP_HEIGHT (200) above the start over 0.75 seconds, overshooting a little on
			// the way.
			position.y = Easing.easeOutBack(elapsedTime, startPos.y, UP_HEIGHT, UP_TIME);
			transform.localPosition = position;
			
			elapsedTime += Time.deltaTime;
			if (elapsedTime > UP_TIME)
			{
				// Disabling the collider stops any further presses or drags on a caught object.
				GetComponent<BoxCollider2D>().enabled = false;

				// AddCount runs first because IsNewTsuchinoko and IsKing read the updated count; a
				// count of exactly 1 means a first catch.
				AddCount();

				isCatch = true;
				isNew = IsNewTsuchinoko();
				isKing = IsKing();

				isLight = IsBackLight();

				if (info.isTsuchinoko && isLight)
				{
					SoundPlayer.GetInstance().PlaySe(GetSe(), false);
				}

				next = STATE.FADE_WAIT;
			}
		}
		else if (state == STATE.FADE_WAIT)
		{
			// Cropping is turned off once caught, so the full sprite is drawn while it flies.
			isClipping = false;
			
			if (isLight)
			{
				rareLight.SetActive(true);
			}
			
			elapsedTime += Time.deltaTime;
			float fade = isLight ? RARE_UP_FADE_WAIT_TIME : UP_FADE_WAIT_TIME;
			if (elapsedTime > fade)
			{
				// These flags are set only on the frame the wait ends; the dialogs and effects are
				// started after the state change at the end of Update.
				isNewAppear = isNew;
				isKingAppear = isKing;
				isFeverAppear = master.type == (int)TsuchinokoMaster.Type.FEVER;

				rareLight.SetActive(false);
				
				gs.Sort();

				SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.PLAYER_NET, false);

				next = STATE.MOVE;
			}
		}
		else if (state == STATE.MOVE)
		{
			Vector3 p = gs.inPosition.transform.localPosition;
			position.x = Easing.easeOutQuad(elapsedTime, startPos.x, p.x - startPos.x, MOVE_TIME);
			position.y = Easing.easeOutQuad(elapsedTime, startPos.y, p.y - startPos.y, MOVE_TIME);
			transform.localPosition = position;
			
			elapsedTime += Time.deltaTime;
			if (elapsedTime > MOVE_TIME)
			{
				// Creatures go on into the pot; leaves are thrown to the side.
				next = info.isTsuchinoko ? STATE.IN : STATE.THROW;
			}
		}
		else if (state == STATE.THROW)
		{
			// elapsedTime is exactly 0 only on the first frame after a transition, so items are
			// split off only once.
			if (elapsedTime == 0f)
			{
				SeparateTicket();
				SeparateOmanjyu();
			}
			
			Vector3 p = throwPositon;
			position.x = Easing.easeOutQuad(elapsedTime, startPos.x, p.x - startPos.x, THROW_TIME);
			position.y = Easing.easeOutQuad(elapsedTime, startPos.y, throwPositon.y - startPos.y, THROW_TIME);
			transform.localPosition = position;
			
			elapsedTime += Time.deltaTime;
			if (elapsedTime > THROW_TIME)
			{
				next = STATE.FADE_OUT;
			}
		}
		else if (state == STATE.IN)
		{
			if (elapsedTime == 0f)
			{
				isPotIn = true;

				gs.SetPotIn();
			}

			Vector3 p = gs.shakePosition.transform.localPosition;
			p.x -= TSUCHINOKO_CENTER_DX;
			position.x = Easing.easeLinear(elapsedTime, startPos.x, p.x - startPos.x, MOVE_TIME);
			position.y = Easing.easeLinear(elapsedTime, startPos.y, p.y - startPos.y, MOVE_TIME);
			transform.localPosition = position;
			
			elapsedTime += Time.deltaTime;
			if (elapsedTime > MOVE_TIME)
			{
				next = STATE.SHAKE;
			}
		}
		else if (state == STATE.SHAKE)
		{
			// Holding the timer at 0 makes the idle animation restart as soon as it ends, for as
			// long as the shake lasts.
			nextAnimationTime = 0f;

			// Horizontal jitter whose amplitude shrinks from 25 to 0 over the shake time.
			position.x = shake(elapsedTime, startPos.x, SHAKE_WIDTH, SHAKE_TIME);
			transform.localPosition = position;
			
			elapsedTime += Time.deltaTime;
			if (elapsedTime > SHAKE_TIME)
			{
				next = STATE.FADE_OUT;
			}
		}
		else if (state == STATE.FADE_OUT)
		{
			Vector3 p = gs.potPosition.transform.localPosition;
			position.y = Easing.easeLinear(elapsedTime, startPos.y, p.y - startPos.y, FADE_OUT_TIME);
			transform.localPosition = position;
			
			elapsedTime += Time.deltaTime;

			// Alpha falls from its starting value to 0, slowly at first, over 1/6 second while the
			// body sinks to the pot.
			color.a = Easing.easeInCubic(elapsedTime, startColor.a, -startColor.a, FADE_OUT_TIME);
			SetColor(color);

			if (elapsedTime > FADE_OUT_TIME)
			{
				Remove();
			}
		}
		
		// Once an animation has ended and its wait is over, a waiting creature hops half the time;
		// otherwise the animation plays with its tail sound.
		if (!spriteSet.isPlaying && nextAnimationTime <= 0f)
		{
			if (info.isTsuchinoko && state == STATE.WAIT && Random.Range(0, 2) == 0)
			{
				next = STATE.HOP;
			}
			else
			{
				PlayTailSe();
				spriteSet.play((int)TsuchinokoAction.MOVE1 + 1);
			}

			nextAnimationTime = Random.Range(0f, MAX_ANIMATION_INTERVAL);
		}
		if (nextAnimationTime > 0f)
		{
			nextAnimationTime -= Time.deltaTime;
		}

		PlayVoice();
		spriteSet.update();
		MaskSprite();
		
		// startPos and startColor are captured here, so each eased state starts from where the
		// last one ended.
		if (next != state) {
			elapsedTime = 0f;
			startPos = position;
			startColor = color;
			state = next;
		}

		// A king catch removes the object and starts the king effect; a new catch opens the
		// dialog, and a fever type starts its effect only when the catch is not new, but is
		// removed in both cases.
		if( isKingAppear ){
			gs.StartKingEffect();
			Remove();
		}

		if(isNewAppear){
			gs.OpenTsuchinokoDialog(info.id);
		}
		else if(isFeverAppear){
			gs.StartFeverEffect();
		}

		if(isFeverAppear){
			Remove();
		}
	}

	public void Pause()
	{
		pauseState = state;
		state = STATE.PAUSE;
	}

	public void Play()
	{
		state = pauseState;
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			Up();
		}
	}
	
	void OnDragOver()
	{
		Up();
	}

	/// <summary>
	/// master must be loaded before SetTsuchinoko, which reads master.type; with isVisibled the
	/// object skips HIDE and starts fully out.
	/// </summary>
	public void Setup(GameScene gs, TsuchinokoInfo info, bool isVisibled)
	{
		this.gs = gs;
		this.info = info;

		master = TsuchinokoMaster.GetTsuchinoko(info.id);

		if (info.isTsuchinoko)
		{
			SetTsuchinoko();
		}
		else
		{
			SetLeaf();
		}

		name = "tsuchinoko";
		initPos = new Vector2(info.x, info.y);
		lastPos = initPos;
		transform.localPosition = initPos;
		position = transform.localPosition;
		scale = transform.localScale;

		sr = GetComponentInChildren<SpriteRenderer>();
		rsr = rareLight.GetComponent<SpriteRenderer>();
		spriteHeight = 0f;
		easing = (EASING)Random.Range(0, (int)EASING.MAX);
		isClipping = true;
		isCatch = false;
		isPotIn = false;
		isRare = info.isRare;
		// power is lowered by 1 here because the final catch is handled by UP, not DOWN.
		power = info.power - 1;
		nextAnimationTime = Random.Range(0f, MAX_ANIMATION_INTERVAL);
		nextVoiceTime = Random.Range(MIN_VOICE_INTERVAL, MAX_VOICE_INTERVAL);
		throwPositon = gs.outPosition.transform.localPosition;
		// Random.Range(0, 2) gives 0 or 1, so the factor is -1 or 1, and leaves are thrown to
		// either side at random.
		throwPositon.x *= Random.Range(0, 2) * 2 - 1;
		state = STATE.HIDE;

		if (isVisibled)
		{
			state = STATE.WAIT;
			spriteHeight = VISIBLE_HEIGHT;
			position.y = initPos.y + spriteHeight;
			transform.localPosition = position;
		}
	}

	private void SetTsuchinoko()
	{
		GameObject obj = (GameObject)Resources.Load("Prefabs/Tsuchinoko/Tsuchinoko");
		spriteSet = ((GameObject)Instantiate(obj)).GetComponent<SpriteSet>();
		spriteSet.gameObject.transform.parent = gameObject.transform;

		if (master.type == (int)TsuchinokoMaster.Type.RARE)
		{
			spriteSet.sprites = new Sprite[1];
			// The rare type replaces the whole animation with one sprite.
			spriteSet.sprites[0] = Resources.Load<Sprite>("Prefabs/Tsuchinoko/Sprites/tutinoko_" + info.id + "_01");
		}
		else
		{
			// An id such as 7 becomes "07", and each "tutinoko_<digits>" in a frame name is
			// replaced, e.g. "tutinoko_01_03" becomes "tutinoko_07_03".
			string id = string.Format("{0:D2}", info.id);
			Regex reg = new Regex(@"tutinoko_\d+");
			for (int i = 0; i < spriteSet.sprites.Length; i++)
			{
				string name = reg.Replace(spriteSet.sprites[i].name, "tutinoko_" + id);
				spriteSet.sprites[i] = Resources.Load<Sprite>("Prefabs/Tsuchinoko/Sprites/" + name);
			}
		}

		SetRandomSpriteSetStart();

		RepositionRareLight(spriteSet.gameObject.transform, spriteSet.sprites[0].rect.height);
	}

	/// <summary>
	/// Rotates the frame list so the idle animation starts at a random frame: with 4 frames and
	/// start 2 the order becomes 2, 3, 0, 1.
	/// </summary>
	private void SetRandomSpriteSetStart()
	{
		Sprite[] sprites = new Sprite[spriteSet.sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i] = spriteSet.sprites[i];
		}

		int start = Random.Range(0, spriteSet.sprites.Length);

		for (int i = 0; i < sprites.Length; i++)
		{
			spriteSet.sprites[i] = sprites[(i + start) % sprites.Length];
		}
	}

	private void SetLeaf()
	{
		GameObject obj = (GameObject)Resources.Load("Prefabs/Tsuchinoko/Leaf");
		spriteSet = ((GameObject)Instantiate(obj)).GetComponent<SpriteSet>();
		spriteSet.gameObject.transform.parent = gameObject.transform;

		// Leaf ids are offset by 100, so id 105 loads the "leaf_05" frames.
		string id = string.Format("{0:D2}", info.id - 100);
		Regex reg = new Regex(@"leaf_\d+");
		for (int i = 0; i < spriteSet.sprites.Length; i++)
		{
			string name = reg.Replace(spriteSet.sprites[i].name, "leaf_" + id);
			spriteSet.sprites[i] = Resources.Load<Sprite>("Prefabs/Tsuchinoko/Sprites/" + name);
		}
	}

	private void AddTicket()
	{
		// ticket holds the sprite that SetCropedSprites crops for the attached item each time the
		// mask changes.
		ticket = ticketPrefab.GetComponent<SpriteRenderer>().sprite;

		Transform obj = ((GameObject)Instantiate(ticketPrefab)).transform;
		obj.parent = gameObject.transform;
		obj.localPosition = ticketPrefab.transform.localPosition;
		obj.localScale = ticketPrefab.transform.localScale;
		tsr = obj.GetComponent<SpriteRenderer>();
		// The renderer stays hidden until SetCropedSprite gets a positive height.
		tsr.enabled = false;

		RepositionRareLight(obj, ticket.rect.height);
	}

	private void AddOmanjyu()
	{
		// Shares the ticket and tsr fields with AddTicket, so only one attached item is cropped
		// and ordered.
		ticket = omanjyuPrefab.GetComponent<SpriteRenderer>().sprite;
		
		Transform obj = ((GameObject)Instantiate(omanjyuPrefab)).transform;
		obj.parent = gameObject.transform;
		obj.localPosition = omanjyuPrefab.transform.localPosition;
		obj.localScale = omanjyuPrefab.transform.localScale;
		tsr = obj.GetComponent<SpriteRenderer>();
		tsr.enabled = false;
		
		RepositionRareLight(obj, ticket.rect.height);
	}

	private void RepositionRareLight(Transform t, float h)
	{
		Vector3 p = rareLight.transform.localPosition;
		// Places the light half of the given height below the target's local y.
		p.y = t.localPosition.y - h / 2;
		rareLight.transform.localPosition = p;
	}

	private void SeparateTicket()
	{
		if (!info.hasTicket)
		{
			return;
		}

		// The attached copy is hidden and a separate drop ticket is spawned in the field at this
		// object's position, keeping its draw order.
		tsr.gameObject.SetActive(false);

		Transform obj = ((GameObject)Instantiate(dropTicketPrefab)).transform;
		obj.parent = gs.field.transform;
		obj.localPosition = dropTicketPrefab.transform.localPosition + transform.localPosition;
		obj.localScale = dropTicketPrefab.transform.localScale;
		SpriteRenderer osr = obj.GetComponent<SpriteRenderer>();
		osr.sortingOrder = tsr.sortingOrder;

		obj.GetComponent<Ticket>().PotIn(gs);

		info.hasTicket = false;
	}

	private void SeparateOmanjyu()
	{
		if (!info.hasOmanjyu)
		{
			return;
		}
		
		// The attached omanjyu itself is moved into the field, rather than a new one being
		// spawned.
		Transform obj = tsr.transform;
		obj.parent = gs.field.transform;
		obj.localPosition = omanjyuPrefab.transform.localPosition + transform.localPosition;
		obj.localScale = omanjyuPrefab.transform.localScale;

		tsr.GetComponent<Omanjyu>().PotIn(gs);

		info.hasOmanjyu = false;
	}
	
	private void SetCropedSprites(float h)
	{
		SetCropedSprite(spriteSet.getCurrentSprite(), sr, h, order);
		if (tsr != null)
		{
			// The item is offset by its own local y, so it is clipped against the same ground line
			// and drawn two orders above the body.
			SetCropedSprite(ticket, tsr, h + tsr.transform.localPosition.y, order + 2);
		}
	}

	private void SetCropedSprite(Sprite baseSprite, SpriteRenderer sr, float h, int order)
	{
		// Sprite rects count y from the bottom, so moving y up by height - h keeps the top h rows:
		// a height of 80 with h 30 gives y + 50 and height 30.
		Rect frameRect = baseSprite.rect;
		if (isClipping)
		{
			if (h > frameRect.height)
			{
				h = frameRect.height;
			}
			frameRect.y += frameRect.height - h;
			frameRect.height = h;
		}
		
		// Top-center pivot at 1 pixel per unit, so the crop hangs down from the object's position.
		Sprite s = Sprite.Create(baseSprite.texture, frameRect, new Vector2(0.5f, 1.0f), 1.0f);
		// A cropped sprite made here before is destroyed when it is replaced.
		if (cropedSprites.Remove(sr.sprite))
		{
			Destroy(sr.sprite);
		}
		cropedSprites.Add(s);
		sr.sprite = s;
		sr.sortingOrder = order;

		// The renderer is only switched on here, once something is visible; it is never switched
		// off.
		if (h > 0f)
		{
			sr.enabled = true;
		}
	}
	
	private void MaskSprite()
	{
		// Skips the texture work when the frame, height and stretch are unchanged since the last
		// crop.
		if (spriteSet.currentFrame == lastSpriteFrame && position.y == lastPos.y && scale.y == lastScale.y)
		{
			return;
		}

		// Visible height in sprite units: while stretching, 100 * scale above initPos divided by
		// scale keeps it at 100.
		float h = (position.y - initPos.y) / scale.y;
		SetCropedSprites(h);

		lastPos.y = position.y;
		lastScale = scale;
		lastSpriteFrame = spriteSet.currentFrame;
	}
	
	public void SetOrder(int order)
	{
		sr.sortingOrder = order;

		// The light draws above the body when an item is carried and below it otherwise; the item
		// itself draws two above the body.
		rsr.sortingOrder = order + (info.hasTicket || info.hasOmanjyu ? 1 : -1);
		if (tsr != null)
		{
			tsr.sortingOrder = order + 2;
		}
		this.order = order;

		position = transform.localPosition;
		// z follows the order, so higher orders sit nearer the camera.
		position.z = -order;
		transform.localPosition = position;
	}

	private void Up()
	{
		// Only an object that is rising, waiting or hopping can be caught; a caught object ignores
		// further input.
		if (state != STATE.HIDE && state != STATE.WAIT && state != STATE.HOP)
		{
			return;
		}

		// elapsedTime is reset here because this change skips the reset at the end of Update;
		// startPos keeps its last value.
		elapsedTime = 0f;
		state = STATE.UP_WAIT;
	}

	private void AddCount()
	{
		if (info.hasTicket)
		{
			UserData.GetTicketItem().num++;

			// Undoes the increment made in CheckTicket when the ticket was attached.
			gs.ticketLeafNum--;
		}

		if (info.hasOmanjyu)
		{
			UserData.GetOmanjyuItem().num++;
			
			gs.omanjyuLeafNum--;
		}

		if (info.isTsuchinoko)
		{
			UserData.AddTsuchinokoCount(info.id);
			TrackTsuchinokoEvent(info.id);

			// IsKing reads the count just raised, so the 10000th catch adds one extra king count.
			if (IsKing())
			{
				UserData.AddTsuchinokoCount((int)TsuchinokoID.KING);
				TrackTsuchinokoEvent((int)TsuchinokoID.KING);
			}
		}
	}

	private void TrackTsuchinokoEvent(int id)
	{
		if (gs.isTutorial)
		{
			return;
		}

		// Only the first catch of an id is reported, and never during the tutorial.
		if (UserData.GetTsuchinokoCount(id) != 1)
		{
			return;
		}

		gs.TrackTsuchinokoEvent(id);
	}

	private bool IsNewTsuchinoko()
	{
		if (gs.isTutorial)
		{
			// In the tutorial, whether a catch is new depends on the tutorial step, not on the
			// count.
			return gs.tc.GetStep() == TutorialMessageMasterData.STEP_GAME1;
		}

		if (!info.isTsuchinoko)
		{
			return false;
		}

		return UserData.GetTsuchinokoCount(info.id) == 1;
	}

	private bool IsKing()
	{
		if (info.id != (int)TsuchinokoID.BASE_TSUCHINOKO)
		{
			return false;
		}

		return (UserData.GetTsuchinokoCount(info.id) % KING_NUM) == 0;
	}

	private bool IsBackLight()
	{
		return info.hasTicket || info.hasOmanjyu || isRare;
	}

	private int GetSe()
	{
		int type = master.type;
		if (type == (int)TsuchinokoMaster.Type.ULTRA)
		{
			return (int)SoundPlayer.SE.TSUCHINOKO_ULTRA;
		}
		else if (type == (int)TsuchinokoMaster.Type.SUPER)
		{
			return (int)SoundPlayer.SE.TSUCHINOKO_SUPER;
		}
		else if (type == (int)TsuchinokoMaster.Type.RARE)
		{
			return (int)SoundPlayer.SE.TSUCHINOKO_RARE;
		}

		// Any other type falls back to the king sound.
		return (int)SoundPlayer.SE.TSUCHINOKO_KING;
	}

	private void PlayTailSe()
	{
		if (!info.isTsuchinoko)
		{
			return;
		}
		if (master.se == (int)TsuchinokoSESetType.NONE)
		{
			return;
		}

		PlayTailSeNow();

		// master.se 1 maps to TAIL1, 2 to the next sound, and so on; the sound plays again once
		// the first has finished.
		int se = (int)SoundPlayer.SE.TSUCHINOKO_TAIL1 + master.se - 1;
		float length = SoundPlayer.GetInstance().se[se].length;

		Invoke("PlayTailSeNow", length);
	}

	void PlayTailSeNow()
	{
		int se = (int)SoundPlayer.SE.TSUCHINOKO_TAIL1 + master.se - 1;
		SoundPlayer.GetInstance().PlaySe(se, false);
	}

	private void PlayVoice()
	{
		if (!info.isTsuchinoko)
		{
			return;
		}

		// The timer keeps counting down in every state, but the voice plays only in WAIT; a timer
		// that ran out elsewhere fires on the next WAIT frame.
		if (nextVoiceTime <= 0f && state == STATE.WAIT)
		{
			SoundPlayer.GetInstance().PlaySe((int)SoundPlayer.SE.TSUCHINOKO_VOICE, false);
			nextVoiceTime = Random.Range(MIN_VOICE_INTERVAL, MAX_VOICE_INTERVAL);
		}
		if (nextVoiceTime > 0f)
		{
			nextVoiceTime -= Time.deltaTime;
		}
	}

	private void SetColor(Color color)
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>();

		foreach (UISprite s in sprites)
		{
			s.color = color;
		}
	}

	private void Remove()
	{
		gs.Remove(this);
	}

	private void CheckTicket()
	{
		if (!info.hasTicket)
		{
			return;
		}

		// When the scene refuses another ticket, the flag is cleared, so neither the count nor the
		// light is applied.
		if (!gs.CheckTicketNum())
		{
			info.hasTicket = false;
			return;
		}

		AddTicket();

		// Counted here on attach; AddCount subtracts it once the catch completes.
		gs.ticketLeafNum++;
	}

	private void CheckOmanjyu()
	{
		if (!info.hasOmanjyu)
		{
			return;
		}
		
		if (!gs.CheckOmanjyuNum())
		{
			info.hasOmanjyu = false;
			return;
		}
		
		AddOmanjyu();

		gs.omanjyuLeafNum++;
	}

	private void CheckSuperTsuchinoko()
	{
		// スーパーツチノコ以外スルー.
		if (master.type != (int)TsuchinokoMaster.Type.SUPER)
		{
			return;
		}

		// 移動させる.
		GameManager.MoveSuperTsuchinoko(master.id);
	}

	private void CheckUltraTsuchinoko()
	{
		// ウルトラツチノコ以外スルー.
		if (master.type != (int)TsuchinokoMaster.Type.ULTRA)
		{
			return;
		}

		// 移動させる.
		GameManager.MoveUltraTsuchinoko(master.id);
	}

	public static float shake(float t, float b, float c, float d)
	{
		// Amplitude falls linearly: at t = d / 2 a width of 25 gives a random offset between -12.5
		// and 12.5.
		c *= (1f - t / d);
		return b + UnityEngine.Random.Range(-c, c);
	}
	
	public static float hop(float t, float b, float c, float d)
	{
		// Half a sine wave: starts and ends at b and peaks at b + c when t = d / 2.
		return c * Mathf.Sin(t * Mathf.PI / d) + b;
	}
}

/// <summary>
/// Creature ids that the catching rules name.
/// </summary>
public enum TsuchinokoID
{
	BASE_TSUCHINOKO = TsuchinokoMasterData.ID_PURUNOKO,
	KING = TsuchinokoMasterData.ID_KING,
}

/// <summary>
/// The tail sound set of a creature (master.se); NONE has none.
/// </summary>
public enum TsuchinokoSESetType
{
	NONE = 0,
}
