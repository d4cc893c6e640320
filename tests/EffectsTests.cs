/*
 * Exercises the visual effect components (wind, shadows, noise textures, parallax, pointers,
 * scalers, particle seeds, duplicates and a spline mesh modifier) by building small scenes of
 * fresh GameObjects. Each test advances frames through EngineHost, then reads back transforms,
 * material floats, physics velocities and logs. Every test starts from EngineHost.Reset through
 * the EngineTest base, so objects made in one test are not seen in the next. Drawn is the shared
 * builder: it gives each object its own material on a shader registered under "Test/" plus the
 * object's name, so material writes land on that object alone. Private fields are reached through
 * Scene.Set and Scene.Get.
 */
using System;
using UnityEngine;
using Xunit;

public class EffectsTests : EngineTest {
	// A mesh renderer drawing one material of its own shader.
	static Renderer Drawn(string name, Transform parent = null) {
		var renderer = new GameObject(name).AddComponent<MeshRenderer>();
		// With worldPositionStays false and a null parent, the renderer simply stays at the scene
		// root.
		renderer.transform.SetParent(parent, false);
		renderer.sharedMaterial = new Material(EngineHost.RegisterShader("Test/" + name));
		return renderer;
	}

	[Fact]
	public void WindSetsShaderOffsetsAndTorqueAndShapingWobblesVisibleOnes() {
		var wind = new GameObject("Main Camera").AddComponent<WindManager>();
		var grass = Drawn("Grass");
		var shader = grass.gameObject.AddComponent<ApplyWindToShader>();
		// Both maps run from strength 0..15 to an output range, so the offset is strength × 1.5 /
		// 15 = strength × 0.1 and the base offset is strength × 0.3 / 15 = strength × 0.02. A
		// strength of 10 gives 1.0 and 0.2, which is what the asserts below check.
		shader.strengthToOffset = new MapFloat(0, 15, 0, 1.5f);
		shader.strengthToBaseOffset = new MapFloat(0, 15, 0, 0.3f);
		var hill = Scene.Spline("Hill", false, new Vector3(-5, 0, 0), new Vector3(5, 0, 0));
		var events = hill.gameObject.AddComponent<SplineEvents>();
		// The tree sits on the hill spline through StayOnSpline, and the trunk under it carries
		// both the WindListener and the torque controller that drives the crown.
		var tree = new GameObject("Tree").AddComponent<StayOnSpline>();
		Scene.Set(tree, "spline", hill);
		var trunk = new GameObject("Trunk");
		trunk.transform.SetParent(tree.transform);
		trunk.AddComponent<WindListener>();
		var controller = trunk.AddComponent<ApplyTorqueController>();
		var crown = new GameObject("Crown").AddComponent<Rigidbody>();
		crown.useGravity = false;
		crown.transform.SetParent(trunk.transform);
		// The crown sits one unit right of the trunk with gravity off, so only applied torque
		// changes its angular velocity; a negative z after a second of wind is the expected turn.
		crown.transform.localPosition = Vector3.right;
		controller.components = new[] { crown.gameObject.AddComponent<ApplyTorque>() };
		EngineHost.RunFor(1);
		Assert.True(wind.strength > 1);
		Assert.Equal(wind.strength * 0.1f, grass.sharedMaterial.GetFloat("_OffsetDistance"), 3);
		Assert.Equal(wind.strength * 0.02f, grass.sharedMaterial.GetFloat("_BaseOffset"), 3);
		Assert.True(crown.angularVelocity.z < 0);

		// The spin is recorded after the wind second. A shaping start while the trunk has not been
		// reported visible must leave it exactly as it is.
		var spin = crown.angularVelocity.z;
		events.ShapingStarted();
		Assert.Equal(spin, crown.angularVelocity.z);
		// Renderer visibility is the engine's: its messages are sent by hand.
		trunk.SendMessage("OnBecameVisible");
		events.ShapingStarted();
		// Once visible, a shaping start lowers the z spin by one. After OnBecameInvisible a
		// further shaping start adds nothing, so the value stays at spin − 1.
		Assert.Equal(spin - 1, crown.angularVelocity.z, 4);
		trunk.SendMessage("OnBecameInvisible");
		events.ShapingStarted();
		Assert.Equal(spin - 1, crown.angularVelocity.z, 4);
	}

	[Fact]
	public void DisabledListenerGetsNoWind() {
		new GameObject("Main Camera").AddComponent<WindManager>();
		var reed = Drawn("Reed");
		reed.gameObject.AddComponent<ApplyWindToShader>().strengthToOffset = new MapFloat(0, 15, 0, 1.5f);
		// Adding ApplyWindToShader leaves a WindListener on the object. It is disabled before the
		// first frame, so after a second of wind the offset float must still be 0.
		reed.GetComponent<WindListener>().enabled = false;
		EngineHost.RunFor(1);
		Assert.Equal(0f, reed.sharedMaterial.GetFloat("_OffsetDistance"));
	}

	[Fact]
	public void ShadowFollowsHeightAndRollAndAnimatesWave() {
		var boat = new GameObject("Boat").transform;
		var root = new GameObject("Shadow Root").transform;
		// The root starts one unit below the origin and the shadow is its child. root.position
		// therefore carries the follow along x, while the shadow's local values carry roll, scale
		// and height.
		root.position = new Vector3(0, -1, 0);
		var shadow = Drawn("Shadow", root);
		shadow.sharedMaterial.SetFloat("_Wave", 0.5f);
		var movement = shadow.gameObject.AddComponent<ShadowMovement>();
		movement.target = boat.gameObject;
		// With targetYDifference 1 and scaleChange 0.2, a boat raised 0.5 is half the height
		// range. It adds 0.5 × 0.2 = 0.1 to the y scale, giving the 1.1 asserted below.
		movement.targetYDifference = 1;
		movement.scaleChange = 0.2f;
		// A first frame runs with the boat at rest before it moves, so the second frame sees the
		// change.
		EngineHost.Step();
		boat.position = new Vector3(2, 0.5f, 0);
		boat.rotation = Quaternion.Euler(0, 0, 10);
		EngineHost.Step();
		Assert.Equal(2f, root.position.x, 3);
		Assert.Equal(10f, shadow.transform.localEulerAngles.z, 2);
		Assert.Equal(1.1f, shadow.transform.localScale.y, 3);
		Assert.Equal(0.5f, shadow.transform.localPosition.y, 3);
		Assert.Equal(0.5f + Time.time - 10, shadow.material.GetFloat("_Wave"), 3);
	}

	[Fact]
	public void JointLimitSetsTheHeightRange() {
		var boat = new GameObject("Boat");
		// Adding a ConfigurableJoint also adds a Rigidbody, which the next line makes kinematic so
		// the boat stays where the test puts it.
		boat.AddComponent<ConfigurableJoint>().linearLimit = new SoftJointLimit { limit = 2 };
		boat.GetComponent<Rigidbody>().isKinematic = true;
		var shadow = Drawn("Shadow", new GameObject("Shadow Root").transform);
		var movement = shadow.gameObject.AddComponent<ShadowMovement>();
		movement.target = boat;
		// targetYDifference is 1 here, yet raising the boat by 1 gives a y scale of 1.1, not 1.2.
		// The height range follows the joint's linear limit of 2 instead, so 1 / 2 × 0.2 = 0.1.
		movement.targetYDifference = 1;
		movement.scaleChange = 0.2f;
		EngineHost.Step();
		boat.transform.position = Vector3.up;
		EngineHost.Step();
		Assert.Equal(1.1f, shadow.transform.localScale.y, 3);
	}

	[Fact]
	public void WaveShadowMovesWithTargetAndSetsOffsetAndFade() {
		var target = new GameObject("Boat").transform;
		var root = new GameObject("Shadow Root").transform;
		// With the root at x 1, a target moving by 1.5 takes the root to 2.5, while the root's y
		// stays at −1.
		root.position = new Vector3(1, -1, 0);
		var shadow = Drawn("Shadow", root);
		shadow.gameObject.AddComponent<Wave>();
		Scene.Set(shadow.gameObject.AddComponent<ShadowMovementWaves>(), "target", target);
		EngineHost.Step();
		target.position = new Vector3(1.5f, 2.55f, 0);
		EngineHost.Step();
		Assert.Equal(2.5f, root.position.x, 3);
		Assert.Equal(-1f, root.position.y, 3);
		Assert.Equal(3f, shadow.material.GetFloat("_WaveOffset"), 3);
		Assert.Equal(0.5f, shadow.material.GetFloat("_FadeWave"), 3);
		// Kept inside the screen's right edge; risen past the fade distance, no wave.
		target.position = new Vector3(20, 10, 0);
		EngineHost.Step();
		Assert.Equal(8f, root.position.x, 3);
		Assert.Equal(0f, shadow.material.GetFloat("_FadeWave"));
	}

	[Fact]
	public void NoiseIsBlittedEachFrameWithTheFoundShader() {
		var shader = EngineHost.RegisterShader("Custom/NoiseTexGen");
		var water = Drawn("Water");
		var noise = water.gameObject.AddComponent<NoiseTexGen>();
		// Three frames give three blits into the _OffsetMap render texture, one per frame, and the
		// texture is set to repeat past its edges.
		for (int i = 0; i < 3; i++) EngineHost.Step();
		var texture = (RenderTexture)water.material.GetTexture("_OffsetMap");
		Assert.Equal(3, EngineHost.BlitCount(texture));
		Assert.Equal(TextureWrapMode.Repeat, texture.wrapMode);
		// The noise material's shader is the one registered under Custom/NoiseTexGen, so the
		// component finds it by that name.
		Assert.Same(shader, Scene.Get<Material>(noise, "mat").shader);
	}

	[Fact]
	public void RepeatingNoiseUsesItsOverrideShader() {
		EngineHost.RegisterShader("Custom/NoiseTexGenRepeating");
		var ripples = EngineHost.RegisterShader("Custom/Ripples");
		var lake = Drawn("Lake");
		var noise = lake.gameObject.AddComponent<NoiseTexGenRepeating>();
		// The override is set before the first frame, so the material is built from Ripples
		// instead of the registered Custom/NoiseTexGenRepeating shader.
		Scene.Set(noise, "OverrideShader", ripples);
		EngineHost.Step();
		EngineHost.Step();
		Assert.Equal(2, EngineHost.BlitCount((RenderTexture)lake.material.GetTexture("_OffsetMap")));
		Assert.Same(ripples, Scene.Get<Material>(noise, "mat").shader);
		// One that starts later without an override uses the found shader.
		var pond = Drawn("Pond").gameObject.AddComponent<NoiseTexGenRepeating>();
		EngineHost.Step();
		Assert.Equal("Custom/NoiseTexGenRepeating", Scene.Get<Material>(pond, "mat").shader.name);
	}

	[Theory]
	[InlineData(typeof(NoiseTexGen))]
	[InlineData(typeof(NoiseTexGenRepeating))]
	public void MissingRendererIsReported(Type type) {
		// Both types share one check. The shader exists under "Custom/" plus the type name, but
		// the object has no renderer. Two frames later either type must have logged a line
		// starting "NoiseTexGen:", logged no exception, and left mat null.
		EngineHost.RegisterShader("Custom/" + type.Name);
		var noise = new GameObject("Empty").AddComponent(type);
		EngineHost.Step();
		EngineHost.Step();
		Assert.Contains(EngineHost.Logs, l => l.StartsWith("NoiseTexGen: Couldn't find renderer of object"));
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Exception"));
		Assert.Null(Scene.Get<Material>(noise, "mat"));
	}

	[Fact]
	public void LayersMoveByDepthAgainstAnOrthographicCamera() {
		var camera = Scene.MainCamera(new Vector3(0, 0, -10), true);
		var hills = new GameObject("Hills").transform;
		hills.position = new Vector3(4, 2, 75);
		// Parallax applies its factor at once, before any frame. At z 75 the factor is 0.5,
		// halving x from 4 to 2 and the x scale to 0.5.
		hills.gameObject.AddComponent<Parallax>();
		Assert.Equal(0.5f, hills.localScale.x, 3);
		Assert.Equal(2f, hills.position.x, 3);
		camera.transform.position = new Vector3(10, 0, -10);
		EngineHost.Step();
		// The camera moved 10 to the right and the layer's x went from 2 to 7, so the layer
		// follows by the same factor: 2 + 10 × 0.5. y and z show the halved 1 and 37.5.
		Assert.Equal(7f, hills.position.x, 3);
		Assert.Equal(1f, hills.position.y, 3);
		Assert.Equal(37.5f, hills.position.z, 3);
	}

	[Fact]
	public void PerspectiveCameraSwitchesParallaxOff() {
		var camera = Scene.MainCamera(new Vector3(0, 0, -10));
		var hills = new GameObject("Hills").transform;
		hills.position = new Vector3(4, 2, 75);
		var parallax = hills.gameObject.AddComponent<Parallax>();
		camera.transform.position = new Vector3(10, 0, -10);
		EngineHost.Step();
		// Against a perspective camera, Parallax disables itself after a frame and leaves the
		// layer's position and scale as they were, even after the camera moves.
		Assert.False(parallax.enabled);
		Assert.Equal(4f, hills.position.x);
		Assert.Equal(1f, hills.localScale.x);
	}

	[Theory]
	[InlineData(1, 1, 1, 45)]
	[InlineData(1, 1, -1, -45)]
	[InlineData(-1, -1, 1, -45)]
	[InlineData(-1, -1, -1, 45)]
	public void PointAtTurnsToTargetAboveAndBelow(float initialX, float x, float y, float angle) {
		// The expected z angle is +45 for a target above and −45 for one below. This holds whether
		// the arrow starts along +x toward a target on the right or along −x toward one on the
		// left.
		var pointer = new GameObject("Arrow").AddComponent<PointAt>();
		pointer.initialDirection = new Vector3(initialX, 0, 0);
		pointer.target = new GameObject("Target").transform;
		pointer.target.position = new Vector3(x, y, 0);
		EngineHost.Step();
		// Quaternion.Angle compares whole rotations, so the arrow must match the expected turn
		// about z to within 0.01 degrees.
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, angle), pointer.transform.rotation) < 0.01f);
	}

	[Fact]
	public void ScaleSwingsBetweenStartAndTargetAndResetsOnDisable() {
		var scaler = new GameObject("Glow").AddComponent<PingPongScaler>();
		scaler.start = 0.5f;
		scaler.target = 1.5f;
		// Starting at 0.5, the scale reaches the target 1.5 after one second and is halfway back,
		// at 1, half a second later. The asserts allow one decimal for frame timing.
		EngineHost.RunFor(1);
		Assert.Equal(1.5f, scaler.transform.localScale.x, 1);
		EngineHost.RunFor(0.5f);
		Assert.Equal(1f, scaler.transform.localScale.y, 1);
		// Disabling resets the scale to start on all three axes at once, without another frame.
		scaler.enabled = false;
		Assert.Equal(Vector3.one * 0.5f, scaler.transform.localScale);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SystemsGetNewSeedsAndKeepPlaying(bool includeFromChildren) {
		var dust = new GameObject("Dust");
		// The object is inactive while its components are added, so includeFromChildren is already
		// set when SetActive(true) runs ParticleRandomizer's first callbacks.
		dust.SetActive(false);
		var own = dust.AddComponent<ParticleSystem>();
		var child = new GameObject("Sparks").AddComponent<ParticleSystem>();
		child.transform.SetParent(dust.transform);
		var main = child.main;
		main.playOnAwake = false;
		dust.AddComponent<ParticleRandomizer>().includeFromChildren = includeFromChildren;
		dust.SetActive(true);
		// The own system must get a non-zero seed, while the child gets one only when
		// includeFromChildren is true. The own system plays, and the child with playOnAwake off
		// stays stopped.
		Assert.NotEqual(0u, own.randomSeed);
		Assert.Equal(includeFromChildren, child.randomSeed != 0);
		Assert.True(own.isPlaying);
		Assert.False(child.isPlaying);
	}

	[Fact]
	public void CopiesLieOneWidthApartUnderCloned() {
		var rock = new GameObject("Rock");
		rock.transform.position = Vector3.right;
		// A 200 × 100 pixel sprite at Sprite.Create's default of 100 pixels per unit is 2 units
		// wide, and that width sets the spacing of the copies.
		rock.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
		var duplicate = rock.AddComponent<Duplicate>();
		// The inspector button, pressed twice; Start then keeps the copies.
		duplicate.Clone();
		duplicate.Clone();
		var cloned = rock.transform.Find("Cloned");
		// The second Clone replaces the first set, so Cloned holds three copies, not six. With the
		// rock at x 1, the copies sit at 3, 5 and 7, one sprite width apart, each without
		// Duplicate or children.
		Assert.Equal(3, cloned.childCount);
		for (int i = 0; i < 3; i++) {
			var copy = cloned.GetChild(i);
			Assert.Equal("Rock(Clone) (" + i + ")", copy.name);
			Assert.Equal(3f + 2 * i, copy.position.x, 3);
			Assert.Null(copy.GetComponent<Duplicate>());
			Assert.Equal(0, copy.childCount);
		}
		EngineHost.Step();
		// Start keeps the copies that exist. The rock still has one child, the same Cloned, and
		// there are four sprite renderers: the rock and its three copies.
		Assert.Equal(1, rock.transform.childCount);
		Assert.Same(cloned, rock.transform.Find("Cloned"));
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Length);
	}

	[Fact]
	public void StartClonesOnlyWhereNoCopiesAre() {
		var bare = new GameObject("Bare").AddComponent<Duplicate>();
		// With amount 0, Start still creates an empty Cloned child. Done already has one, so Start
		// leaves that one as it is.
		bare.amount = 0;
		var done = new GameObject("Done");
		var old = new GameObject("Cloned").transform;
		old.SetParent(done.transform);
		done.AddComponent<Duplicate>();
		EngineHost.Step();
		Assert.NotNull(bare.transform.Find("Cloned"));
		Assert.Same(old, done.transform.Find("Cloned"));
	}

	[Fact]
	public void OwnMeshVerticesMoveAgainstTheSplineNormal() {
		var spline = Scene.Spline("Hill", false, new Vector3(-5, 0, 0), new Vector3(5, 0, 0));
		// The normal (0, 0.8, −0.6) has length 1. moveOffset 0.5 therefore shifts each vertex
		// exactly 0.5 along −normal compared with the same mesh bent without the modifier.
		var normal = new Vector3(0, 0.8f, -0.6f);
		foreach (var node in spline.GetComponentsInChildren<SplineNode>()) node.normal = normal;
		var plain = new GameObject("Plain").AddComponent<SplineMesh>();
		plain.spline = spline;
		// UpdateMesh is called directly on both meshes, so each is built from the same spline
		// before the vertices are compared.
		plain.UpdateMesh();
		var moved = new GameObject("Moved").AddComponent<SplineMesh>();
		moved.spline = spline;
		var modifier = moved.gameObject.AddComponent<MoveVerticesBelowCurve>();
		modifier.moveOffset = 0.5f;
		moved.UpdateMesh();
		var before = plain.BentMesh.vertices;
		var after = moved.BentMesh.vertices;
		Assert.Equal(before.Length, after.Length);
		for (int i = 0; i < before.Length; i++) {
			Assert.True(Vector3.Distance(before[i] - normal * 0.5f, after[i]) < 1e-4f);
		}
		// A modifier handed another spline mesh leaves its vertices as they are.
		Assert.Equal(before[1], modifier.ModifyVertex(plain, before[1], 0));
	}
}
