/*
 * Makes this object follow the Character along its spline and stop stopDistanceToCharacter behind
 * it, on the side given by its orientation. Enabling subscribes to controller and character events
 * and starts a coroutine that retargets the mover every 0.33 s while the character moves;
 * disabling stops the coroutine and removes the listeners. When the character starts moving,
 * following resumes after startDelay. When it stops or shaping ends, the mover is sent straight
 * behind it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

[RequireComponent (typeof (MoveOnSpline))]
public class FollowCharacter : MonoBehaviour {

	public float startDelay = 2f; 
	public float stopDistanceToCharacter = 2f;
	
	public bool disableOnStart = true;

	private RouteFinder navigator;
	private MoveOnSpline mover;
	private Character character;
	private GameController controller;

	private Coroutine keepBehindCharacterRoutine;

	void Start() {
		mover = GetComponent<MoveOnSpline>();
		navigator = GetComponent<RouteFinder>();
		character = FindObjectOfType<Character>();
		controller = FindObjectOfType<GameController>();

		if (disableOnStart) {
			enabled = false; 
		} else {
			// Unity calls OnEnable before Start, while character is still null, so it returns
			// early; it is called again here once the references are found.
			OnEnable();
		}
	}

	void Update() {

	}

	void OnEnable() {
		if (character == null) {
			return;
		}
		controller.shapingStarted.AddListener(mover.stop);
		controller.shapingDone.AddListener(MoveBehindCharacter);
		character.startedMoving.AddListener(OnCharacterMoveStarted);
		character.stoppedMoving.AddListener(OnCharacterMoveStopped);
		character.targetReached.AddListener(OnCharacterTargetReached);
		keepBehindCharacterRoutine = StartCoroutine(KeepBehindCharacter());
	}
	
	void OnDisable() {
		if (keepBehindCharacterRoutine != null) {
			StopCoroutine(keepBehindCharacterRoutine);
		}
		controller.shapingStarted.RemoveListener(mover.stop);
		controller.shapingDone.RemoveListener(MoveBehindCharacter);
		character.startedMoving.RemoveListener(OnCharacterMoveStarted);
		character.stoppedMoving.RemoveListener(OnCharacterMoveStopped);
		character.targetReached.RemoveListener(OnCharacterTargetReached);
	}

	void OnCharacterMoveStarted() {
		Invoke("StartFollowing", startDelay);	
	}

	void StartFollowing() {
		if (!character.moving || !enabled) {
			return;
		}
		keepBehindCharacterRoutine = StartCoroutine(KeepBehindCharacter());
	}

	void MoveBehindCharacter() {
		// Works in arc length so the gap is a world distance: with orientation > 0, a character at
		// distance 10 and a gap of 2 gives a target at 8.
		float distParam = character.Spline.ConvertNormalizedParameterToDistance(character.Parameter);
		if (character.orientation > 0) {
			distParam -= stopDistanceToCharacter;
		} else {
			distParam += stopDistanceToCharacter;
		}
		float normalizedParam = character.Spline.ConvertDistanceToNormalizedParameter(distParam);
		mover.MoveTo(new SplinePosition(character.Spline, normalizedParam), true);
	}

	void OnCharacterMoveStopped() {
		if (keepBehindCharacterRoutine != null) {
			StopCoroutine(keepBehindCharacterRoutine);
		}
		MoveBehindCharacter();
	}

	void OnCharacterTargetReached() {

	}

	IEnumerator KeepBehindCharacter() {
		while (character.moving) {
			MoveBehindCharacter();
			yield return new WaitForSeconds(0.33f);
		}
		MoveBehindCharacter();
	}
}
