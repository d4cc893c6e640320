/*
 * Checks how the drag, camera, movement, follow and fade components react to pointers, touches and
 * the mouse. Event-system callbacks are sent by hand, and touch and mouse state are set through
 * EngineHost before frames are stepped. Most tests place an orthographic main camera at z −10, so
 * world points map to screen pixels through Px, and Near compares world positions to within 0.01.
 * Pointer fills both raycast results with the same world point, which the drag handlers read as
 * the press point and the current hit. Build keeps an object inactive while its fields are wired,
 * so Awake and OnEnable see the test's settings; Anchor reads a drag's private anchor transform.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Input, dragging, camera and UI. No input module sends pointer events here, so the tests
/// play the EventSystem's part with ExecuteEvents on the object the pointer hit.
/// </summary>
public class InputTests : EngineTest {
	// Screen pixel of the world point (x, y, 0) for the camera at (0, 0, -10): 108 pixels a unit.
	static Vector2 Px(float x, float y) { return new Vector2(960 + 108 * x, 540 + 108 * y); }

	/// <summary>
	/// The true argument gives the orthographic camera that Px is built on: 540 / 108 = 5 units
	/// from the centre to the top edge.
	/// </summary>
	static Camera Cam() { return Scene.MainCamera(new Vector3(0, 0, -10), true); }

	static void Near(Vector3 expected, Vector3 actual) {
		// On failure, the message shows both vectors.
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	// The event data the EventSystem hands to the handlers.
	static PointerEventData Pointer(int id, Vector2 position, Vector3 world) {
		var data = new PointerEventData(null) { pointerId = id, position = position };
		// The press and current raycasts carry the same world point, so handlers that read either
		// one see the pointer there.
		data.pointerPressRaycast = data.pointerCurrentRaycast = new RaycastResult { worldPosition = world };
		return data;
	}

	static void Send<T>(Component target, PointerEventData data, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler {
		ExecuteEvents.Execute(target.gameObject, data, handler);
	}

	// Fields set before Awake and OnEnable, as the inspector sets them.
	static T Build<T>(string name, Action<T> wire) where T : Component {
		var go = new GameObject(name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		wire(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// dragAnchor is private and is read through Scene.Get to check where the pointer placed the
	/// drag's anchor.
	/// </summary>
	static Transform Anchor(Component drag) { return Scene.Get<Transform>(drag, "dragAnchor"); }

	static void Finger(int id, Vector2 position, TouchPhase phase) {
		// Each call replaces the touches with this one finger, so the next call is that finger's
		// next state.
		EngineHost.SetTouches(new Touch { fingerId = id, position = position, phase = phase });
	}

	static void Mouse(float x, float y) { EngineHost.SetMousePosition(new Vector2(x, y)); }

	// ---- Draggable

	[Fact]
	public void DragPullsBodyToPointerAndQuickReleaseSwipes() {
		Cam();
		var drag = new GameObject("Box").AddComponent<Draggable>();
		var body = drag.GetComponent<Rigidbody>();
		// Beginning at the centre and dragging to world (2, 1) moves the anchor there, and after
		// 0.1 s the body has been pulled up and right toward it.
		Send(drag, Pointer(-1, Px(0, 0), Vector3.zero), ExecuteEvents.beginDragHandler);
		Send(drag, Pointer(-1, Px(2, 1), Vector3.zero), ExecuteEvents.dragHandler);
		var anchor = Anchor(drag);
		Near(new Vector3(2, 1, 0), anchor.position);
		EngineHost.RunFor(0.1f);
		Assert.True(drag.transform.position.x > 0.01f && drag.transform.position.y > 0.01f);
		// Off screen the anchor stays at the screen's edge (8.89 units right of centre).
		Send(drag, Pointer(-1, Px(20, 1), Vector3.zero), ExecuteEvents.dragHandler);
		Near(new Vector3(960 / 108f, 1, 0), anchor.position);
		// An end with a delta of −5 pixels, right after moving, flings the body left faster than
		// 90 units/s. A frame later the anchor is destroyed, which Unity's == null reports.
		var end = Pointer(-1, Px(20, 1), Vector3.zero);
		end.delta = new Vector2(-5, 0);
		Send(drag, end, ExecuteEvents.endDragHandler);
		Assert.True(body.velocity.x < -90);
		EngineHost.Step();
		Assert.True(anchor == null);
	}

	[Fact]
	public void BrokenSpringEndsTheDragAndItsPointerIsIgnored() {
		Cam();
		var drag = new GameObject("Box").AddComponent<Draggable>();
		// breakForce 1 is low enough that a 3-unit pull ends the drag within 0.1 s. The same
		// pointer's later drag and end events are then ignored.
		drag.breakForce = 1;
		Send(drag, Pointer(-1, Px(0, 0), Vector3.zero), ExecuteEvents.beginDragHandler);
		Send(drag, Pointer(-1, Px(3, 0), Vector3.zero), ExecuteEvents.dragHandler);
		EngineHost.RunFor(0.1f);
		Assert.False(drag.IsDragged);
		Send(drag, Pointer(-1, Px(4, 0), Vector3.zero), ExecuteEvents.dragHandler);
		Send(drag, Pointer(-1, Px(4, 0), Vector3.zero), ExecuteEvents.endDragHandler);
		Assert.False(drag.IsDragged);
	}

	[Fact]
	public void SecondPointerNeitherTakesNorEndsTheDrag() {
		Cam();
		var drag = new GameObject("Box").AddComponent<Draggable>();
		Send(drag, Pointer(-1, Px(0, 0), Vector3.zero), ExecuteEvents.beginDragHandler);
		// Pointer 1 begins while pointer −1 holds the drag. Its begin, drag and end change
		// nothing: only one SpringJoint exists and the anchor stays at the first press.
		Send(drag, Pointer(1, Px(3, 3), new Vector3(3, 3, 0)), ExecuteEvents.beginDragHandler);
		Send(drag, Pointer(1, Px(3, 3), Vector3.zero), ExecuteEvents.dragHandler);
		Send(drag, Pointer(1, Px(3, 3), Vector3.zero), ExecuteEvents.endDragHandler);
		Assert.True(drag.IsDragged);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SpringJoint>());
		Near(Vector3.zero, Anchor(drag).position);
	}

	[Theory]
	[InlineData("snap", 5, 5)]
	[InlineData("child", 6, 4)]
	[InlineData("limits", 6, 0)]
	public void AnchorStartsAtCentreChildOrLimitedPressPoint(string how, float x, float y) {
		// The box sits at (5, 5) and the press lands at (8, −2). snap puts the anchor at the
		// centre, and a child named "anchor position" at (6, 4) is used as given. Otherwise Min at
		// (6, 4) and an unparented Max at the origin span x 0–6 and y 0–4, so the press is pulled
		// in to (6, 0).
		var drag = Build<Draggable>("Box", d => {
			d.transform.position = new Vector3(5, 5, 0);
			d.snapToCenter = how == "snap";
			var child = new GameObject(how == "child" ? "anchor position" : "Min").transform;
			child.SetParent(d.transform);
			child.position = new Vector3(6, 4, 0);
			if (how == "limits") {
				d.minAnchorPosition = child;
				d.maxAnchorPosition = new GameObject("Max").transform;
			}
		});
		Send(drag, Pointer(-1, Px(8, -2), new Vector3(8, -2, 0)), ExecuteEvents.beginDragHandler);
		Near(new Vector3(x, y, 0), Anchor(drag).position);
	}

	[Fact]
	public void SlowDragGetsNoImpulseAndGivesTheBodyItsDragBack() {
		Cam();
		var go = new GameObject("Box");
		var body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 1;
		var drag = go.AddComponent<Draggable>();
		Send(drag, Pointer(-1, Px(0, 0), Vector3.zero), ExecuteEvents.beginDragHandler);
		// While held, the body's drag is raised to 5; the 1 it had before returns on release.
		Assert.Equal(5, body.drag);
		// After 0.6 s held, a fast delta at the end gives no impulse, unlike the release within
		// 0.1 s in the first drag test.
		EngineHost.RunFor(0.6f);
		var end = Pointer(-1, Px(0, 0), Vector3.zero);
		end.delta = new Vector2(-5, 0);
		Send(drag, end, ExecuteEvents.endDragHandler);
		Assert.Equal(Vector3.zero, body.velocity);
		Assert.Equal(1, body.drag);
	}

	// ---- DraggableEvents

	[Fact]
	public void TapDragFollowsPointerAnnouncesShapingAndEndsOnRelease() {
		Cam();
		new GameObject("Input").AddComponent<InputManager>();
		var game = new GameObject("Game").AddComponent<GameController>();
		int started = 0, done = 0;
		game.shapingStarted.AddListener(() => started++);
		game.shapingDone.AddListener(() => done++);
		var drag = Build<DraggableEvents>("Block", d => {
			d.dragOnTap = true;
			d.dragPhysical = false;
			d.sendShapingEvents = true;
			// A response map that is 1 at every duration makes the block sit on the pointer each
			// frame, which the Near check relies on.
			d.dragDurationToResponsivness = new MapFloat(0, 1, 1, 1);
		});
		Finger(0, Px(0, 0), TouchPhase.Began);
		// The finger is set and a frame runs before pointer down, so InputManager already has the
		// finger when the drag begins.
		EngineHost.Step();
		Send(drag, Pointer(0, Px(0, 0), Vector3.zero), ExecuteEvents.pointerDownHandler);
		Assert.True(drag.IsDragged);
		Assert.Equal(1, started);
		Finger(0, Px(2, 1), TouchPhase.Moved);
		EngineHost.Step();
		Near(new Vector3(2, 1, 0), drag.transform.position);
		Assert.Null(UnityEngine.Object.FindObjectOfType<SpringJoint>());
		// An up from another pointer id leaves the drag running. Only the dragging finger's end
		// plus its own up stops it and fires shaping done once.
		Send(drag, Pointer(1, Px(2, 1), Vector3.zero), ExecuteEvents.pointerUpHandler);
		Assert.True(drag.IsDragged);
		Finger(0, Px(2, 1), TouchPhase.Ended);
		EngineHost.Step();
		Send(drag, Pointer(0, Px(2, 1), Vector3.zero), ExecuteEvents.pointerUpHandler);
		Assert.False(drag.IsDragged);
		Assert.Equal(1, done);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DragEndsPastEndDistanceOrAfterMaxDuration(bool byDistance) {
		Cam();
		new GameObject("Input").AddComponent<InputManager>();
		var drag = Build<DraggableEvents>("Block", d => {
			d.dragOnTap = true;
			d.dragPhysical = false;
			d.moveDragCenterAlong = false;
			// Only one limit is set per case. By distance: 0.5 from the start still drags at 0.4
			// s, and 1.5, past 1, ends it; maxDragDuration 0 does not cut the drag short. By
			// duration: the unmoved finger still drags at 0.4 s and is dropped by 0.6 s, past 0.5.
			d.endDragDistance = byDistance ? 1 : 0;
			d.maxDragDuration = byDistance ? 0 : 0.5f;
		});
		Finger(0, Px(0, 0), TouchPhase.Began);
		EngineHost.Step();
		Send(drag, Pointer(0, Px(0, 0), Vector3.zero), ExecuteEvents.pointerDownHandler);
		Finger(0, Px(byDistance ? 0.5f : 0, 0), TouchPhase.Moved);
		EngineHost.RunFor(0.4f);
		Assert.True(drag.IsDragged);
		Finger(0, Px(byDistance ? 1.5f : 0, 0), TouchPhase.Moved);
		EngineHost.RunFor(0.2f);
		Assert.False(drag.IsDragged);
	}

	[Fact]
	public void HoverDragLastsUntilTheFingerLifts() {
		Cam();
		new GameObject("Input").AddComponent<InputManager>();
		var drag = Build<DraggableEvents>("Block", d => {
			// In hover mode the drag starts from pointer enter, not from a press or drag, and ends
			// when finger 3 reports Ended.
			d.dragOnDrag = false;
			d.dragOnHover = true;
			d.dragPhysical = false;
		});
		Finger(3, Px(0, 0), TouchPhase.Began);
		EngineHost.Step();
		// The finger slides onto the block: the EventSystem sends pointer enter.
		Send(drag, Pointer(3, Px(0, 0), Vector3.zero), ExecuteEvents.pointerEnterHandler);
		EngineHost.RunFor(0.2f);
		Assert.True(drag.IsDragged);
		Finger(3, Px(0, 0), TouchPhase.Ended);
		EngineHost.Step();
		Assert.False(drag.IsDragged);
	}

	[Fact]
	public void QuickPhysicalDragOfARestingBodySwipesAndItsRestUpdatesPathsOnce() {
		Cam();
		new GameObject("Input").AddComponent<InputManager>();
		new GameObject("Game").AddComponent<GameController>();
		var level = new GameObject("Level").AddComponent<SplineUpdater>();
		var spline = Scene.Spline("Path", false, new Vector3(-3, -2, 0), new Vector3(3, -2, 0));
		spline.transform.SetParent(level.transform);
		var events = spline.gameObject.AddComponent<SplineEvents>();
		spline.gameObject.AddComponent<SplineIntersector>();
		int updates = 0;
		events.intersectionsUpdated.AddListener(() => updates++);
		var drag = Build<DraggableEvents>("Block", d => d.transform.SetParent(level.transform));
		// The SplineUpdater object parents both the path and the block, and intersectionsUpdated
		// counts the path updates.
		drag.gameObject.AddComponent<ApplyForceOnSwipe>();
		// The block comes to rest before the drag; the drag wakes it, so no stop comes while it is held.
		EngineHost.RunFor(0.5f);
		// After 0.5 s the block is asleep. Pressing and beginning the drag adds a spring, and no
		// update is counted while the block is held.
		Assert.True(drag.body.IsSleeping());
		int before = updates;
		Mouse(960, 540);
		EngineHost.PressMouse(0);
		EngineHost.Step();
		Send(drag, Pointer(-1, Px(0, 0), Vector3.zero), ExecuteEvents.beginDragHandler);
		EngineHost.Step();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<SpringJoint>());
		Assert.Equal(before, updates);
		// The EventSystem sends the end before the block's Update sees the moved pointer.
		Mouse(960 - 108, 540);
		EngineHost.ReleaseMouse(0);
		// Moving one unit left and ending at once flings the block left faster than 90 units/s.
		// When it comes to rest the paths update, and a further second shows the update happened
		// exactly once.
		Send(drag, Pointer(-1, Px(-1, 0), Vector3.zero), ExecuteEvents.endDragHandler);
		Assert.True(drag.body.velocity.x < -90);
		Assert.True(EngineHost.RunUntil(() => updates > before, 5));
		EngineHost.RunFor(1);
		Assert.Equal(before + 1, updates);
	}

	// ---- PassDragEventsUp

	[Fact]
	public void DragOnChildDragsTheParent() {
		Cam();
		var boat = new GameObject("Boat").AddComponent<Draggable>();
		var sail = new GameObject("Sail").AddComponent<PassDragEventsUp>();
		sail.transform.SetParent(boat.transform);
		// Begin, drag and end sent to the sail reach the boat's Draggable: the boat is dragged,
		// its anchor follows to (1, 1), and the end releases it.
		Send(sail, Pointer(-1, Px(0, 0), Vector3.zero), ExecuteEvents.beginDragHandler);
		Assert.True(boat.IsDragged);
		Send(sail, Pointer(-1, Px(1, 1), Vector3.zero), ExecuteEvents.dragHandler);
		Near(new Vector3(1, 1, 0), Anchor(boat).position);
		Send(sail, Pointer(-1, Px(1, 1), Vector3.zero), ExecuteEvents.endDragHandler);
		Assert.False(boat.IsDragged);
	}

	// ---- FormableNode

	[Fact]
	public void NodeKeepsInsideLimitsAndAdaptiveLimitsFollowMarkers() {
		var go = new GameObject("Node");
		go.transform.position = new Vector3(1, 1, 0);
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(4, 2, 1);
		var node = go.AddComponent<FormableNode>();
		var adaptive = new GameObject("Adaptive").AddComponent<FormableNodeAdaptiveLimits>();
		adaptive.limitsMin = new GameObject("Min").transform;
		adaptive.limitsMin.SetParent(adaptive.transform);
		adaptive.limitsMin.localPosition = new Vector3(2, -1, 0);
		adaptive.limitsMax = new GameObject("Max").transform;
		adaptive.updateLimitsOn.source = node;
		adaptive.updateLimitsOn.eventName = "positionUpdated";
		// After a frame the box collider is off, and its bounds (x −1 to 3, y 0 to 2 around (1,
		// 1)) are the limits. (−4, 7, 5) is pulled to (−1, 2, 5) with z kept, and an inside point
		// is unchanged.
		EngineHost.Step();
		Assert.False(box.enabled);
		Near(new Vector3(-1, 2, 5), node.getPosInsideLimits(new Vector3(-4, 7, 5)));
		Near(new Vector3(0.5f, 1, 0), node.getPosInsideLimits(new Vector3(0.5f, 1, 0)));
		adaptive.limitsMax.position = new Vector3(5, 6, 0);
		// Moving the Max marker alone leaves the adaptive limits empty. They are set only when the
		// node raises positionUpdated through UpdatePosition, reaching up to Max at (5, 6).
		Assert.Equal(new Rect(), adaptive.limits);
		node.UpdatePosition(new Vector3(2, 1, 0));
		Assert.Equal(new Rect(0, -1, 5, 7), adaptive.limits);
	}

	[Theory]
	[InlineData("both", -1, 9, 0.5f, 3.5f)]
	[InlineData("both", 0, 4, 0.5f, 3.5f)]
	[InlineData("vertical", -1, 9, -1, 3.5f)]
	[InlineData("horizontal", -1, 9, 0.5f, 9)]
	public void LimitsPullInByTheOffset(string which, float x, float y, float ex, float ey) {
		var node = new GameObject("Node").AddComponent<FormableNode>();
		// The 4 × 4 rect shrunk by 0.5 on each side allows 0.5–3.5, so (−1, 9) becomes (0.5, 3.5).
		// The vertical and horizontal calls clamp only y or only x, leaving the other coordinate
		// as given.
		node.limits = new Rect(0, 0, 4, 4);
		var p = new Vector3(x, y, 0);
		var q = which == "both" ? node.getPosInsideLimits(p, 0.5f)
			: which == "vertical" ? node.getPosInsideVerticalLimits(p, 0.5f) : node.getPosInsideHorizontalLimits(p, 0.5f);
		Near(new Vector3(ex, ey, 0), q);
	}

	// ---- PlayerControlledCamera

	static PlayerControlledCamera ControlledCamera() {
		var control = Cam().gameObject.AddComponent<PlayerControlledCamera>();
		control.dampFactor = 1;
		// pixelToWorldUnits 10 turns a move of one tenth of the screen into 1 unit. With
		// dampFactor 1, the camera is where the asserts expect after a single frame.
		control.pixelToWorldUnits = 10;
		control.horizontalLimitsWide = new Vector2(-2, 2);
		control.zoomLimitsWide = new Vector2(-30, -5);
		return control;
	}

	[Fact]
	public void FingerDragMovesCameraWithinLimitsAndFlickTweensOn() {
		var cam = ControlledCamera().transform;
		// One finger drags through the mouse calls, as Unity's input simulates the mouse with touches.
		Finger(0, new Vector2(960, 540), TouchPhase.Began);
		EngineHost.Step();
		// 192 × 108 pixels is 0.1 of the 1920 × 1080 screen each way, so the camera moves 1 unit
		// right and 1 unit up, in the finger's direction.
		Finger(0, new Vector2(960 + 192, 540 + 108), TouchPhase.Moved);
		EngineHost.Step();
		Near(new Vector3(1, 1, -10), cam.position);
		// The next 768 pixels would take x to 5, but horizontalLimitsWide stops it at 2.
		Finger(0, new Vector2(1920, 540 + 108), TouchPhase.Moved);
		EngineHost.Step();
		Near(new Vector3(2, 1, -10), cam.position);
		// The last move, 0.1 of the screen to the left, flicks on three times as far.
		Finger(0, new Vector2(1920 - 192, 540 + 108), TouchPhase.Ended);
		EngineHost.Step();
		// The flick of −0.1 screen gives 0.1 × 10 × 3 = 3 units left, so from x 2 the camera ends
		// at −1.
		EngineHost.RunFor(0.6f);
		Near(new Vector3(-1, 1, -10), cam.position);
	}

	[Fact]
	public void PressStopsTheFlick() {
		var cam = ControlledCamera().transform;
		Mouse(960, 540);
		EngineHost.PressMouse(0);
		EngineHost.Step();
		Mouse(960 + 192, 540);
		EngineHost.ReleaseMouse(0);
		EngineHost.Step();
		EngineHost.RunFor(0.1f);
		// Pressing 0.1 s into the flick stops it: the camera is part way, between 0.1 and 2, and
		// stays there.
		EngineHost.PressMouse(0);
		EngineHost.Step();
		var at = cam.position;
		Assert.True(at.x > 0.1f && at.x < 2);
		EngineHost.RunFor(0.6f);
		Near(at, cam.position);
	}

	[Theory]
	[InlineData(true, -30)]
	[InlineData(false, -5)]
	public void PinchZoomsWithinZoomLimitsAndTheFingerLeftDragsFromWhereItRests(bool spread, float z) {
		var control = ControlledCamera();
		control.zoomSpeed = 100;
		// Spread: the fingers at 480 and 1440 each move 480 out to the screen edges and zoom to
		// the far limit −30. Pinch: from the edges they close to 480 and 1440 and zoom to −5.
		// zoomSpeed 100 pushes either case to its limit in one frame.
		var a = new Touch { fingerId = 0, position = new Vector2(spread ? 480 : 0, 540), phase = TouchPhase.Began };
		var b = new Touch { fingerId = 1, position = new Vector2(spread ? 1440 : 1920, 540), phase = TouchPhase.Began };
		EngineHost.SetTouches(a, b);
		EngineHost.Step();
		a.deltaPosition = new Vector2(spread ? -480 : 480, 0);
		b.deltaPosition = -a.deltaPosition;
		a.position += a.deltaPosition;
		b.position += b.deltaPosition;
		a.phase = b.phase = TouchPhase.Moved;
		EngineHost.SetTouches(a, b);
		EngineHost.Step();
		Near(new Vector3(0, 0, z), control.transform.position);
		// The second finger lifts; the first drags on from where it rests, without a jump.
		a.deltaPosition = b.deltaPosition = Vector2.zero;
		a.phase = TouchPhase.Stationary;
		b.phase = TouchPhase.Ended;
		EngineHost.SetTouches(a, b);
		// Two frames pass with the second finger lifted before the first one moves again.
		EngineHost.Step();
		EngineHost.Step();
		// 216 pixels down is 0.2 of the height, so the camera moves 2 units down, from 0 to −2,
		// with no jump left over from the pinch.
		a.position += new Vector2(0, -216);
		a.phase = TouchPhase.Moved;
		EngineHost.SetTouches(a);
		EngineHost.Step();
		Near(new Vector3(0, -2, z), control.transform.position);
	}

	// ---- MoveTo and MoveOtherTo

	[Fact]
	public void MoveToTweensToTargetAndCancelRaisesNoFinish() {
		var target = new GameObject("Target").transform;
		target.position = new Vector3(4, 0, 0);
		var move = new GameObject("Mover").AddComponent<MoveTo>();
		move.target = target;
		move.easeType = GoEaseType.Linear;
		int finished = 0;
		move.finishEvent.AddListener(() => finished++);
		// A frame runs before StartMove, which returns true when a move starts.
		EngineHost.Step();
		Assert.True(move.StartMove());
		EngineHost.RunFor(0.5f);
		// The move is linear over about a second: near x 2 of 4 at 0.5 s, then at the target and
		// finished by 1.1 s.
		Assert.InRange(move.transform.position.x, 1.5f, 2.5f);
		Assert.Equal(0, finished);
		EngineHost.RunFor(0.6f);
		Near(target.position, move.transform.position);
		Assert.Equal(1, finished);
		target.position = Vector3.zero;
		move.StartMove();
		EngineHost.RunFor(0.5f);
		// Cancelling halfway back stops near x 2, raises no finish and clears isMoving.
		move.CancelMove();
		EngineHost.RunFor(1);
		Assert.InRange(move.transform.position.x, 1.5f, 2.5f);
		Assert.Equal(1, finished);
		Assert.False(move.isMoving);
	}

	[Theory]
	[InlineData("click")]
	[InlineData("subscription")]
	public void MoveStartsOnClickOrSubscription(string how) {
		Cam();
		var trigger = new GameObject("Trigger").AddComponent<SplineEvents>();
		var move = new GameObject("Mover").AddComponent<MoveTo>();
		// The click lands on the z = 0 plane and keeps the camera's depth.
		move.target = new GameObject("Target").transform;
		move.target.position = new Vector3(2, 1, how == "click" ? -10 : 0);
		if (how == "click") { move.useClick = MoveTo.MouseButton.Left; }
		if (how == "subscription") {
			move.startEvent.source = trigger;
			move.startEvent.eventName = "shapingStarted";
		}
		EngineHost.Step();
		if (how == "subscription") { trigger.ShapingStarted(); }
		if (how == "click") {
			EngineHost.SetMousePosition(Px(2, 1));
			EngineHost.PressMouse(0);
			EngineHost.Step();
			EngineHost.ReleaseMouse(0);
		}
		EngineHost.RunFor(1.2f);
		Near(move.target.position, move.transform.position);
	}

	[Fact]
	public void NewMoveReplacesTheRunningOneAndANearOneIsRefused() {
		var move = new GameObject("Mover").AddComponent<MoveTo>();
		int started = 0, finished = 0;
		move.startedEvent.AddListener(() => started++);
		move.finishEvent.AddListener(() => finished++);
		EngineHost.Step();
		move.StartMove(new Vector3(4, 0, 0));
		EngineHost.RunFor(0.5f);
		// The second StartMove replaces the first halfway through. The mover reaches the second
		// target 1.1 s later, and finish fires once, for the second move only.
		move.StartMove(new Vector3(0, 4, 0));
		EngineHost.RunFor(1.1f);
		Near(new Vector3(0, 4, 0), move.transform.position);
		Assert.Equal(1, finished);
		// A target only 0.05 away is refused with false and raises no started event, so started
		// stays at two.
		Assert.False(move.StartMove(new Vector3(0, 4.05f, 0)));
		Assert.Equal(2, started);
	}

	[Fact]
	public void MoveOtherToPlaysOnAwakeMovingTheOther() {
		var other = new GameObject("Other").transform;
		var target = new GameObject("Target").transform;
		target.position = new Vector3(0, 3, 0);
		var move = Build<MoveOtherTo>("Mover", m => {
			Scene.Set(m, "other", other);
			m.target = target;
			m.playOnAwake = true;
		});
		// The move that OnEnable started is the one that a cancel stops.
		EngineHost.RunFor(0.5f);
		// The cancel stops the move that OnEnable started, leaving other part way. A new StartMove
		// then takes other to the target while the mover itself stays at the origin.
		move.CancelMove();
		EngineHost.RunFor(1f);
		Assert.InRange(other.position.y, 0.1f, 2.9f);
		move.StartMove();
		EngineHost.RunFor(1.1f);
		Near(target.position, other.position);
		Near(Vector3.zero, move.transform.position);
		move.Other = null;
		// With no other object, StartMove returns false.
		Assert.False(move.StartMove());
	}

	// ---- Follow

	[Fact]
	public void FollowKeepsOffsetLooksAheadAndNeverMovesBack() {
		var sheep = new GameObject("Sheep").AddComponent<Velocity>().transform;
		var dog = Build<Follow>("Dog", f => {
			f.transform.position = new Vector3(0, 1, 0);
			f.target = sheep.gameObject;
			f.lookAhead = true;
			f.lookAheadFactor = 0.5f;
			f.neverMoveBack = true;
		}).transform;
		// The sheep moves 0.1 per 0.1 s frame, 1 unit/s. The dog keeps its offset of 1 above and
		// looks 0.5 s ahead: 0.2 + 1 × 0.5 = 0.7.
		sheep.position = new Vector3(0.1f, 0, 0);
		EngineHost.Step(0.1f);
		sheep.position = new Vector3(0.2f, 0, 0);
		EngineHost.Step(0.1f);
		// Half a second ahead of the sheep's 1 unit/s.
		Near(new Vector3(0.7f, 1, 0), dog.position);
		sheep.position = new Vector3(0, 2, 0);
		// The sheep jumps back to x 0 and up by 2. y follows to 3, but neverMoveBack keeps x at
		// 0.7.
		EngineHost.Step(0.1f);
		Near(new Vector3(0.7f, 3, 0), dog.position);
	}

	[Fact]
	public void LooksAheadByTheTargetsBodyWithoutVelocity() {
		var sheep = new GameObject("Sheep").AddComponent<Rigidbody>();
		sheep.useGravity = false;
		sheep.velocity = new Vector3(2, 0, 0);
		var dog = Build<Follow>("Dog", f => {
			f.target = sheep.gameObject;
			f.lookAhead = true;
		}).transform;
		EngineHost.Step();
		// The sheep has no Velocity component, so its Rigidbody's velocity of 2 is used. The
		// default factor puts the dog 2 units ahead, one second's travel.
		Near(sheep.transform.position + new Vector3(2, 0, 0), dog.position);
	}

	[Fact]
	public void MoveToTargetShrinksTheOffset() {
		var sheep = new GameObject("Sheep");
		var dog = Build<Follow>("Dog", f => {
			f.transform.position = new Vector3(0, 2, 0);
			f.target = sheep;
			f.moveToTarget = true;
		}).transform;
		// The offset of 2 shrinks toward 0 and is about half gone after 0.5 s.
		EngineHost.RunFor(0.5f);
		Assert.InRange(dog.position.y, 0.9f, 1.1f);
		EngineHost.RunFor(0.6f);
		// The offset is last set on the frame before moveToDuration ends: one frame's share stays.
		Assert.InRange(dog.position.y, 0, 0.05f);
	}

	[Fact]
	public void PhysicalFollowerIsPushedNotPlaced() {
		var sheep = new GameObject("Sheep");
		sheep.transform.position = new Vector3(5, 0, 0);
		var dog = Build<Follow>("Dog", f => {
			var body = f.gameObject.AddComponent<Rigidbody>();
			body.useGravity = false;
			f.target = sheep;
			f.keepOffset = false;
			// With a Rigidbody, keepOffset off and forceStrength 1000, the dog is pushed toward
			// the sheep at x 5. After 0.2 s it is moving right but has not been placed at the
			// target.
			f.forceStrength = 1000;
		});
		EngineHost.RunFor(0.2f);
		Assert.InRange(dog.transform.position.x, 0.01f, 4);
		Assert.True(dog.GetComponent<Rigidbody>().velocity.x > 0);
	}

	// ---- FadeOutUIOnDrag and FadeOutUIOnTap

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DragFadesTheDragHintAndTapTheTapHint(bool drag) {
		var dragHint = new GameObject("Drag hint").AddComponent<Image>();
		dragHint.gameObject.AddComponent<FadeOutUIOnDrag>();
		var tapHint = new GameObject("Tap hint").AddComponent<Image>();
		tapHint.gameObject.AddComponent<FadeOutUIOnTap>();
		// The drag case presses, moves the mouse 96 pixels a frame three times and releases. The
		// tap case is a finger that begins and ends at one point.
		if (drag) {
			Mouse(960, 540);
			EngineHost.PressMouse(0);
			EngineHost.Step();
			// Steps of 0.05 of the screen: only their sum passes the drag threshold.
			for (int i = 1; i <= 3; i++) {
				Mouse(960 + 96 * i, 540);
				EngineHost.Step();
			}
			EngineHost.ReleaseMouse(0);
		} else {
			// A finger tap, which Unity's input reports as mouse button 0 too.
			Finger(0, new Vector2(960, 540), TouchPhase.Began);
			EngineHost.Step();
			Finger(0, new Vector2(960, 540), TouchPhase.Ended);
		}
		EngineHost.Step();
		Image faded = drag ? dragHint : tapHint, kept = drag ? tapHint : dragHint;
		// The faded hint is part way at 0.25 s and deactivated by 0.65 s. The other hint keeps
		// full alpha and stays active.
		EngineHost.RunFor(0.25f);
		Assert.InRange(faded.color.a, 0.2f, 0.8f);
		EngineHost.RunFor(0.4f);
		Assert.False(faded.gameObject.activeSelf);
		Assert.True(kept.gameObject.activeSelf);
		Assert.Equal(1, kept.color.a);
	}

	// ---- FadeSpriteAlpha

	[Fact]
	public void SpriteAlphaFades() {
		var sprite = new GameObject("Arrow").AddComponent<SpriteRenderer>();
		var fade = sprite.gameObject.AddComponent<FadeSpriteAlpha>();
		fade.sprite = sprite;
		// A scene's UnityEvent calls FadeTo.
		fade.FadeTo(0);
		// FadeTo(0) runs over about a second: near half alpha at 0.5 s, and alpha 0 at 1.1 s with
		// the colour still white.
		EngineHost.RunFor(0.5f);
		Assert.InRange(sprite.color.a, 0.4f, 0.6f);
		EngineHost.RunFor(0.6f);
		Assert.Equal(new Color(1, 1, 1, 0), sprite.color);
	}

	[Fact]
	public void FadeWithoutSpriteDoesNothing() {
		var fade = new GameObject("Arrow").AddComponent<FadeSpriteAlpha>();
		// With no sprite set, FadeTo does nothing, and no error is logged over the next second.
		fade.FadeTo(0);
		EngineHost.RunFor(1.1f);
		Assert.Empty(EngineHost.Logs);
	}

	// ---- FPSDisplay

	[Theory]
	[InlineData(false, "6.67 FPS")]
	[InlineData(true, "10.00 FPS")]
	public void TextShowsFrameRateInItsFormat(bool direct, string shown) {
		var text = new GameObject("FPS").AddComponent<Text>();
		text.text = "{0} FPS";
		text.gameObject.AddComponent<FPSDisplay>().direct = direct;
		// After a 0.2 s frame the text is unchanged; after a further 0.1 s frame it shows the
		// rate. In direct mode, one 0.1 s frame gives 10.00 FPS; otherwise two frames over 0.3 s
		// give 6.67 FPS.
		EngineHost.Step(0.2f);
		Assert.Equal("{0} FPS", text.text);
		EngineHost.Step(0.1f);
		Assert.Equal(shown, text.text);
	}
}
