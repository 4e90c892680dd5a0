/*
 * A gift that players catch and pass around. Start caches components and hides the gift at zero
 * scale. SpawnAtStart grows it and makes it bob in place until the first catch turns on gravity
 * and, in local coop, starts the countdown. Catch hangs it from a player's anchor by a spring
 * joint, SetFree throws it upward, Kill hides it, and Spawn revives it at a raycast hit. The
 * shared flags free, alive, canCollect and despawning decide which of these paths may run, and a
 * gift left free too long gets bored and is killed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

public class Gift : MonoBehaviour {
	AudioClipPlayer _audio;

#region components
	[HideInInspector] public Rigidbody2D rbody;
	SpringJoint2D spring;
	SVGRenderer glow;
	SVGRenderer star;
	Transform shadow;
	BoxCollider2D _collider;
	SmoothCamera cam;
#endregion

	// tweens
	GoTweenConfig giftTweenConfig;
	GoTweenConfig setWonTweenConfig;

	[HideInInspector] public Player owner;
	[SerializeField] Transform mainGraphic;
	SVGRenderer mainGraphic_SVG;

	[SerializeField] Transform giftStar;
	private bool free = true;
	private bool canCollect = true;

	Quaternion giftRotater;

	Color uncaughtGlowColor;
	Color uncaughtStarColor;

	SVGRenderer shadowRenderer;
	LayerMask shadowLayerMask;
	Vector3 shadowScale;

	[HideInInspector] public bool alive = true;

	const float ejectForce = 25;
	const float spawnDelay = 0.5f;
	/// <summary>
	/// Start makes this twice as wide and a tenth as tall. Catch snaps to it, and unsquashConfig
	/// springs back to originalScale over unsquashTime.
	/// </summary>
	Vector3 squashedScale;
	GoTweenConfig unsquashConfig;
	const float unsquashTime = 1.25f;

	bool hasBeenCaught;

	[HideInInspector] public bool initialized;
	float impatienceTimer = 0.0f;
	const float totalPatienceTime = 3.0f;

	/// <summary>
	/// Counts down every frame once the gift has been caught, even while it is held. SetFree and
	/// SpawnGift reset it to 10, so it effectively measures time since the last release.
	/// </summary>
	float awakeImpatienceTimer;
	const float totalAwakePatience = 10;

	bool despawning;
	GoTween sproingTween;

	/// <summary>
	/// -Vector3.one marks a gift that SpawnAtStart has not placed yet, so Update returns early
	/// until then.
	/// </summary>
	Vector3 original_pos = -Vector3.one;
	Vector3 offset = Vector3.up;
	[SerializeField] LayerMask overlapLayerMask;
	Vector3 originalScale;
	Player lastOwner;
	WaitForSeconds got_bored_delay = new WaitForSeconds(0.5f);

	GoTweenConfig boredShrinkConfig = new GoTweenConfig().scale(0, false).setEaseType(GoEaseType.CubicIn);
	GoTweenConfig shadowShrinkConfig = new GoTweenConfig().scale(0, false).setEaseType(GoEaseType.CubicIn);

	bool goingToSpawn;
	WaitForSeconds collection_delay = new WaitForSeconds(0.1f);

	int levelLayer;

	public bool Free {
		get {
			return free;
		}
	}

	void GatherComponents () {
		_audio = GetComponent<AudioClipPlayer>();
		rbody = GetComponent<Rigidbody2D>();
		spring = GetComponent<SpringJoint2D>();
		_collider = GetComponent<BoxCollider2D>();
		cam = Camera.main.GetComponent<SmoothCamera>();
		levelLayer = LayerMask.NameToLayer("Level");
	}

	void Start () {
		GatherComponents();
		glow = transform.Find("GLOW").GetComponent<SVGRenderer>();
		star = giftStar.GetComponent<SVGRenderer>();

		// A quarter degree clockwise is applied to the star in each FixedUpdate, which is 12.5
		// degrees per second at a 0.02 s fixed step.
		giftRotater = Quaternion.AngleAxis(0.25f, -Vector3.forward);
		mainGraphic_SVG = mainGraphic.GetComponent<SVGRenderer>();

		uncaughtGlowColor = glow.color;
		uncaughtStarColor = star.color;

		shadow = transform.Find("SHADOW");
		shadowRenderer = shadow.GetComponent<SVGRenderer>();
		// Reparenting keeps the shadow from inheriting the gift's spin and squash. FixedUpdate
		// places it in world space.
		shadow.parent = transform.parent;
		shadowScale = shadow.localScale;
		shadowLayerMask = LayerMask.GetMask("Level");

		originalScale = transform.localScale;
		squashedScale = transform.localScale;
		squashedScale.x *= 2;
		squashedScale.y *= 0.1f;

		giftTweenConfig = new GoTweenConfig();
		unsquashConfig = new GoTweenConfig().scale(originalScale, false).setEaseType(GoEaseType.BackOut);
		setWonTweenConfig = new GoTweenConfig().setEaseType(GoEaseType.BackOut).scale(0.7f, false);

		rbody.gravityScale = 0;

		awakeImpatienceTimer = totalAwakePatience;
		// The gift stays invisible until SpawnAtStart tweens its scale up to one.
		transform.localScale = Vector3.zero;
	}

	public void SpawnAtStart () {
		initialized = true;
		original_pos = transform.localPosition;
		giftTweenConfig.clearProperties();
		giftTweenConfig.clearEvents();
		giftTweenConfig.vector3Prop("localScale", Vector3.one, false).setEaseType(GoEaseType.BackOut);
		Go.to(transform, 1, giftTweenConfig);
	}

	public void SetWon () {
		star.color = uncaughtStarColor;
		glow.color = uncaughtGlowColor;
		GoTween t = Go.to(giftStar, 1.5f, setWonTweenConfig);
		t.autoRemoveOnComplete = true;
	}

	float t;

	void Update () {
		if (original_pos == -Vector3.one) {
			return;
		}

		// The timer runs at twice real time, so the bob repeats every pi seconds and moves 0.5
		// units above and below original_pos.
		t += Time.deltaTime * 2;

		if (!hasBeenCaught) {
			offset.y = Mathf.Sin(t) * 0.5f;
			transform.localPosition = original_pos + offset;
		} else {
			if (awakeImpatienceTimer >= 0) {
				awakeImpatienceTimer -= Time.deltaTime;
			} else {
				// The despawning flag stops a new AliveGotBored from starting on every frame while
				// one is already running.
				if (alive && hasBeenCaught && free && !despawning) {
					StartCoroutine(AliveGotBored());
				}
			}
		}
	}

	IEnumerator AliveGotBored () {
		despawning = true;

		// An upward kick and a random spin of 500 to 799, with the collider off, make the gift
		// tumble out of the level. Kill runs after the 0.5 s shrink.
		rbody.AddForce(new Vector2(0f, 10f), ForceMode2D.Impulse);
		float torque = ((Random.Range(0f, 1f) < 0.5f ? -1 : 1) * Random.Range(500, 800));
		rbody.AddTorque(torque);

		_collider.enabled = false;

		float shrinkTime = 0.5f;
		GoTween giftTween = Go.to(transform, shrinkTime, boredShrinkConfig);
		GoTween shadowTween = Go.to(shadow, shrinkTime, shadowShrinkConfig);
		giftTween.autoRemoveOnComplete = true;
		shadowTween.autoRemoveOnComplete = true;

		yield return got_bored_delay;

		Kill();
	}

	void FixedUpdate () {
		giftStar.localRotation = giftStar.localRotation * giftRotater;


		// The shadow shows only for a live, initialized gift that nobody holds.
		if (!free || !alive || !initialized) {
			shadow.gameObject.SetActive(false);
			return;
		}

		const float range = 10f;
		RaycastHit2D ray = Physics2D.Raycast(transform.position, Vector2.down, range, shadowLayerMask);
		// The hit counts only when the ray struck something within 10 units that is not a trigger.
		// A hit point of exactly zero is also rejected.
		if (ray != false && ray.point != Vector2.zero && !ray.collider.isTrigger) {
			// t is distance as a fraction of the range. At 2 units t is 0.2, so the x scale is 1.1
			// and alpha is 0.5 - 0.2*1.2 = 0.26. Alpha reaches 0 at t of about 0.366, about 3.7
			// units.
			float t = Vector2.Distance(ray.point, transform.position) / range;
			shadow.gameObject.SetActive(true);
			// The shadow sits 0.1 units into the surface, with its up axis along the normal so it
			// lies flat on slopes.
			shadow.transform.position = ray.point - ray.normal * 0.1f;
			shadow.transform.up = ray.normal;

			Vector2 scale = shadow.localScale;
			scale.x = 1 + t * 0.5f;
			shadow.localScale = scale;

			Color color = shadowRenderer.color;
			color.a = Mathf.Max(0, 0.5f - t * (1 + t) * 1f);
			shadowRenderer.color = color;
		} else {
			shadow.gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		// canCollect is false for 0.1 s after Release or DelayAllowCollection, so the gift cannot
		// be re-caught in that window.
		if (!free || !canCollect || !other.CompareTag("PresentCatcher")) {
			return;
		}

		Player player = other.GetComponentInParent<Player>();
		if (player == null) {
			return;
		}

		// An inked player cannot take the gift. The player is squished and the gift bounces up at
		// 15 to 19 (integer Range) with a random spin.
		if (player.isInked) {
			player.Squish(SquishType.SMOOCH);
			Vector2 velocity = rbody.velocity;
			velocity.y = Random.Range(15, 20);
			rbody.velocity = velocity;
			rbody.angularVelocity = (Random.Range(0f, 1f) < 0.5f ? -1 : 1) * Random.Range(300, 700);
			return;
		}

		// Until this first catch the gift floats with zero gravity, held in place by the bobbing
		// in Update.
		if (!hasBeenCaught) {
			// first gift has been caught, GO!
			rbody.gravityScale = 1;
			if (cam.mode == CameraMode.LocalCoop) {
				GameManager.InitCountdown();
			}
			hasBeenCaught = true;
		}

		Catch(player);
	}

	public void SetFree (Vector2 ejectDir, Player otherPlayer) {
		// && binds tighter than ||, so this returns either when a local coop game is won or when
		// the gift is dead.
		if (cam.mode == CameraMode.LocalCoop && GameManager.won || !alive) {
			return;
		}
		owner = null;
		StopAllCoroutines();
		// A 0.05 box finds solid Level colliders at the gift's spot. With no other player the gift
		// moves one unit down per overlap. Otherwise it goes straight to otherPlayer.
		Collider2D[] overlapColliders = Physics2D.OverlapBoxAll(transform.position, Vector2.one * 0.05f, 0f, overlapLayerMask);
		// check sneaky overlaps
		foreach (Collider2D c in overlapColliders) {
			bool overlappingGift = !c.isTrigger && c.gameObject.layer == levelLayer;
			if (overlappingGift) {
				if (otherPlayer == null) {
					transform.position += Vector3.down;
				} else {
					// try to catch the otherplayer
					// may recursively be ejected when calling stuff in this function, if nonfree, but then we return
					Catch(otherPlayer);
					// Catch has set free to false, so the release below must not run.
					return;
				}

			}
		}

		free = true;
		// StopAllCoroutines above cancelled any earlier Release or AliveGotBored before this new
		// Release starts.
		StartCoroutine(Release());
		_collider.enabled = true;

		spring.enabled = false;
		rbody.drag = 0;
		rbody.angularVelocity = (Random.Range(0f, 1f) < 0.5f ? -1 : 1) * Random.Range(800, 1200);
		// x is halved, y is fixed at 1, and the result is normalized and scaled to 25. For
		// ejectDir.x = 1 this gives about (11.2, 22.4).
		Vector2 ejectAmt = new Vector2(ejectDir.x * 0.5f, 1);
		ejectAmt.Normalize();
		ejectAmt = ejectAmt * ejectForce;

		rbody.velocity = ejectAmt;

		glow.color = uncaughtGlowColor;
		star.color = uncaughtStarColor;

		// Sorting order is 100 while free and 8 while held, set in Catch.
		mainGraphic_SVG.sortingOrder = 100;

		awakeImpatienceTimer = totalAwakePatience;
		_audio.PlayClipOnce("giftdrop", 1 * AudioManager.sfxVol, 0.8f);
	}

	IEnumerator Release () {
		canCollect = false;
		yield return collection_delay;
		canCollect = true;
	}

	void Catch (Player player) {
		_audio.PlayClipOnce("giftget", 0.9f * AudioManager.sfxVol, 1.5f);

		// When another player takes the gift, its previous holder randomly shows a Bopped or
		// Surprised face.
		if (lastOwner != null && lastOwner != player) {
			Face.FaceType toSet = Random.Range(0f, 1f) < 0.5f ? Face.FaceType.Bopped : Face.FaceType.Surprised;
			lastOwner.face.SetFace(toSet);
		}

		alive = true;
		free = false;
		canCollect = false;

		if (!player.canControl) {
			player.achievementMgr.GetBlindLuck();
		}

		player.hasGift = true;
		player.face.SetFace(Face.FaceType.CaughtGift);

		owner = player;
		lastOwner = player;

		rbody.isKinematic = false;

		_collider.enabled = false;
		spring.connectedBody = player.giftAnchor;
		spring.frequency = 20;
		// Killing tweens first stops a spawn grow or bored shrink from fighting the squash over
		// scale.
		Go.killAllTweensWithTarget(transform);
		transform.localScale = squashedScale;
		GoTween t = Go.to(transform, unsquashTime, unsquashConfig);
		t.autoRemoveOnComplete = true;

		spring.enabled = true;
		// High drag, with the spring frequency of 20, keeps the gift trailing tightly behind the
		// anchor.
		rbody.drag = 40;
		rbody.angularVelocity = 0f;
		transform.localRotation = Quaternion.identity;
		giftStar.gameObject.SetActive(true);
		mainGraphic.gameObject.SetActive(true);
		glow.enabled = true;
		glow.color = player.headColor;
		Color colorAssign = player.headColor;
		colorAssign.a *= 0.5f;
		star.color = colorAssign;

		mainGraphic_SVG.sortingOrder = 8;
	}

	/// <summary>
	/// Returns early if the gift is already dead. The GameObject stays active with a kinematic,
	/// stopped body and hidden graphics, so Spawn can reuse it.
	/// </summary>
	public void Kill () {
		if (!alive) {
			return;
		}

		Go.killAllTweensWithTarget(transform);
		despawning = false;
		alive = false;
		if (owner != null) {
			owner.hasGift = false;
		}
		StopAllCoroutines();

		goingToSpawn = false;

		free = true;
		_collider.enabled = false;

		rbody.isKinematic = true;
		rbody.velocity = Vector2.zero;
		rbody.drag = 0;
		glow.color = uncaughtGlowColor;
		star.color = uncaughtStarColor;

		giftStar.gameObject.SetActive(false);
		mainGraphic.gameObject.SetActive(false);
		glow.enabled = false;
	}

	public void Spawn (RaycastHit2D ray) {
		// Spawn is refused while the gift is alive or a spawn is pending, and with fewer than two
		// active players.
		if (goingToSpawn || alive || GameManager.NumPlayersActive < 2) {
			return;
		}

		goingToSpawn = true;
		SpawnGift(ray);
	}

	IEnumerator DelayAllowCollection () {
		canCollect = false;
		_collider.enabled = false;
		yield return new WaitForSeconds(0.1f);
		canCollect = true;
		_collider.enabled = true;
	}

	void SpawnGift (RaycastHit2D ray) {
		goingToSpawn = false;

		awakeImpatienceTimer = totalAwakePatience;

		_collider.enabled = false;
		spring.enabled = false;

		alive = true;
		Vector2 spawnRayNormalOffset = ray.normal * 0.5f;

		// The gift is placed half a unit out from the hit surface along its normal.
		transform.position = ray.point + spawnRayNormalOffset;
		transform.rotation = Quaternion.identity;

		rbody.isKinematic = false;
		rbody.AddForce(new Vector2(0f, 15f), ForceMode2D.Impulse);
		float torque = ((Random.Range(0f, 1f) < 0.5f ? -1 : 1) * Random.Range(800, 1200));
		rbody.AddTorque(torque);

		giftStar.gameObject.SetActive(false);
		mainGraphic.gameObject.SetActive(true);
		glow.enabled = false;

		// The gift starts half size with zero height, then the tween grows it to originalScale
		// over 1 s.
		Vector3 flattenedScale = originalScale * 0.5f;
		flattenedScale.y = 0f;
		transform.localScale = flattenedScale;
		// The bored shrink left the shadow at zero scale.
		shadow.localScale = shadowScale;

		giftTweenConfig.clearEvents();
		giftTweenConfig.clearProperties();
		giftTweenConfig.vector3Prop("localScale", originalScale, false).setEaseType(GoEaseType.BackOut);
		GoTween t = Go.to(transform, 1f, giftTweenConfig);
		t.autoRemoveOnComplete = true;

		_audio.PlayClipOnce("giftspawn", 1 * AudioManager.sfxVol, 1);

		// The collider and catching both stay off for the first 0.1 s after spawning.
		StartCoroutine(DelayAllowCollection());
	}
}
