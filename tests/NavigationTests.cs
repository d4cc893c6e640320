using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Walking on splines: crossings of hills and roads, route search, walking,
/// targets in turn, blocks and the sprite's facing.
/// </summary>
public class NavigationTests : EngineTest {
	// A camera at z = -10 looking down +z, and the level's controller.
	static void Level() {
		Scene.MainCamera(new Vector3(0, 0, -10));
		new GameObject("GameController").AddComponent<GameController>();
	}

	// A straight hill through the (x, y) points, its object at depth z, with its SplineIntersector.
	static Spline Hill(string name, float z, params float[] xy) {
		var points = new Vector3[xy.Length / 2];
		for (int i = 0; i < points.Length; i++) { points[i] = new Vector3(xy[2 * i], xy[2 * i + 1], 0); }
		var spline = Scene.Spline(name, false, points);
		spline.transform.position = new Vector3(0, 0, z);
		spline.gameObject.AddComponent<SplineIntersector>();
		return spline;
	}

	// Hill A flat at depth 0 and hill B rising at the given depth; they cross near x = 0.
	static (Spline a, Spline b) TwoHills(float depth = 1) {
		Level();
		return (Hill("A", 0, -5, 0, 5, 0), Hill("B", depth, -5, -2, 5, 2));
	}

	// The character as a scene holds it: Animator, MoveOnSpline with its RouteFinder, on the hill.
	static MoveOnSpline Walker(Spline hill, float parameter) {
		var go = new GameObject("Character");
		go.SetActive(false);
		go.AddComponent<Animator>();
		var mover = go.AddComponent<MoveOnSpline>();
		go.AddComponent<RouteFinder>();
		Scene.Set(mover, "spline", hill);
		go.SetActive(true);
		mover.Parameter = parameter;
		return mover;
	}

	static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	static Vector2 OnScreen(Spline s, float parameter) { return OnScreen(s.GetPositionOnSpline(parameter)); }

	// ---- Hill crossings

	[Fact]
	public void CrossingHillsHoldTheCrossingOnBothUntilOneIsDisabled() {
		var (a, b) = TwoHills();
		var ia = a.GetComponent<Intersector>();
		var ib = b.GetComponent<Intersector>();
		EngineHost.Step();
		var crossing = Assert.Single(ia.intersections.Values);
		Assert.Same(Assert.Single(ib.intersections.Values), crossing.other);
		Assert.Same(crossing, crossing.other.other);
		Assert.InRange(crossing.Parameter, 0.49f, 0.52f);
		Assert.InRange(crossing.other.Parameter, 0.49f, 0.52f);
		Assert.Equal(-crossing.direction, crossing.other.direction);
		ib.enabled = false;
		Assert.Empty(ia.intersections);
		ib.enabled = true;
		Assert.Same(ib, Assert.Single(ia.intersections.Values).other.intersector);
	}

	[Fact]
	public void RemovedOrBrokenNeighboursLeaveTheCrossingsRight() {
		var (a, b) = TwoHills();
		var ia = a.GetComponent<Intersector>();
		var ib = b.GetComponent<Intersector>();
		// A neighbour slot left empty in the inspector.
		ia.neighbours.Add(null);
		ia.neighbours.Add(ib);
		EngineHost.Step();
		Assert.Single(ib.intersections);
		ia.enabled = false;
		Assert.Empty(ib.intersections);
		ia.enabled = true;
		Assert.Single(ib.intersections);
		// A level unload destroys B; the camera and the controller stay and go on raising their events.
		Object.Destroy(b.gameObject);
		EngineHost.Step();
		GameController.Instance.AnnouceCameraChanged();
		Screen.SetResolution(1280, 720, false);
		EngineHost.Step();
		Assert.Empty(ia.intersections);
		Assert.DoesNotContain(EngineHost.Logs, l => l.Contains("Exception"));
	}

	// Sorted, A's long first segment spans its short last one, which B crosses.
	[Fact]
	public void CrossingOnAShortSegmentSpannedByALongOneIsFound() {
		Level();
		var a = Hill("A", 0, 0, 0, 10, 0, 2, 4, 1, 4).GetComponent<Intersector>();
		var b = Hill("B", 0, 1.5f, 3, 1.6f, 5).GetComponent<Intersector>();
		EngineHost.Step();
		var crossing = Assert.Single(a.intersections.Values);
		Assert.Same(b, crossing.other.intersector);
		Assert.InRange(crossing.Position.y, 3.9f, 4.1f);
	}

	[Fact]
	public void LeftwardHillFindsEveryCrossingOfAZigzagInParameterOrder() {
		Level();
		var a = Hill("A", 0, 6, 0, 2, 0, -2, 0, -6, 0).GetComponent<Intersector>();
		var b = Hill("B", 0, -6, -1, -3, 1, 0, -1, 3, 1, 6, -1).GetComponent<Intersector>();
		EngineHost.Step();
		// B crosses y = 0 at x = -4.5, -1.5, 1.5 and 4.5; A runs from x = 6 down to -6.
		Assert.Equal(4, a.intersections.Count);
		Assert.Equal(4, b.intersections.Count);
		var xs = a.intersections.Values.Select(i => i.Position.x).ToArray();
		Assert.Equal(new[] { 4.5f, 1.5f, -1.5f, -4.5f }, xs.Select(x => Mathf.Round(x * 2) / 2));
		foreach (var i in a.intersections.Values) {
			Assert.Same(i, i.other.other);
			Assert.True(Vector3.Distance(i.Position, i.other.Position) < 0.1f);
		}
		Assert.Equal(b.intersections.Values, a.intersections.Values.Select(i => i.other).Reverse());
	}

	// A ends along y = 0 at x = aEnd, B starts up x = 0 at y = bStart; the fuzzy margin is 0.2
	// world units. Their other nodes only make their bounds overlap.
	[Theory]
	[InlineData(2f, -1f, SplineLine.IntersectionType.Perfect)]
	[InlineData(-0.05f, 0.05f, SplineLine.IntersectionType.Fuzzy)] // both ends just short
	[InlineData(2f, 0.05f, SplineLine.IntersectionType.None)]      // only B's end just short
	[InlineData(-0.5f, 0.05f, SplineLine.IntersectionType.None)]   // beyond the margin
	public void CrossingTypesDecideWhichNearMissesJoin(float aEnd, float bStart, SplineLine.IntersectionType type) {
		Level();
		var a = Hill("A", 0, 1, -2, -4, -2, -5, 0, aEnd, 0).GetComponent<Intersector>();
		var b = Hill("B", 0, 0, bStart, 0, 5, 3, 5, 3, -5).GetComponent<Intersector>();
		EngineHost.Step();
		Assert.Equal(type == SplineLine.IntersectionType.None ? 0 : 1, a.intersections.Count);
		Assert.Equal(a.intersections.Count, b.intersections.Count);
		if (a.intersections.Count == 1) {
			Assert.Equal((int)type, a.intersections.Values[0].type);
			Assert.Equal((int)type, b.intersections.Values[0].type);
		}
	}

	[Theory]
	[InlineData(0.4f, 0)]
	[InlineData(1f, 1)]
	public void CurvedHillCrossesOnlyWithinItsLimits(float upper, int count) {
		Level();
		var a = Scene.Spline("A", true, new Vector3(-5, 0, 0), new Vector3(5, 0, 0));
		a.gameObject.SetActive(false);
		a.gameObject.AddComponent<SplineIntersector>().intersectorLimits = new Vector2(0, upper);
		a.gameObject.SetActive(true);
		Hill("B", 0, 0, -5, 0, 5);
		EngineHost.Step();
		Assert.Equal(count, a.GetComponent<Intersector>().intersections.Count);
	}

	[Fact]
	public void HillWithNeighboursSetCrossesOnlyThose() {
		Level();
		var a = Hill("A", 0, -5, 0, 5, 0).GetComponent<Intersector>();
		var b = Hill("B", 0, -1, -5, -1, 5).GetComponent<Intersector>();
		var c = Hill("C", 0, 1, -5, 1, 5).GetComponent<Intersector>();
		a.neighbours.Add(b);
		b.neighbours.Add(a);
		c.neighbours.Add(b);
		EngineHost.Step();
		Assert.Same(b, Assert.Single(a.intersections.Values).other.intersector);
		Assert.Empty(c.intersections);
	}

	// ---- Road crossings

	// A road at depth z from x0 to x1 along y = 0, with the Collider child (left at the world
	// origin) holding its mesh and a box collider on layer "Road".
	static RoadIntersector Road(string name, float z, float x0, float x1, Intersector.Direction direction) {
		var spline = Scene.Spline(name, false, new Vector3(x0, 0, 0), new Vector3(x1, 0, 0));
		spline.transform.position = new Vector3(0, 0, z);
		var collider = new GameObject("Collider");
		collider.layer = LayerMask.NameToLayer("Road");
		collider.transform.SetParent(spline.transform);
		collider.AddComponent<SplineMeshHill>().spline = spline;
		var box = collider.AddComponent<BoxCollider>();
		box.center = new Vector3((x0 + x1) / 2, 0, z);
		box.size = new Vector3(x1 - x0, 1, 0.5f);
		var road = spline.gameObject.AddComponent<RoadIntersector>();
		road.direction = direction;
		return road;
	}

	[Fact]
	public void RoadEndLinksToTheRoadItsRayHits() {
		Level();
		var a = Road("A", 0, -5, 0, Intersector.Direction.Right);
		var b = Road("B", 2, 0, 10, Intersector.Direction.Right);
		EngineHost.Step();
		var link = Assert.Single(a.intersections.Values);
		Assert.Equal(1f, link.Parameter);
		Assert.Equal(1, link.direction);
		Assert.Same(b, link.other.intersector);
		Assert.Equal(-1, link.other.direction);
		// The ray through (2, 0, 0) meets B near x = 2.35.
		Assert.InRange(link.other.Position.x, 2.2f, 2.5f);
		// Rebuilding B (as after reshaping) keeps the link that A's ray makes.
		b.UpdateData();
		Assert.Same(b, Assert.Single(a.intersections.Values).other.intersector);
	}

	// ---- Route search

	[Fact]
	public void TapOnOtherHillRoutesThroughTheCrossingAndTapFarAwayGivesNone() {
		var (a, b) = TwoHills();
		var finder = Walker(a, 0.1f).navigator;
		EngineHost.Step();
		Assert.True(finder.SearchRoute(OnScreen(b, 0.9f)));
		Assert.Equal(new[] { a, a, b, b }, finder.route.Select(w => w.Spline));
		Assert.Equal(0.1f, finder.StartPoint.Parameter);
		Assert.InRange(finder.Target.Parameter, 0.89f, 0.91f);
		var takeOff = finder.route.First.Next.Value;
		Assert.Same(takeOff.intersection.other, takeOff.next.intersection);
		Assert.False(finder.SearchRoute(new Vector2(100, 1000)));
		Assert.Empty(finder.route);
	}

	[Fact]
	public void SingleTargetSearchTakesATapWithinTheTapDistance() {
		Level();
		var a = Hill("A", 0, -5, 0, 5, 0);
		var finder = Walker(a, 0.1f).navigator;
		finder.checkAllTargetsInRange = false;
		EngineHost.Step();
		// 200 pixels above the hill, within a quarter of the screen's height (270 pixels).
		Assert.True(finder.SearchRoute(OnScreen(a, 0.9f) + new Vector2(0, 200)));
		Assert.InRange(finder.Target.Parameter, 0.89f, 0.91f);
	}

	// A's direction, B's exclusive tag and the character's tag.
	[Theory]
	[InlineData(Intersector.Direction.Right, "", true)]
	[InlineData(Intersector.Direction.Left, "", false)]
	[InlineData(Intersector.Direction.Both, "Sheep", false)]
	[InlineData(Intersector.Direction.Both, "Untagged", true)]
	public void RouteHonoursPathDirectionAndExclusiveTags(Intersector.Direction direction, string exclusive, bool found) {
		var (a, b) = TwoHills();
		a.GetComponent<Intersector>().direction = direction;
		Scene.Set(b.GetComponent<Intersector>(), "exclusiveForTag", exclusive);
		var finder = Walker(a, 0.1f).navigator;
		EngineHost.Step();
		Assert.Equal(found, finder.SearchRoute(new SplinePosition(b, 0.9f)));
	}

	[Fact]
	public void FirstReachableOfSeveralTargetsIsTaken() {
		var (a, b) = TwoHills();
		var c = Hill("C", 3, 6, 3, 9, 3);
		var finder = Walker(a, 0.1f).navigator;
		EngineHost.Step();
		Assert.True(finder.SearchRoute(new ISplinePosition[] { new SplinePosition(c, 0.5f), new SplinePosition(b, 0.9f), new SplinePosition(a, 0.9f) }));
		Assert.Same(b, finder.Target.Spline);
		// A failed search keeps only the first candidate.
		Assert.False(finder.SearchRoute(new SplinePosition(c, 0.5f)));
		Assert.Same(c, Assert.Single(finder.route).Spline);
	}

	// B arches over A and crosses it twice; walking A costs costFactor per metre.
	[Theory]
	[InlineData(1f, false)]
	[InlineData(10f, true)]
	public void ChangeSpeedCostSendsTheRouteRoundTheArch(float costFactor, bool viaArch) {
		Level();
		var a = Scene.Spline("A", false, new Vector3(-5, 0, 0), new Vector3(5, 0, 0));
		a.gameObject.AddComponent<ChangeSpeed>().costFactor = costFactor;
		a.gameObject.AddComponent<SplineIntersector>();
		var b = Hill("B", 1, -4, -1, -2, 1, 2, 1, 4, -1);
		var finder = Walker(a, 0.05f).navigator;
		EngineHost.Step();
		Assert.True(finder.SearchRoute(new SplinePosition(a, 0.95f)));
		Assert.Equal(viaArch, finder.route.Any(w => w.Spline == b));
	}

	// Leap distances 0.5 to 1: a switch at depth 1 leaps 0.5, half on each hill.
	[Theory]
	[InlineData(1f, -0.25f)]
	[InlineData(-1f, 0.25f)]
	[InlineData(0.1f, 0f)] // below the quick switch threshold
	public void PostProcessRouteShiftsSwitchPointsForTheLeap(float depth, float takeOffShift) {
		var (a, b) = TwoHills(depth);
		var mover = Walker(a, 0.1f);
		mover.smoothSwitchDurations = Vector2.one;
		mover.leapDistances = new Vector2(0.5f, 1f);
		EngineHost.Step();
		mover.navigator.SearchRoute(new SplinePosition(b, 0.9f));
		var before = mover.navigator.route.Select(w => w.Distance).ToArray();
		mover.ApplyPostProcessing(mover.navigator.route);
		var after = mover.navigator.route.Select(w => w.Distance).ToArray();
		Assert.Equal(before[1] + takeOffShift, after[1], 3);
		Assert.Equal(before[2] - takeOffShift, after[2], 3);
		Assert.Equal(before[3], after[3]);
	}

	[Fact]
	public void PostProcessRouteKeepsTheTargetTheApproachDistanceInside() {
		Level();
		var a = Hill("A", 0, -5, 0, 5, 0);
		var mover = Walker(a, 0.5f);
		mover.smoothSwitchDurations = mover.leapDistances = Vector2.one;
		mover.approachLimitDistance = 1;
		EngineHost.Step();
		mover.navigator.SearchRoute(new SplinePosition(a, 0.99f));
		mover.ApplyPostProcessing(mover.navigator.route);
		Assert.Equal(9f, mover.navigator.Target.Distance, 3);
	}

	// ---- Walking

	[Fact]
	public void WalksTheRouteWithItsEventsAndWalksOnAfterShaping() {
		var (a, b) = TwoHills();
		var mover = Walker(a, 0.1f);
		EngineHost.Step();
		// Listeners as the inspector adds them.
		var log = new List<string>();
		mover.startedMoving.AddListener(() => log.Add("started"));
		mover.switched.AddListener(() => log.Add("switched"));
		mover.targetReached.AddListener(() => log.Add("reached"));
		mover.stoppedMoving.AddListener(() => log.Add("stopped"));
		Assert.True(mover.MoveTo(OnScreen(b, 0.9f)));
		EngineHost.RunFor(0.5f);
		GameController.Instance.AnnounceShaping();
		var held = mover.transform.position;
		EngineHost.RunFor(0.5f);
		Assert.False(mover.moving);
		Assert.Equal(held, mover.transform.position);
		GameController.Instance.AnnounceShapingDone();
		Assert.True(EngineHost.RunUntil(() => log.Count == 6, 10));
		Assert.Equal(new[] { "started", "stopped", "started", "switched", "reached", "stopped" }, log);
		Assert.Same(b, mover.Spline);
		Assert.InRange(mover.Parameter, 0.89f, 0.91f);
		Assert.Equal(b.GetPositionOnSpline(mover.Parameter), mover.transform.position);
	}

	// What shaping (or a camera move) does to a walk, by the mover's setting. Nothing in the tree
	// raises cameraMoveStarted (a camera mover would), so the test invokes it.
	[Theory]
	[InlineData(false, MoveOnSpline.InterruptionType.Pause, false, true, true)]
	[InlineData(false, MoveOnSpline.InterruptionType.Stop, false, true, false)]
	[InlineData(false, MoveOnSpline.InterruptionType.Adjust, false, false, true)]
	[InlineData(false, MoveOnSpline.InterruptionType.Interrupt, true, false, true)] // dontInterrupt
	[InlineData(true, MoveOnSpline.InterruptionType.Interrupt, false, true, true)]
	public void InterruptionsHoldStopOrLetTheWalkGoOn(bool camera, MoveOnSpline.InterruptionType type, bool dontInterrupt, bool held, bool arrives) {
		var (a, b) = TwoHills();
		var mover = Walker(a, 0.1f);
		Scene.Set(mover, camera ? "whenCameraMoves" : "whenShaping", type);
		EngineHost.Step();
		var reached = 0;
		mover.targetReached.AddListener(() => reached++);
		mover.MoveTo(new SplinePosition(b, 0.9f));
		mover.dontInterrupt = dontInterrupt;
		EngineHost.RunFor(0.5f);
		var gc = GameController.Instance;
		if (camera) { gc.cameraMoveStarted.Invoke(); } else { gc.AnnounceShaping(); }
		var at = mover.transform.position;
		EngineHost.RunFor(0.5f);
		Assert.Equal(held, at == mover.transform.position);
		if (camera) { gc.AnnouceCameraChanged(); } else { gc.AnnounceShapingDone(); }
		Assert.Equal(arrives, EngineHost.RunUntil(() => reached == 1, 8));
		Assert.False(mover.dontInterrupt);
	}

	// With smooth switching on, a deep switch waits for the Switch animation: its event calls
	// StartSwitchTween, and walking resumes once the Animator leaves the Switch state.
	[Theory]
	[InlineData(0.1f, false)]
	[InlineData(1f, true)]
	public void DeepSwitchHopsAlongTheTweenAndQuickOneSnaps(float depth, bool hop) {
		var (a, b) = TwoHills(depth);
		var mover = Walker(a, 0.1f);
		mover.smoothSwitchDurations = Vector2.one;
		mover.leapDistances = new Vector2(0.5f, 0.5f);
		// Ignored, as the mover does not use spline offsets.
		b.gameObject.AddComponent<MoveOnSplineOffsetOverwrite>().offset = Vector3.up;
		EngineHost.Step();
		var reached = 0;
		mover.targetReached.AddListener(() => reached++);
		mover.MoveTo(new SplinePosition(b, 0.9f));
		Assert.Equal(!hop, EngineHost.RunUntil(() => reached == 1, 8));
		if (!hop) { return; }
		Assert.True(mover.switching);
		var takeOff = mover.transform.position;
		var animator = mover.GetComponent<Animator>();
		EngineHost.SetAnimatorState(animator, "Switch");
		mover.StartSwitchTween();
		EngineHost.RunFor(0.5f);
		// Half way the hop is the jump height (0.25) above the straight line.
		var landing = b.GetPositionOnSpline(mover.navigator.route.Last.Previous.Value.Parameter);
		Assert.Equal((takeOff.y + landing.y) / 2 + 0.25f, mover.transform.position.y, 1);
		EngineHost.RunFor(0.6f);
		Assert.Same(b, mover.Spline);
		Assert.True(mover.switching);
		EngineHost.SetAnimatorState(animator, "Walk");
		Assert.True(EngineHost.RunUntil(() => reached == 1, 8));
	}

	[Theory]
	[InlineData(true, true, 1.5f)]
	[InlineData(true, false, 1f)]
	[InlineData(false, true, 0.5f)]
	public void OffsetOverwriteOfTheNewHillAppliesOnTheSwitch(bool useSplineOffsets, bool relative, float y) {
		var (a, b) = TwoHills();
		var overwrite = b.gameObject.AddComponent<MoveOnSplineOffsetOverwrite>();
		overwrite.offset = Vector3.up;
		overwrite.relative = relative;
		var mover = Walker(a, 0.1f);
		mover.offset = new Vector3(0, 0.5f, 0);
		mover.useSplineOffsets = useSplineOffsets;
		EngineHost.Step();
		mover.MoveTo(new SplinePosition(b, 0.9f));
		Assert.True(EngineHost.RunUntil(() => mover.Spline == b, 5));
		Assert.Equal(y, (mover.transform.position - b.GetPositionOnSpline(mover.Parameter)).y, 3);
	}

	// A hill that no crossing joins to A, and a point far from every hill.
	[Theory]
	[InlineData(true, 1)]
	[InlineData(false, 0)]
	public void FailedSearchRaisesCantReachOnlyForATarget(bool onHill, int cantReach) {
		Level();
		var a = Hill("A", 0, -5, 0, 5, 0);
		var c = Hill("C", 3, -2, 5, 2, 5);
		var mover = Walker(a, 0.1f);
		EngineHost.Step();
		var count = 0;
		mover.cantReach.AddListener(() => count++);
		Assert.False(mover.MoveTo(onHill ? OnScreen(c, 0.5f) : new Vector2(1900, 1070)));
		Assert.Equal(cantReach, count);
		Assert.False(mover.moving);
	}

	[Theory]
	[InlineData(0.5f, 0f)]
	[InlineData(3f, 0.5f)]
	[InlineData(-9f, 1f)]
	public void SwitchFactorMapsDepthBetweenTheThresholdsClamped(float depth, float factor) {
		var mover = new GameObject("Character").AddComponent<MoveOnSpline>();
		mover.smoothSwitchThresholds = new Vector3(0.2f, 1, 5);
		Assert.Equal(factor, mover.SwitchFactor(depth));
		// An empty band: below it no leap, from it on the full leap.
		mover.smoothSwitchThresholds = new Vector3(0.2f, 2, 2);
		Assert.Equal(depth < 0 || depth > 2 ? 1f : 0f, mover.SwitchFactor(depth));
	}

	[Theory]
	[InlineData(1, 20, 0, 1, -5, 0)]
	[InlineData(1, 20, 0, 1, 99, 1)]
	[InlineData(1, 20, 1, 0, 10.5f, 0.5f)]
	[InlineData(0, 0, 10, 10, 5, 10)] // empty ranges, as DraggableEvents' default
	public void MapFloatMapsClampedAndSafeForEmptyRanges(float a, float b, float c, float d, float v, float expected) {
		Assert.Equal(expected, new MapFloat(a, b, c, d).Map(v));
	}

	// ---- Targets in turn

	// Move is called by scene events (animation, triggers); the test calls it.
	[Fact]
	public void MoveOnSplineToReachesTwoTargetsInTurn() {
		var (a, b) = TwoHills();
		var mover = Walker(a, 0.1f);
		var first = new GameObject("First").transform;
		first.position = a.GetPositionOnSpline(0.3f);
		var second = new GameObject("Second");
		second.transform.position = b.GetPositionOnSpline(0.9f);
		Scene.Set(second.AddComponent<StayOnSpline>(), "spline", b);
		var to = new GameObject("MoveOnSplineTo").AddComponent<MoveOnSplineTo>();
		to.mover = mover;
		to.targets = new[] { first, second.transform };
		var reached = 0;
		to.targetReached.AddListener(() => reached++);
		EngineHost.Step();
		to.Move();
		Assert.True(EngineHost.RunUntil(() => reached == 1, 5));
		Assert.InRange(mover.Parameter, 0.29f, 0.31f);
		to.Move();
		Assert.True(EngineHost.RunUntil(() => reached == 2, 10));
		Assert.Same(b, mover.Spline);
		Assert.InRange(mover.Parameter, 0.89f, 0.91f);
		to.Move();
		Assert.False(mover.moving);
	}

	[Fact]
	public void MoveOnSplineToRetriesAStoppedMoveAndLoops() {
		Level();
		var a = Hill("A", 0, -5, 0, 5, 0);
		var mover = Walker(a, 0.5f);
		var to = new GameObject("MoveOnSplineTo").AddComponent<MoveOnSplineTo>();
		to.mover = mover;
		to.targets = new[] { new GameObject("T1").transform, new GameObject("T2").transform };
		to.targets[0].position = a.GetPositionOnSpline(0.3f);
		to.targets[1].position = a.GetPositionOnSpline(0.7f);
		to.keepOnSpline = to.loop = to.restartUntilAtTarget = true;
		var reached = 0;
		to.targetReached.AddListener(() => reached++);
		EngineHost.Step();
		to.Move();
		to.Move(); // ignored while moving
		EngineHost.RunFor(0.2f);
		mover.stop();
		Assert.True(mover.moving);
		Assert.True(EngineHost.RunUntil(() => reached == 1, 5));
		to.Move();
		// Stopped on the way to the last target, with the index wrapped already, it retries that one.
		EngineHost.RunFor(0.2f);
		mover.stop();
		Assert.True(mover.moving);
		Assert.True(EngineHost.RunUntil(() => reached == 2, 5));
		Assert.Equal(0.7f, mover.Parameter, 3);
		to.Move();
		Assert.True(EngineHost.RunUntil(() => reached == 3, 5));
		Assert.Equal(0.3f, mover.Parameter, 3);
	}

	// ---- Block

	// A Block at the parameter of the hill; Block brings its SplineAligned.
	static Block BlockOn(Spline hill, float parameter, string filterTag = "") {
		var go = new GameObject("Block");
		go.SetActive(false);
		go.transform.position = hill.GetPositionOnSpline(parameter);
		var block = go.AddComponent<Block>();
		block.filterTag = filterTag;
		Scene.Set(go.GetComponent<SplineAligned>(), "spline", hill);
		go.SetActive(true);
		return block;
	}

	[Fact]
	public void EnabledBlockStopsRoutesThroughItsSpot() {
		var (a, b) = TwoHills();
		var finder = Walker(a, 0.9f).navigator;
		var block = BlockOn(a, 0.7f);
		EngineHost.Step();
		var target = new SplinePosition(b, 0.9f);
		Assert.False(finder.SearchRoute(target));
		Assert.False(finder.SearchRoute(new SplinePosition(a, 0.6f)));
		block.enabled = false;
		Assert.True(finder.SearchRoute(target));
		block.enabled = true;
		Assert.True(finder.SearchRoute(new SplinePosition(a, 0.8f)));
	}

	[Theory]
	[InlineData("Untagged", false)]
	[InlineData("Sheep", true)]
	public void BlockWithFilterTagBlocksOnlyThatTag(string characterTag, bool blocked) {
		var (a, b) = TwoHills();
		var finder = Walker(a, 0.1f).navigator;
		finder.tag = characterTag;
		BlockOn(a, 0.3f, "Sheep");
		EngineHost.Step();
		Assert.Equal(blocked, !finder.SearchRoute(new SplinePosition(b, 0.9f)));
	}

	// ---- FlipSprite

	[Fact]
	public void SpriteFlipsWhenTheWalkTurns() {
		Level();
		var mover = Walker(Hill("A", 0, -5, 0, 5, 0), 0.5f);
		var sprite = new GameObject("Visuals").transform;
		sprite.SetParent(mover.transform);
		sprite.localScale = new Vector3(2, 1, 1);
		mover.gameObject.AddComponent<FlipSprite>();
		EngineHost.Step();
		mover.startMoving(0.9f);
		EngineHost.Step();
		Assert.Equal(2, sprite.localScale.x);
		mover.startMoving(0.1f);
		EngineHost.Step();
		Assert.Equal(-2, sprite.localScale.x);
		mover.startMoving(0.7f);
		EngineHost.Step();
		Assert.Equal(2, sprite.localScale.x);
	}
}
