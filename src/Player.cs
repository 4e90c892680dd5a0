/*
 * Moves a pode along its own velocity each physics step. Update reads the horizontal axis and
 * latches button presses. FixedUpdate spends those presses once, picks a dash, slam or
 * steering-plus-gravity velocity and writes it to rbody; Move then clips the step against
 * solidMask, x before y, and sets onGround. Dash, tiredness, kick and knock recovery run as
 * coroutines whose handles and flags block repeats, and Kill stops them all and resets those
 * flags. Booster and Flatgrass set public fields that FixedUpdate reads, namely Boosting and
 * flatgrasses_occupied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player pode: runs, jumps, dashes, slams and kicks from its Rewired player. Each step it
/// applies its own gravity and moves its transform by its velocity, stopping on solidMask
/// colliders. Feet reports the surface below it.
/// </summary>
public class Player : MonoBehaviour {

	[Header("Parts")]
	public Hat hat;
	public Head head;
	public Face face;
	public SquishHitbox squishHitbox;
	public Rigidbody2D giftAnchor;
	public PlayerShadow shadow;
	public PlayerStomp stomp;
	/// <summary>
	/// Layers that Cast tests; within them, triggers, any Player's colliders and this player's own
	/// stomp collider are still skipped.
	/// </summary>
	public LayerMask solidMask;

	[HideInInspector] public Rigidbody2D rbody;
	[HideInInspector] public PlayerAchievementMgr achievementMgr;
	[HideInInspector] public AudioClipPlayer _audio;
	[HideInInspector] public Rewired.Player player_controller;

	[HideInInspector] public Color headColor;
	[HideInInspector] public string PlayerName;
	[HideInInspector] public int rewiredPlayerID;
	[HideInInspector] public bool inGame;
	[HideInInspector] public bool alive = true;
	/// <summary>
	/// False during a knock and after Kill; Update then zeroes move, and FixedUpdate skips input
	/// and steering while gravity still acts.
	/// </summary>
	[HideInInspector] public bool canControl = true;
	[HideInInspector] public bool hasGift;
	[HideInInspector] public int currentRoomIndex;
	[HideInInspector] public bool slamming;
	[HideInInspector] public bool slammingInAir;
	[HideInInspector] public bool canSlam = true;
	[HideInInspector] public bool Boosting;
	[HideInInspector] public bool Transitioning;
	[HideInInspector] public bool isInked;
	[HideInInspector] public bool ledgeBody;
	[HideInInspector] public bool ledgeHead;
	/// <summary>
	/// These are counts, so overlapping zones add up. While slippyInSoles is above zero,
	/// acceleration falls to slipAccel; while flatgrasses_occupied is above zero, top speed is
	/// halved to 5. Revive sets both to zero.
	/// </summary>
	[HideInInspector] public int slippyInSoles;
	[HideInInspector] public int flatgrasses_occupied;
	[HideInInspector] public int kickTentacleIndex = 1;
	/// <summary>
	/// KickLeg eases this from (direction * 1.2, 0.3) down to zero over a kick; it is zero
	/// otherwise.
	/// </summary>
	[HideInInspector] public Vector2 kickOffset;

	Surface _surface = Surface.Air;
	/// <summary>
	/// Feet reports the ground below each step. While this player's own movement has it off the
	/// ground, "nothing below" and ground found while still rising both read as Air, so Air lasts
	/// from take-off to landing.
	/// </summary>
	public Surface surface {
		get { return _surface; }
		set {
			// Example: rising at v.y 5 while off the ground, a Ground report is stored as Air;
			// once Move sets onGround, reports pass unchanged.
			if (!onGround && (value == Surface.None || (value == Surface.Ground && rbody.velocity.y > 0f))) value = Surface.Air;
			_surface = value;
		}
	}

	int direction = 1;
	public int Direction { get { return direction; } }
	public bool Dashing { get; private set; }
	public bool JustKicked { get; private set; }
	public bool Tired { get; private set; }
	public float MaxVelX { get { return 10f; } }
	public float BopSpeed { get { return 15f; } }

	/// <summary>
	/// Example: a jump at 18 against gravity 45 rises for 0.4 s and about 3.6 units.
	/// </summary>
	const float gravity = 45f;
	const float maxFall = 30f;
	const float jumpSpeed = 18f;
	const float groundAccel = 80f;
	const float airAccel = 40f;
	const float slipAccel = 8f;
	const float dashSpeed = 28f;
	const float dashTime = 0.25f;
	const float tiredTime = 0.75f;
	const float slamSpeed = 35f;
	const float kickTime = 0.3f;
	const float kickReach = 1.2f;
	const float kickRadius = 0.9f;
	const float bopTime = 0.5f;
	/// <summary>
	/// Extra downward reach, so a player resting exactly on ground still finds it each step and
	/// keeps onGround.
	/// </summary>
	const float skin = 0.05f;

	Leg[] legs = new Leg[3];
	Collider2D[] colliders;
	CircleCollider2D body;
	Collider2D stompCollider;
	float radius;
	bool onGround;
	bool canDash = true;
	Coroutine dashRoutine, bopRoutine, kickRoutine;

	float move;
	bool jumpPressed, dashPressed, slamPressed, kickPressed;

	RaycastHit2D[] castHits = new RaycastHit2D[8];
	Collider2D[] kickResults = new Collider2D[16];

	void Awake () {
		rbody = GetComponent<Rigidbody2D>();
		achievementMgr = GetComponent<PlayerAchievementMgr>();
		_audio = GetComponent<AudioClipPlayer>();
		body = GetComponent<CircleCollider2D>();
		radius = body.radius;
		for (int i = 0; i < 3; i++) {
			// Find with no path looks only at direct children, so LEG1, LEG2 and LEG3 must be
			// children that carry a Leg, or Awake throws.
			legs[i] = transform.Find("LEG" + (i + 1)).GetComponent<Leg>();
		}
		colliders = GetComponentsInChildren<Collider2D>();
		stompCollider = stomp.GetComponent<Collider2D>();
		shadow.player = this;
		stomp.player = gameObject;
	}

	void Start () {
		head.SetColor(headColor);
		foreach (Leg leg in legs) {
			leg.Init(headColor);
		}
		// PlayerStomp follows the player's localPosition, so it has to share the player's parent.
		stomp.transform.parent = transform.parent;
	}

	void Update () {
		if (player_controller == null) {
			if (!Rewired.ReInput.isReady) return;
			player_controller = Rewired.ReInput.players.GetPlayer(rewiredPlayerID);
		}
		if (!canControl || !alive) {
			move = 0f;
			return;
		}
		move = player_controller.GetAxis("Move Horizontal");
		// Presses are held until the next physics step uses them.
		jumpPressed |= player_controller.GetButtonDown("Jump");
		dashPressed |= player_controller.GetButtonDown("Dash");
		slamPressed |= player_controller.GetButtonDown("Slam");
		kickPressed |= player_controller.GetButtonDown("Kick");
		if (move != 0f || jumpPressed || dashPressed || slamPressed || kickPressed) FestivalTimeOutManager.Reset();
	}

	void FixedUpdate () {
		JustKicked = false;
		float dt = Time.fixedDeltaTime;
		Vector2 v = rbody.velocity;
		bool control = canControl && alive;
		// Casts ignore players, so standing on a head leaves onGround false; a surface of Player
		// with v.y at or below 0 still counts as grounded, which lets a pode jump off heads.
		bool grounded = onGround || ((surface == Surface.Ground || surface == Surface.Player) && v.y <= 0f);

		// The 0.2 dead zone keeps a resting stick from turning the pode, since Mathf.Sign(0) is 1.
		if (control && !Dashing && Mathf.Abs(move) > 0.2f && Mathf.Sign(move) != direction) {
			direction = -direction;
			head.Flip();
			hat.Flip(direction);
		}

		if (control) {
			if (jumpPressed && grounded) {
				v.y = jumpSpeed;
				onGround = false;
				// With grounded cleared, a slam pressed in the same step starts at once and
				// replaces the jump velocity.
				grounded = false;
				surface = Surface.Air;
				Squish(SquishType.JUMP);
			}
			if (dashPressed && canDash && !Dashing) {
				StartDash();
			}
			// In this class only SignalBoppedPlayer sets canSlam true again, so a slam stays spent
			// until then.
			if (slamPressed && !grounded && canSlam && !slamming) {
				EndDash(true);
				slamming = true;
				slammingInAir = true;
				canSlam = false;
				v = new Vector2(0f, -slamSpeed);
				rbody.velocity = v;
				Squish(SquishType.SLAM);
			}
			if (kickPressed && kickRoutine == null) {
				Kick();
			}
		}
		// Presses are dropped every step, used or not, so a jump pressed in the air is not kept
		// for landing.
		jumpPressed = dashPressed = slamPressed = kickPressed = false;

		// A dash holds 28 along the facing with no gravity; a slam falls at a fixed 35 until Move
		// finds ground.
		if (Dashing) {
			v = new Vector2(direction * dashSpeed, 0f);
		} else if (slamming && !onGround) {
			v = new Vector2(0f, -slamSpeed);
		} else {
			if (control) {
				// Example: on flat grass the target is 5; grounded with move 1 and dt 0.02, v.x
				// gains 80 * 0.02 = 1.6 per step and reaches 5 on the fourth step.
				float maxV = flatgrasses_occupied > 0 ? MaxVelX * 0.5f : MaxVelX;
				float accel = grounded ? groundAccel : airAccel;
				if (slippyInSoles > 0 || Boosting) accel = slipAccel;
				v.x = Approach(v.x, move * maxV, accel * dt);
			}
			v.y = Mathf.Max(v.y - gravity * dt, -maxFall);
		}
		rbody.velocity = v;
		Move(v * dt);
	}

	/// <summary>
	/// Steps toward to by at most step without overshooting: Approach(9, 5, 1.6) is 7.4 and
	/// Approach(4.5, 5, 1.6) is 5.
	/// </summary>
	static float Approach (float from, float to, float step) {
		return from < to ? Mathf.Min(from + step, to) : Mathf.Max(from - step, to);
	}

	/// <summary>
	/// Moves along x, then y, stopping at solid colliders.
	/// </summary>
	void Move (Vector2 step) {
		Vector2 pos = transform.position;
		Vector2 v = rbody.velocity;
		RaycastHit2D hit;
		bool wasOnGround = onGround;
		onGround = false;

		if (step.x != 0f) {
			float sx = Mathf.Sign(step.x);
			// Casts from the centre, so the reach is radius plus step, and only steep faces
			// (|normal.x| > 0.5) stop x. Example: radius 0.5, step 0.2 and a wall at 0.6 leave a
			// step of 0.1.
			if (Cast(pos, new Vector2(sx, 0f), radius + Mathf.Abs(step.x), false, out hit) && Mathf.Abs(hit.normal.x) > 0.5f) {
				step.x = sx * Mathf.Max(0f, hit.distance - radius);
				v.x = 0f;
			}
		}
		pos.x += step.x;

		if (step.y <= 0f) {
			// skin lets ground be found even when step.y is 0, and step.y then puts the centre one
			// radius above the hit. Example: radius 0.5 and step -0.3 give a reach of 0.85, and a
			// hit at 0.7 gives a step of -0.2.
			float reach = radius + skin - step.y;
			if (Cast(pos, Vector2.down, reach, true, out hit) && hit.normal.y > 0.5f) {
				step.y = radius - hit.distance;
				onGround = true;
				if (!wasOnGround && v.y < -2f) Squish(SquishType.LAND);
				v.y = 0f;
			}
		} else if (Cast(pos, Vector2.up, radius + step.y, false, out hit) && hit.normal.y < -0.5f) {
			step.y = Mathf.Max(0f, hit.distance - radius);
			v.y = 0f;
		}
		pos.y += step.y;

		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		rbody.velocity = v;
	}

	/// <summary>
	/// Nearest solid hit. Other players and their parts never block; their stomp platforms only
	/// hold from above, and never the player's own.
	/// </summary>
	bool Cast (Vector2 origin, Vector2 dir, float distance, bool down, out RaycastHit2D hit) {
		int n = Physics2D.RaycastNonAlloc(origin, dir, castHits, distance, solidMask);
		for (int i = 0; i < n; i++) {
			Collider2D c = castHits[i].collider;
			// Skips triggers, this player's stomp and anything under a Player; the first remaining
			// hit wins.
			if (c.isTrigger || c == stompCollider || c.GetComponentInParent<Player>() != null) continue;
			if (!down && c.GetComponent<PlayerStomp>() != null) continue;
			hit = castHits[i];
			return true;
		}
		hit = default(RaycastHit2D);
		return false;
	}

	void StartDash () {
		Dashing = true;
		canDash = false;
		head.Spin(dashTime);
		face.SetFace(Face.FaceType.Dashing);
		dashRoutine = StartCoroutine(DashTimer());
	}

	IEnumerator DashTimer () {
		yield return new WaitForSeconds(dashTime);
		dashRoutine = null;
		EndDash(false);
	}

	/// <summary>
	/// A dash that runs its course drops back to running speed; a cancelled one keeps whatever
	/// velocity the caller sets. Either way the player is tired until it can dash again.
	/// </summary>
	public void EndDash (bool cancelled) {
		// A knock or slam outside a dash returns here, so it does not tire the player.
		if (!Dashing) return;
		Dashing = false;
		if (dashRoutine != null) {
			StopCoroutine(dashRoutine);
			dashRoutine = null;
		}
		if (!cancelled) {
			// A dash that ends on time drops to 10 along the facing, with no vertical speed.
			rbody.velocity = new Vector2(direction * MaxVelX, 0f);
		}
		Tired = true;
		face.SetFace(Face.FaceType.Tired);
		StartCoroutine(Recover());
	}

	IEnumerator Recover () {
		yield return new WaitForSeconds(tiredTime);
		Tired = false;
		canDash = true;
		if (face.ActiveFace == Face.FaceType.Tired) face.SetFace(Face.FaceType.Default);
	}

	/// <summary>
	/// Called from FixedUpdate; hits are gathered once, at the press, from a circle of radius 0.9
	/// centred 1.2 ahead, on every layer.
	/// </summary>
	void Kick () {
		JustKicked = true;
		achievementMgr.FiredShot();
		kickTentacleIndex = direction == 1 ? 2 : 0;
		legs[kickTentacleIndex].StartKicking(kickTime);
		kickRoutine = StartCoroutine(KickLeg());

		bool hitSomething = false;
		List<Object> done = new List<Object>();
		// Knock normalises this, so a kicked player flies at 15, about 27 degrees above the
		// facing.
		Vector2 kickDir = new Vector2(direction, 0.5f);
		Vector2 centre = (Vector2)transform.position + Vector2.right * (direction * kickReach);
		int n = Physics2D.OverlapCircleNonAlloc(centre, kickRadius, kickResults, ~0);
		for (int i = 0; i < n; i++) {
			Collider2D c = kickResults[i];
			Player other = c.CompareTag("SquishHitbox") ? c.GetComponentInParent<Player>() : null;
			if (other != null && other != this && other.alive && !done.Contains(other)) {
				done.Add(other);
				hitSomething = true;
				achievementMgr.who_did_i_hit = other;
				other.achievementMgr.GotHitByShot(this);
				other.Knock(kickDir, this);
				continue;
			}
			KickButton kb = c.GetComponentInParent<KickButton>();
			if (kb != null && !done.Contains(kb)) {
				done.Add(kb);
				hitSomething = true;
				kb.KickAction(this);
			}
		}
		Squish(hitSomething ? SquishType.KICK : SquishType.KICKMISS);
	}

	/// <summary>
	/// The kicking leg reaches out ahead and eases back in over the kick.
	/// </summary>
	IEnumerator KickLeg () {
		for (float t = 0f; t < kickTime; t += Time.deltaTime) {
			// Uses frame time and rereads direction each frame. Example: halfway through, at t
			// 0.15, the offset is (direction * 0.6, 0.15).
			kickOffset = new Vector2(direction * kickReach, 0.3f) * (1f - t / kickTime);
			yield return null;
		}
		kickOffset = Vector2.zero;
		kickRoutine = null;
	}

	public void Squish (SquishType type) {
		head.Squish(type, rbody.velocity);
		// The head always squishes, but the sound plays only while PLAYER_SQUISHIES_PLAYING is at
		// most 4, and each play adds one to it.
		if (MusicController.PLAYER_SQUISHIES_PLAYING > 4) return;
		MusicController.PLAYER_SQUISHIES_PLAYING++;
		_audio.PlayClipOnce("squish", 0.5f * AudioManager.sfxVol, Random.Range(1f, 1.5f));
	}

	public void Bop (Vector2 dir, BopType type) {
		Knock(dir, null);
	}

	/// <summary>
	/// A zero dir keeps the velocity the caller gave. A carried gift is ejected along dir, to the
	/// knocker if the release spot is blocked.
	/// </summary>
	void Knock (Vector2 dir, Player by) {
		// Cancelled, so a knocked dasher keeps the velocity set below instead of the dash-end
		// drop, yet still gets tired.
		EndDash(true);
		canControl = false;
		slamming = false;
		slammingInAir = false;
		// Example: dir (1, 0.5) gives about (13.4, 6.7).
		if (dir != Vector2.zero) rbody.velocity = dir.normalized * BopSpeed;
		surface = Surface.Air;
		face.SetFace(Face.FaceType.Bopped);
		achievementMgr.Bop();
		if (hasGift) {
			GameManager.gift.SetFree(dir, by);
			hasGift = GameManager.gift.owner == this;
		}
		if (bopRoutine != null) StopCoroutine(bopRoutine);
		bopRoutine = StartCoroutine(BopRecover());
	}

	IEnumerator BopRecover () {
		yield return new WaitForSeconds(bopTime);
		bopRoutine = null;
		canControl = alive;
		face.SetFace(Tired ? Face.FaceType.Tired : Face.FaceType.Default);
	}

	public void SignalBoppedPlayer () {
		slamming = false;
		slammingInAir = false;
		canSlam = true;
		surface = Surface.Air;
	}

	public void CycleColor (Color c) {
		headColor = c;
		head.SetColor(c);
		foreach (Leg leg in legs) {
			leg.SetColor(c);
		}
	}

	public void Kill () {
		// StopAllCoroutines also ends Recover and EnableColliders, which hold no handles, so Tired
		// and canDash are reset here by hand.
		StopAllCoroutines();
		dashRoutine = bopRoutine = kickRoutine = null;
		alive = false;
		canControl = false;
		hasGift = false;
		Dashing = false;
		Tired = false;
		canDash = true;
		slamming = false;
		slammingInAir = false;
		kickOffset = Vector2.zero;
		squishHitbox.Kill();
		face.SetFace(Face.FaceType.Crying);
	}

	public void Revive () {
		canControl = true;
		surface = Surface.Air;
		onGround = false;
		// A revived player starts outside every slippy and flat grass zone.
		slippyInSoles = 0;
		flatgrasses_occupied = 0;
		face.SetFace(Face.FaceType.Default);
	}

	public void DisableColliders () {
		foreach (Collider2D c in colliders) {
			c.enabled = false;
		}
		stompCollider.enabled = false;
	}

	public void EnableCollidersSlow () {
		StartCoroutine(EnableColliders());
	}

	IEnumerator EnableColliders () {
		// Colliders come back 0.2 s after the call, unless Kill stops the routine first.
		yield return new WaitForSeconds(0.2f);
		foreach (Collider2D c in colliders) {
			c.enabled = true;
		}
		stompCollider.enabled = true;
	}
}
