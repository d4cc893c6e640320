using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityDebugger;

[RequireComponent(typeof(RouteFinder))]
[RequireComponent(typeof(StayOnSpline))]
public class Shepherd : MonoBehaviour
{
    public RestingSpot[] restingSpots;
    public bool useRestingSpots = true;
    public bool walkIfTouchedByCharacter;

    [Range(0, 1), Tooltip("if !useRestingSpots: the distance the sheep walk hosizontaly (in percent of 4:3 width)")]
    public float walkDistanceFactor = 0.25f;      //if !useRestingSpots: how far should they walk?
    public Vector2 startWalkDelayRange = new Vector2(0f, 0.5f);     //random delay at start of each sheep (divided by the number of sheep)
    public Vector2 walkSpeedRange = new Vector2(14f, 16f);      //clipped random variation of walk speed
    public float walkSpeedVariationSpeed = 1f;
    public float walkSpeedVariationInterval = 0.5f;
    public float minDistance = 10f;
    //custom start direction
    public bool startDirectionRight;

    public AudioSource deniedSound;

    public InteractionCount interactionCounter;
    private int _numInteractions = -1;
    private void AddInteraction()
    {
        if(_numInteractions == -1)      //interactions disabled!
            return;

        _numInteractions++;
        if(interactionCounter != null)
            interactionCounter.CountInteraction(gameObject);
    }

    private enum PathFailReason
    {
        None,
        NoTarget,
        WrongSpline,
        WrongParameter,
        OutOfScreen,
        StartIsTarget
    }

    private Sheep[] sheep;
    public IEnumerable<Sheep> Flock { get { return sheep; } }

    public Character character { get; private set; }

#region MovementData
    //player movement variables
    private RouteFinder navigator;
    private StayOnSpline stayOnPath;

    // navigation info
    private int lastDirection;

    private Vector2 idleParameterRange = Vector2.zero;

    // state
    private bool _ignoreCharacter;
    private bool ignoreCharacter
    {
        get { return _ignoreCharacter; }
        set
        {
            _ignoreCharacter = value;
            if (_ignoreCharacter)   //remove char as an obstacle
                navigator.RemoveBlock(character);
            else                    //insert char as an obstacle
                navigator.AddBlock(character);
        }
    }

    // last waited idlespot
    private RestingSpot _currentRestingSpot;
    private RestingSpot currentRestingSpot
    {
        get { return _currentRestingSpot; }
        set {
            //set occupied of current spot
            if (_currentRestingSpot != null)
                _currentRestingSpot.occupied = false;
            //set occupied of new spot
            if (value != null)
                value.occupied = true;
            _currentRestingSpot = value;
        }
    }
    private RestingSpot lastRestingSpot;

    // state
    private bool isMoving;
    // movement coroutine
    private Coroutine move;


    private bool currentDirectionRight;
#endregion

    private float walkingScreenDistance
    {
        get
        {
            //camera.aspect is basically the aspect ratio (x-axis/y-axis)
            const float referenceAspect = 4f/3f;
            float aspectFactor = referenceAspect/Camera.main.aspect;
            return Camera.main.pixelWidth * aspectFactor * walkDistanceFactor;
        }
    }

    private void Awake()
    {
        GameController.Instance.characterChanged.AddListener(OnCharacterChanged);

        navigator = GetComponent<RouteFinder>();
        character = FindObjectOfType<Character>();

        stayOnPath = GetComponent<StayOnSpline>();

        sheep = GetComponentsInChildren<Sheep>();
        // set shepherd
        // and detach from parent object to prevent transform conflicts
        foreach(Sheep sheep in sheep)
        {
            sheep.Shepherd = this;
            sheep.transform.parent = null;
            sheep.Spline = stayOnPath.Spline;
        }

        isMoving = false;
        move = null;

        //setup block for other shepherds
        foreach (Shepherd other in FindObjectsOfType<Shepherd>())
        {
            if (other == this)
                continue;

            StayOnSpline block = other.GetComponent<StayOnSpline>();
            navigator.AddBlock(block);
        }

        ignoreCharacter = false;
    }

    private void Start()
    {
        // move initial to resting spot
        if (useRestingSpots)
        {
            // navigate away from screen
            bool stayOnScreenCached = navigator.stayOnScreen;
            navigator.stayOnScreen = false;

            RestingSpot closestSpot = GetClosestRestingSpot();
            MoveToRestingSpot(closestSpot);

            navigator.stayOnScreen = stayOnScreenCached;
        }
        currentDirectionRight = startDirectionRight;
        lastDirection = startDirectionRight ? 1 : -1;

    	_numInteractions = 0;
    }

    private void OnDrawGizmosSelected()
    {
        {
            Gizmos.color = new Color(0.9f, 0.9f, 0.9f, 0.3f);
            Gizmos.DrawCube(transform.position, transform.lossyScale);

            foreach (RestingSpot spot in restingSpots)
            {
                if (spot != null)
                {
                    Color c = spot == currentRestingSpot ? Color.green : (spot.occupied ? Color.red : Color.blue);
                    c.a = 0.5f;
                    Gizmos.color = c;
                    Gizmos.DrawSphere(spot.transform.position, 1f);
                }
            }
        }
    }

    public void CharacterCollision(Sheep collidingSheep, Collider collider)
    {
        // if currently moving move another way
        if (isMoving)
        {
            // first see whether character is coming from our path
            SplineAligned targetReference = collider.GetComponent<SplineAligned>();

            int collisionDirection = 0;
            int collisionOrientation = 0;
            if (targetReference != null)
            {
                // determine direction of collision on spline (+/-)
                foreach(Sheep sheep in sheep)
                {
                    // determine direction of overlap between collider and spline
                    // positive values indicate overlap in forward direction (object is behind spline position)
                    // negative values indicate overlap in backward direction (object is ahead of spline position)
                    int direction = sheep.Spline == targetReference.Spline ? System.Math.Sign(targetReference.Parameter - sheep.Parameter) : 0;                
                    // check whether current sheep has same direction and orientation in respect to target
                    if ((collisionDirection != 0 && direction != collisionDirection) ||
                        (collisionOrientation != 0 && sheep.orientation != collisionOrientation))
                    {
                        // no clear collision
                        collisionDirection = 0;
                        collisionOrientation = 0;
                        break;
                    }
                    collisionDirection = direction;
                    collisionOrientation = sheep.orientation;
                }
            }

            // move sheep 
            stayOnPath.Set(collidingSheep);

            // get different resting spot
            if (!MoveToRestingSpot(lastRestingSpot))
                MoveAway(true);
        }
        // else just move away
        else if(walkIfTouchedByCharacter)
        {
            MoveOn();
        }
    
    }

    public void MoveAway(bool force = false)
    {
        if(isMoving)
        {
            if (!force)
                return;

            StopMoving();
        }

        if (useRestingSpots)
        {
            MoveToRestingSpot();
        }
        else
        {
            MoveOn();
        }
    }

    private void MoveOn()
    {
        float screenDistance = walkingScreenDistance;
        float dir = currentDirectionRight ? 1 : -1;

        // see whether continueing on the same path is possible
        Vector2 target1 = Camera.main.WorldToScreenPoint(transform.position);
        Vector2 target2 = target1;
        target1.x += screenDistance * dir;
        target2.x -= screenDistance * dir;
        
        // try to move in first direction
        // if no target can be found, continue in opposite direction
        PathFailReason failReason = SearchPath(target1, null, -1f, 0.5f);
        
        if(failReason == PathFailReason.None)
        { StartMoving(navigator.route); }
        else if(SearchPath(target2, null, -1f, 0.5f) == PathFailReason.None)
        {
            Debugger.Log(string.Format("Switched direction (b/c {0}): {1}", failReason, this.ToString()));
            StartMoving(navigator.route);
        }
        else
        {
            CantMove();
        }
    }
    private void MoveToRestingSpot()
    {
        // collect available resting spots
        List<ISplinePosition> splinePositions = new List<ISplinePosition>(restingSpots.Length);        
        foreach(RestingSpot restingSpot in restingSpots)
        {
            // skip unavailable resting spots
            if(restingSpot == null || restingSpot.occupied)
                continue;

            splinePositions.Add(restingSpot.GetComponent<StayOnSpline>());
        }

        // get closest available and ideal resting spot
        List<RouteFinder.RoutePoint> possibleTargets;
        if(navigator.SearchRoute(splinePositions, out possibleTargets))
        {
            LinkedList<Waypoint> ideal = null;
            int leastTurns = int.MaxValue;
            foreach(RouteFinder.RoutePoint target in possibleTargets)
            {
                LinkedList<Waypoint> route = navigator.GetRouteTo(target);
                
                int turns = 0;
                LinkedListNode<Waypoint> waypoint = route.First;
                int lastWayDirection = lastDirection;                
                while(!waypoint.Value.IsTarget)                
                {
                    if(!waypoint.Value.IsSwitchPoint)                    
                    {
                        if(waypoint.Value.Direction != lastWayDirection)
                        {
                            turns++;
                        }
                        lastWayDirection = waypoint.Value.Direction;                                            
                    }
                    waypoint = waypoint.Next;
                }
                if(turns < leastTurns)
                {
                    ideal = route;
                    leastTurns = turns;
                }
            }
            navigator.route = ideal;
            StartMoving(ideal);
        }
        else
        {
            // try again, opening paths blocked by the character
            if(ignoreCharacter || isMoving)
            {
                CantMove();
            }
            else
            {
                Debug.Log("Ignoring character, trying again");
                ignoreCharacter = true;
                MoveToRestingSpot();
                ignoreCharacter = false;
            }
        }
    }
    private bool MoveToRestingSpot(RestingSpot restingSpot)
    {
        if(restingSpot == null || restingSpot.occupied)
            return false;
        
        StayOnSpline restingSpotSpline = restingSpot.GetComponent<StayOnSpline>();       
        if(navigator.SearchRoute(restingSpotSpline))
        {
            StartMoving(navigator.route, restingSpot);
            return true;
        }
        else
        {
            return false;
        }
    }

    private PathFailReason SearchPath(Vector2 screenPos, Spline expectedSpline = null, float expectedParameter = -1f, float precision = 0.5f)
    {
        // get route        
        bool success = navigator.SearchRoute(screenPos);        
        if(!success)
        {
            Debugger.LogWarning("couldn't find a path to :" + screenPos);
            return PathFailReason.NoTarget;
        }
        
        // wrong idle point
        var target = navigator.Target;
        if(target == null)
        {
            return PathFailReason.NoTarget;
        }

        // wrong spline (e.g. tower)
        if(expectedSpline != null && target.Spline != expectedSpline)
        {
            return PathFailReason.WrongSpline;
        }
        // position is too close
        if(expectedParameter >= 0f && Mathf.Abs(target.Parameter - expectedParameter) > precision)
        {
            return PathFailReason.WrongParameter;
        }
        
        // do distance check for starting point
        var start = navigator.StartPoint;
        if(start.Spline == target.Spline)
        {
            var startDistance = start.Spline.ConvertNormalizedParameterToDistance(start.Parameter);
            var targetDistance = start.Spline.ConvertNormalizedParameterToDistance(target.Parameter);
            if(Mathf.Abs(targetDistance-startDistance) < minDistance)
            {
                return PathFailReason.StartIsTarget;
            }
        }

        return PathFailReason.None;
    }

    private RestingSpot GetClosestRestingSpot(bool inScreenSpace = true)
    {
        if (restingSpots.Length == 0)
            return null;

        // get position
        Vector3 position = inScreenSpace ? Camera.main.WorldToScreenPoint(transform.position) : transform.position;
        float minSqrDistance = float.MaxValue;
        RestingSpot closestSpot = null;
        foreach (RestingSpot restingSpot in restingSpots)
        {
            if (restingSpot == null)
                continue;

            Vector3 spotPosition = inScreenSpace ? Camera.main.WorldToScreenPoint(restingSpot.transform.position) : restingSpot.transform.position;
            float sqrDist = (spotPosition - position).sqrMagnitude;
            if (sqrDist < minSqrDistance)
            {
                minSqrDistance = sqrDist;
                closestSpot = restingSpot;
            }
        }
        return closestSpot;
    }

    private void StartMoving(LinkedList<Waypoint> route, RestingSpot targetSpot = null)
    {
        AddInteraction();
        Waypoint target = route.Last.Value;
        // move shepherd into target position
        // to avoid walking onto minigame shepherd
        stayOnPath.Set(target);

        lastRestingSpot = currentRestingSpot;
        currentRestingSpot = targetSpot == null ? GetClosestRestingSpot(false) : targetSpot;

        CalculateIdleParameters();

        lastDirection = route.Last.Previous.Value.Direction;
        currentDirectionRight = lastDirection > 0;
        if (move != null)
            StopCoroutine(move);
        move = StartCoroutine(Move(route));
    }
    private void StopMoving()
    {
        if (move != null)
            StopCoroutine(move);
        isMoving = false;

        // for the shepherd to come to a halt, we need to move towards the average position of all sheep
        Vector3 position = Vector3.zero;
        
        foreach(var sheepMover in sheep)
        {
            position += sheepMover.CalculatePosition();
            sheepMover.stop();
        }
        position /= sheep.Length;

        stayOnPath.Spline = sheep[0].Spline;
        stayOnPath.Position = position;
    }

    private IEnumerator Move(LinkedList<Waypoint> route)
    {
        isMoving = true;
        
        foreach (MoveOnSpline sheepMover in sheep)
        {
            {
                float delay = startWalkDelayRange.Random()/sheep.Length;
                yield return new WaitForSeconds(delay);
            }
            
            // initialize spline for sheepMover
            sheepMover.speed = walkSpeedRange.Random();

            // create new list of waypoints for the sheep
            // deep copy of route because we need to alter its data
            LinkedList<Waypoint> sheepRoute = new LinkedList<Waypoint>();
            Waypoint lastWaypoint = null;
            foreach(Waypoint oldPoint in route)
            {
                Waypoint newPoint = new Waypoint(oldPoint);
                sheepRoute.AddLast(newPoint);
                if(lastWaypoint != null)
                {
                    lastWaypoint.next = newPoint;
                }
                lastWaypoint = newPoint;
            }
            
            Spline startSpline = sheepRoute.First.Value.Spline;
            if(sheepMover.Spline != startSpline)
            {
                Debugger.LogWarning("Had to teleport sheep to correct hill", sheepMover);
                Vector3 targetPosition = sheepMover.Position;
                sheepMover.Spline = startSpline;
                sheepMover.Position = targetPosition;
            }
            sheepRoute.First.Value.Parameter = sheepMover.Parameter;
            sheepRoute.Last.Value.Parameter = idleParameterRange.Random();

            sheepMover.ApplyPostProcessing(sheepRoute);

            sheepMover.startMoving(sheepRoute, false, true);
        }

        bool sheepMove = false;
        do
        {
            sheepMove = false;
            foreach(MoveOnSpline sheepMover in sheep)
            {
                if(sheepMover.moving)
                {
                    yield return new WaitForSeconds(walkSpeedVariationInterval / sheep.Length);
                    sheepMove = true;
                    sheepMover.speed += walkSpeedVariationInterval * walkSpeedVariationSpeed * (UnityEngine.Random.value < 0.5f ? -1 : 1);
                    sheepMover.speed = Mathf.Clamp(sheepMover.speed, walkSpeedRange[0], walkSpeedRange[1]);
                }
            }
        }
        while(sheepMove);

        isMoving = false;
        move = null;
    }

    private void CalculateIdleParameters()
    {
        Bounds bounds = GetComponent<BoxCollider>().bounds;

        Vector3 startPos = bounds.center;
        startPos.x -= bounds.extents.x * 0.6f;
        idleParameterRange[0] = stayOnPath.Spline.GetClosestPointParam(startPos, 3, 0f, 1, 0.01f);

        startPos.x = bounds.center.x + bounds.extents.x * 0.6f;
        idleParameterRange[1] = stayOnPath.Spline.GetClosestPointParam(startPos, 3, 0f, 1, 0.01f);
    }

    private void CantMove()
    {
        AddInteraction();
        if(deniedSound != null && !deniedSound.isPlaying)
        {
            deniedSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            deniedSound.Play();
        }
    }

    private void OnCharacterChanged()
    {
        // remove as obstacle
        navigator.RemoveBlock(character);

        // get new character 
        character = GameObject.FindGameObjectWithTag("Character").GetComponent<Character>();

        if (!ignoreCharacter)
        {
            navigator.AddBlock(character);
        }
    }    
}
