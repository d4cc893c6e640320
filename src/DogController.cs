/*
 * Walks a dog back and forth and turns it around when it comes within 5% of either side of the
 * camera's viewport. When the character enters the dog's trigger, or leaves it facing the dog's
 * way, both stop and the dog barks: its Visuals child pulses in scale without end. Barking ends
 * only after the character starts moving again and keepBarkingDelay passes without a new start.
 * The dog then reverses and picks a new target, heading home first if a home is set and reachable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;

public class DogController : MoveBackAndForth
{
    public Transform home;
    Character character;

    Coroutine stopBarkingRoutine;

    private GoTween tween;
    GoTweenConfig barkTweenConfig;

    bool barking;

    private const float SIDE_BUFFER_FACTOR = 0.05f;
    public float keepBarkingDelay = 2f;

    protected override void Start()
    {
        character = FindObjectOfType<Character>();
        // A scale of 1.4 with iterations -1 and PingPong loops forever, so the pulse runs until
        // StopBarking completes and destroys the tween.
        barkTweenConfig = new GoTweenConfig().scale(1.4f, false);
        barkTweenConfig.iterations = -1;
        barkTweenConfig.loopType = GoLoopType.PingPong;

        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        Vector2 pos = Camera.main.WorldToViewportPoint(transform.position);

        // With SIDE_BUFFER_FACTOR 0.05, a dog at viewport x 0.96 moving right (direction 1) meets
        // the test and turns. Moving left, it turns at x 0.05 or less.
        if ((direction < 0 && pos.x <= SIDE_BUFFER_FACTOR) || (direction > 0 && pos.x >= 1f - SIDE_BUFFER_FACTOR))
        {
            stop();
            direction *= -1;
            NewTarget();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Character"))
        {
            // A new entry cancels a pending stop, so the dog keeps barking while the character
            // comes back.
            if (stopBarkingRoutine != null)
                StopCoroutine(stopBarkingRoutine);

            if (character.orientation != direction)
            {
                Bark();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The barking check keeps a dog that is already barking from reversing again.
        if (other.CompareTag("Character") && !barking && character.orientation == direction)
        {
            direction *= -1;
            Bark();
        }
    }

    private void Bark()
    {
        if (!barking)
        {
            character.stop();
            // barking is still false here, so the StopBarking inside stop() does nothing and the
            // new bark is not undone.
            stop();

            Transform visuals = transform.Find("Visuals");
            tween = Go.to(visuals, 0.2f, barkTweenConfig);
            // StopBarking removes this listener, and the barking guard keeps it from being added
            // twice.
            character.startedMoving.AddListener(StartDelay);

            barking = true;
        }
    }

    void StartDelay()
    {
        // Each new start restarts the delay, so only one stop runs, after the last start.
        if (stopBarkingRoutine != null)
            StopCoroutine(stopBarkingRoutine);
        stopBarkingRoutine = StartCoroutine(DelayStopBarking());
    }

    private IEnumerator DelayStopBarking()
    {
        yield return new WaitForSeconds(keepBarkingDelay);

        StopBarking();
        stopBarkingRoutine = null;
        // StopBarking has already cleared barking, so NewTarget is not blocked by its own guard.
        direction *= -1;
        NewTarget();
    }

    public override void Interrupt()
    {
        // Interruptions are ignored while barking; the bark ends only through the delay or stop().
        if (!barking)
            base.Interrupt();
    }

    private void StopBarking()
    {
        if (barking)
        {
            barking = false;
            character.startedMoving.RemoveListener(StartDelay);

            if (tween != null)
            {
                // The ping-pong can be caught mid-scale, so the Visuals scale is reset to one
                // after completing.
                tween.complete();

                Transform visuals = transform.Find("Visuals");
                if (visuals != null)
                    visuals.localScale = Vector3.one;

                tween.destroy();
            }
        }
    }

    protected override void NewTarget()
    {
        // DelayStopBarking calls this again once barking ends.
        if (barking)
            return;

        if (home != null)
        {
            // The listener is removed before it may be added again, so OnHomeReached never runs
            // twice for one arrival.
            targetReached.RemoveListener(OnHomeReached);
            if (MoveTo(home.GetComponent<SplineAligned>(), true))
            {
                targetReached.AddListener(OnHomeReached);
            }
            else
            {
                base.NewTarget();
            }
        }
        else
        {
            base.NewTarget();
        }
    }

    public void OnHomeReached()
    {
        targetReached.RemoveListener(OnHomeReached);

        stop();
    }

    public override void stop()
    {
        // Every stop, including the one at a viewport edge, also ends any bark.
        StopBarking();
        base.stop();
    }
}
