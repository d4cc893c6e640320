using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : EngineTest {
	// A camera, the game controller and one straight hill along x with its SplineIntersector, its limits cut by margin.
	static Spline Hill(float halfWidth = 8f, float margin = 0f) {
		Scene.MainCamera(new Vector3(0, 0, -10));
		new GameObject("Game").AddComponent<GameController>();
		var hill = Scene.Spline("Hill", false, new Vector3(-halfWidth, 0, 0), new Vector3(halfWidth, 0, 0));
		hill.gameObject.SetActive(false);
		hill.gameObject.AddComponent<SplineIntersector>().intersectorLimits = new Vector2(margin, 1f - margin);
		hill.gameObject.SetActive(true);
		return hill;
	}

	// A mover with its RouteFinder standing at x on the hill, wired before it wakes as the inspector does.
	static T Walker<T>(Spline hill, float x) where T : MoveOnSpline {
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		var mover = go.AddComponent<T>();
		go.AddComponent<RouteFinder>();
		Scene.Set(mover, "spline", hill);
		go.SetActive(true);
		return mover;
	}

	// The player character: tagged "Character", with the collider the sheep and the dog's trigger meet.
	static Character Player(Spline hill, float x) {
		var character = Walker<Character>(hill, x);
		character.tag = "Character";
		character.gameObject.AddComponent<BoxCollider>();
		return character;
	}

	// A follower with FollowCharacter enabled from the start, and the character it finds.
	static MoveOnSpline Follower(Spline hill, float x, bool disableOnStart = false) {
		var follower = Walker<MoveOnSpline>(hill, x);
		follower.gameObject.AddComponent<FollowCharacter>().disableOnStart = disableOnStart;
		return follower;
	}

	// Facing right the follower stays behind on the left, facing left behind on the right.
	[Theory]
	[InlineData(-4f, 5f, 3f)]
	[InlineData(4f, -5f, -3f)]
	public void FollowerEndsSetDistanceBehindCharacter(float from, float to, float behind) {
		var hill = Hill();
		var character = Player(hill, from);
		var follower = Follower(hill, -7f);
		EngineHost.Step();
		character.startMoving(new Vector3(to, 0, 0));
		Assert.True(EngineHost.RunUntil(() => !character.moving && !follower.moving, 20f));
		Assert.Equal(behind, follower.transform.position.x, 1);
	}

	// While the character walks, the follower sets off after startDelay (2 s), and not at all when disabled at start.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FollowerSetsOffAfterStartDelayUnlessDisabled(bool disableOnStart) {
		var hill = Hill();
		var character = Player(hill, -6f);
		var follower = Follower(hill, -8f, disableOnStart);
		EngineHost.Step();
		character.startMoving(new Vector3(8, 0, 0));
		EngineHost.RunFor(1.5f);
		Assert.Equal(-8f, follower.transform.position.x, 1);
		EngineHost.RunFor(2f);
		Assert.Equal(!disableOnStart, follower.transform.position.x > -6f);
	}

	// A shepherd at x with two sheep below it and a resting spot at each of the spots' x, as a scene holds them.
	static Shepherd Flock(Spline hill, float x, params float[] spots) {
		var go = new GameObject("Flock");
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		Scene.Set(go.AddComponent<StayOnSpline>(), "spline", hill);
		go.AddComponent<BoxCollider>();
		var shepherd = go.AddComponent<Shepherd>();
		shepherd.restingSpots = spots.Select(s => {
			var spot = new GameObject("Spot").AddComponent<RestingSpot>();
			spot.transform.position = new Vector3(s, 0, 0);
			spot.GetComponent<StayOnSpline>().Spline = hill;
			return spot;
		}).ToArray();
		shepherd.interactionCounter = new GameObject("Count").AddComponent<InteractionCount>();
		for (int i = 0; i < 2; i++) {
			var sheep = new GameObject("Sheep").AddComponent<Sheep>();
			sheep.transform.SetParent(go.transform);
			sheep.transform.position = new Vector3(x + i * 0.5f, 0, 0);
			sheep.gameObject.AddComponent<BoxCollider>();
			sheep.gameObject.AddComponent<Animator>();
			sheep.navigator = go.GetComponent<RouteFinder>();
		}
		go.SetActive(true);
		return shepherd;
	}

	[Fact]
	public void FlockRestsTapMovesItCharacterSendsItBack() {
		var hill = Hill();
		var character = Player(hill, 7f);
		var flock = Flock(hill, -2f, -5f, 4f);
		var sheep = flock.Flock.First();
		// The tap timeout is static and may hold a time from an earlier test's clock.
		Scene.Set(sheep, "tapTimeout", 0f);
		EngineHost.RunFor(3f);
		Assert.All(flock.Flock, s => Assert.InRange(s.transform.position.x, -5.5f, -4.5f));
		Assert.True(flock.restingSpots[0].occupied);

		// The scene's Tappable on the sheep calls OnTapped.
		sheep.OnTapped();
		Assert.True(EngineHost.RunUntil(() => sheep.transform.position.x > -1f, 10f));
		Assert.True(flock.restingSpots[1].occupied);
		// The character's collider touching a sheep reaches CheckCollider through the scene's collision relay.
		sheep.CheckCollider(character.GetComponent<Collider>());
		Assert.True(sheep.animator.GetBool("blocked"));
		EngineHost.RunFor(3f);
		Assert.All(flock.Flock, s => Assert.InRange(s.transform.position.x, -5.5f, -4.5f));
		Assert.Equal(2, flock.interactionCounter.Count);
	}

	// A touch on the first walk, with no spot to go back to, sends the flock to another free spot; a tap while it
	// walks only clears the sheep's blocked flags.
	[Fact]
	public void FlockTouchedOnFirstWalkGoesOnAndTapOnlyClearsBlocked() {
		var hill = Hill();
		var character = Player(hill, 7f);
		var flock = Flock(hill, -2f, -5f, 4f);
		var sheep = flock.Flock.First();
		Scene.Set(sheep, "tapTimeout", 0f);
		Assert.True(EngineHost.RunUntil(() => sheep.moving, 1f));
		sheep.CheckCollider(character.GetComponent<Collider>());
		Assert.True(EngineHost.RunUntil(() => sheep.moving, 1f));
		Assert.True(sheep.animator.GetBool("blocked"));
		sheep.OnTapped();
		Assert.All(flock.Flock, s => Assert.False(s.animator.GetBool("blocked")));
		EngineHost.RunFor(3f);
		Assert.All(flock.Flock, s => Assert.InRange(s.transform.position.x, 3.5f, 4.5f));
	}

	// Without resting spots a tap, or a touch when walkIfTouchedByCharacter, walks the flock on by a quarter of a 4:3
	// screen (3.85 at z 0) to the right as set, or to the left at the hill's end.
	[Theory]
	[InlineData(false, -2f, 1.85f)]
	[InlineData(false, 7.5f, 3.65f)]
	[InlineData(true, -2f, 1.85f)]
	public void FlockWalksOnAlongTheHill(bool touch, float x, float expected) {
		var hill = Hill();
		var character = Player(hill, -7f);
		var flock = Flock(hill, x);
		flock.useRestingSpots = false;
		flock.walkIfTouchedByCharacter = flock.startDirectionRight = true;
		flock.minDistance = 2f;
		var sheep = flock.Flock.First();
		Scene.Set(sheep, "tapTimeout", 0f);
		EngineHost.Step();
		if (touch) {
			sheep.CheckCollider(character.GetComponent<Collider>());
		} else {
			sheep.OnTapped();
		}
		EngineHost.RunFor(3f);
		Assert.All(flock.Flock, s => Assert.InRange(s.transform.position.x, expected - 0.5f, expected + 0.5f));
		Assert.Equal(1, flock.interactionCounter.Count);
	}

	// A tap finds the free spot even past the character, which blocks the flock's routes only until that is retried;
	// with no free spot left the flock stays and the denied sound plays.
	[Theory]
	[InlineData(true, 4f)]
	[InlineData(false, -5f)]
	public void FlockTapPassesCharacterToFreeSpotOrIsDenied(bool freeSpot, float rest) {
		var hill = Hill();
		Player(hill, 0f);
		var flock = freeSpot ? Flock(hill, -2f, -5f, 4f) : Flock(hill, -2f, -5f);
		flock.deniedSound = flock.gameObject.AddComponent<AudioSource>();
		flock.deniedSound.clip = AudioClip.Create("Denied", 44100, 1, 44100, false);
		var sheep = flock.Flock.First();
		Scene.Set(sheep, "tapTimeout", 0f);
		EngineHost.RunFor(3f);
		sheep.OnTapped();
		Assert.Equal(!freeSpot, flock.deniedSound.isPlaying);
		Assert.Equal(1, flock.interactionCounter.Count);
		EngineHost.RunFor(3f);
		Assert.All(flock.Flock, s => Assert.InRange(s.transform.position.x, rest - 0.5f, rest + 0.5f));
	}

	// A patrolling dog with its trigger and the Visuals child its bark scales; the stand-in's physics sends it
	// OnTriggerEnter and OnTriggerExit when the character's collider overlaps it.
	static DogController Dog(Spline hill, float x) {
		var dog = Walker<DogController>(hill, x);
		dog.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		new GameObject("Visuals").transform.SetParent(dog.transform);
		return dog;
	}

	[Fact]
	public void DogPatrolsTurnsAtEdgeBarksAndWalksHome() {
		var hill = Hill(14f);
		var dog = Dog(hill, 0f);
		var visuals = dog.transform.Find("Visuals");
		var character = Player(hill, -6f);
		EngineHost.Step();
		Assert.Equal(1, dog.direction);
		Assert.True(EngineHost.RunUntil(() => dog.direction < 0, 10f));
		Assert.InRange(Camera.main.WorldToViewportPoint(dog.transform.position).x, 0.94f, 0.96f);

		// Walking right into the trigger of the dog walking left, the character is barked at and stopped.
		character.startMoving(new Vector3(6, 0, 0));
		Assert.True(EngineHost.RunUntil(() => !character.moving, 10f));
		Assert.False(dog.moving);
		EngineHost.RunFor(0.1f);
		Assert.True(visuals.localScale.x > 1f);

		// A home given now is where the dog goes once it stops barking.
		var home = new GameObject("Home").AddComponent<StayOnSpline>();
		home.transform.position = new Vector3(-3, 0, 0);
		home.Spline = hill;
		dog.home = home.transform;
		character.startMoving(new Vector3(6, 0, 0));
		// Started again within keepBarkingDelay, the dog barks on until that long after the last start.
		EngineHost.RunFor(0.5f);
		character.stop();
		character.startMoving(new Vector3(6, 0, 0));
		EngineHost.RunFor(1.5f);
		Assert.False(dog.moving);
		EngineHost.RunFor(1f);
		Assert.Equal(Vector3.one, visuals.localScale);
		Assert.True(dog.moving);
		EngineHost.RunFor(8f);
		Assert.False(dog.moving);
		Assert.Equal(-3f, dog.transform.position.x, 1);
	}

	// Inside its hill's limits (x -4..4) the dog walks to the limit ahead, waits waitAtTarget (1 s), then turns.
	[Fact]
	public void DogTurnsAtPathLimitAfterWaiting() {
		var hill = Hill(8f, 0.25f);
		var dog = Walker<DogController>(hill, 0f);
		EngineHost.Step();
		Assert.True(EngineHost.RunUntil(() => !dog.moving, 10f));
		Assert.Equal(4f, dog.transform.position.x, 2);
		EngineHost.RunFor(0.9f);
		Assert.False(dog.moving);
		EngineHost.RunFor(0.2f);
		Assert.True(EngineHost.RunUntil(() => !dog.moving, 10f));
		Assert.Equal(-4f, dog.transform.position.x, 2);
	}

	// A character passing the dog its own way is let through, and barked at from behind once it leaves the trigger.
	[Fact]
	public void DogTurnsAndBarksAtCharacterLeavingItsWay() {
		var hill = Hill(8f, 0.25f);
		var dog = Dog(hill, 4f);
		var character = Player(hill, 7f);
		character.speed = 6f;
		EngineHost.RunFor(1f);
		Assert.Equal(-1, dog.direction);
		character.startMoving(new Vector3(-8, 0, 0));
		EngineHost.RunFor(0.5f);
		Assert.True(character.moving);
		Assert.True(EngineHost.RunUntil(() => !character.moving, 5f));
		Assert.InRange(dog.transform.position.x - character.transform.position.x, 1f, 1.5f);
		Assert.Equal(1, dog.direction);
		Assert.False(dog.moving);
	}
}
