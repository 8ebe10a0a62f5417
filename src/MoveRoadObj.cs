/*
 * Moves a pedestrian or car tile by tile over the road grid, keeping to its right-hand lane. Init
 * places the object on a straight road and calls FindNextRoad, which picks the next tile from the
 * road type and neighbours and starts a DOTween move. Each move's completion applies the turn and
 * plans the next move, so the walk chains on until Reset kills the tween. A timer restarts the
 * walk from a random road every 60 to 119 seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoveRoadObj : MonoBehaviour

{
    [Header("移动速度")] 
    public float Speed = 1;
    
    [Header("靠边的距离")]
    public float distance = 0.1f;

    [Header("物体高度")]
    public float height = 0.3f;
    
    RoadManager _roadManager;
    [SerializeField]
    Road curRoad;
    /// <summary>
    /// Null means no move is planned. FindNextRoad plans only while it is null, and each move's
    /// completion clears it.
    /// </summary>
    Road nextRoad;
    MoveRoadEnum _curMoveRoadEnum;

    TurnType curTurnType = TurnType.forward;
    /// <summary>
    /// The turn taken at the end of the previous move. Together with curTurnType, it sets the next
    /// move's length.
    /// </summary>
    TurnType lastTurnType = TurnType.forward;

    Tween _tween;

    private void Awake()
    {
        _roadManager = RoadManager.Instance;
    }

    [ContextMenu("Init")]
    public void Init()
    {
      
        if(curRoad!=null)
        Init(curRoad);
    }

    public void Init(Road road)
    {

        curRoad = road;
        // Integer Range excludes 2, so side is 0 or 1 with equal chance, and one of the two
        // branches below always runs.
        int side = Random.Range(0, 2);
        
        Vector3 startEuler = Vector3.zero;

        
        if (side == 1)
        {
            _curMoveRoadEnum = MoveRoadEnum.right;
            startEuler = new Vector3(0, -90, 0);
        }
        else if (side == 0)
        {
            _curMoveRoadEnum = MoveRoadEnum.left;
            startEuler =  new Vector3(0,90,0);
            
        }


        switch (curRoad.roadData.roadType)
        {
            case RoadType.Horizontal:
                // Horizontal roads get yaw -90 or 90, vertical ones -180 or 0. The position then
                // uses the new right vector, so the object starts 0.5 minus distance to its own
                // right of the road centre, raised by height.
                base.transform.localEulerAngles = startEuler;
                base.transform.position = road.transform.position + base.transform.right  *(0.5f-distance)+new Vector3(0,height,0);
               
                break;
            case RoadType.Vertical:
                base.transform.localEulerAngles = startEuler - new Vector3(0,90,0);
                base.transform.position = road.transform.position + base.transform.right  *(0.5f-distance)+new Vector3(0,height,0);
                break;
            default:
                // Other road types only log. The object keeps its current position and rotation,
                // and planning still goes on.
                Debug.LogError("初始化人物只能再直行路上面");
                break;
        }
        
       
        
        // 临时需求0轮物体行走道十字路口路会走错
        //1路口横竖两个路
        if (curRoad.roadData.nearRoads.Count == 2)
        {
            
            // When the start tile has two neighbours and one lies ahead, curRoad becomes that tile
            // without moving the object. Planning then works on the tile the object is walking
            // into.
            Vector3 forwardV3 = curRoad.roadData.pos+Util.ToIntV3( base.transform.forward);
            if (curRoad.roadData.nearRoads.Contains(forwardV3))
            {
                curRoad = _roadManager.RoadsDic[forwardV3];
            }
        }

        FindNextRoad();
        int resetDelay = UnityEngine.Random.Range(60, 120);
        // Integer Range gives 60 to 119 seconds before ResetRoad moves the object to a new random
        // road. ResetRoad calls Init again, so the reset repeats.
        Invoke("ResetRoad",resetDelay);
    }

    void ResetRoad()
    {
        Reset();
        Init(_roadManager.RandomRoad());
    }

    [ContextMenu("Reset")]
    void Reset()
    {
        curRoad = null;
        nextRoad = null;
        if (_tween != null)
        {
            _tween.Kill();
        }

        curTurnType = TurnType.forward;
        lastTurnType = TurnType.forward;
    }

    void FindNextRoad()
    {
        if (nextRoad != null)
        {
            return;
        }

        if (curRoad == null)
        {
            Debug.LogError("FindNextRoad curRoad==null");
            return;
        }


        if (curRoad.roadData.nearRoads.Count == 0)
        {
            Debug.LogError("FindNextRoad nearRoads.Count==0");
            return;
        }
        Vector3 forwardV3 = Vector3.zero;
        Vector3 nextPos = Vector3.zero;
        RoadType curRoadType = curRoad.roadData.roadType;
        switch (curRoadType)
        {
            case RoadType.Horizontal:
            case RoadType.Vertical:
                // Straight roads go ahead when the tile in front is a neighbour. Otherwise, Back
                // keeps curRoad as the next tile, and the completion handler makes a U-turn.
                nextPos = Util.ToIntV3(curRoad.roadData.pos+ base.transform.forward);
                if (curRoad.roadData.nearRoads.Contains(nextPos))
                {
                    curTurnType = TurnType.forward;
                    nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                }
                else
                {
                    curTurnType = TurnType.Back;
                    nextRoad = curRoad;
                }
             
                break;
            case RoadType.LeftUp:
            case RoadType.UpRight:
            case RoadType.UpLeft:
            case RoadType.RightUp:
                // Corners turn right when that neighbour exists and otherwise take the left tile.
                // The RoadsDic lookup throws if the left tile is missing.
                nextPos = Util.ToIntV3(curRoad.roadData.pos + base.transform.right);
                if (curRoad.roadData.nearRoads.Contains(nextPos))
                {
                    curTurnType = TurnType.TurnRight;
                    nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                }
                else
                {
                    nextPos = Util.ToIntV3(curRoad.roadData.pos - base.transform.right);
                    curTurnType = TurnType.TurnLeft;
                    nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                }

                break;
            
            case RoadType.Cross:
                // A full crossroad picks forward, right or left with a one-in-three chance each.
                // It relies on all three neighbours being in RoadsDic.
                int choice = UnityEngine.Random.Range(0, 3);
                if (choice == 0)
                {
                    curTurnType = TurnType.forward;
                    forwardV3 = Util.ToIntV3(curRoad.roadData.pos + base.transform.forward);
                    nextRoad = RoadManager.Instance.RoadsDic[forwardV3];
                }
                else if (choice == 1)
                {
                    curTurnType = TurnType.TurnRight;
                    nextPos = Util.ToIntV3(curRoad.roadData.pos + base.transform.right);
                    nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                }
                else
                {
                    curTurnType = TurnType.TurnLeft;
                    nextPos = Util.ToIntV3(curRoad.roadData.pos -base.transform.right );
                    nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                }

                break;
            case RoadType.TCrossLeft:
            case RoadType.TCrossUp:
            case RoadType.TCrossRight:
            case RoadType.TCrossDown:

                // Random picks are retried until one names a neighbour in nearRoads, so the loop
                // ends only if at least one of ahead, right or left exists.
                while (true)
                {
                    int randomNum = UnityEngine.Random.Range(0, 3);
                    if (randomNum == 0 && curRoad.roadData.nearRoads.Contains(curRoad.roadData.pos +
                                                                              Util.ToIntV3(base.transform.forward)))
                    {
                        curTurnType = TurnType.forward;
                        forwardV3 = Util.ToIntV3(curRoad.roadData.pos + base.transform.forward);
                        nextRoad = RoadManager.Instance.RoadsDic[forwardV3];
                    }

                    if (randomNum == 1 && curRoad.roadData.nearRoads.Contains(curRoad.roadData.pos +
                        Util.ToIntV3(base.transform.right)))
                    {
                        curTurnType = TurnType.TurnRight;
                        nextPos = Util.ToIntV3(curRoad.roadData.pos + base.transform.right);
                        nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                    }

                    if (randomNum == 2 && curRoad.roadData.nearRoads.Contains(curRoad.roadData.pos -
                                                                              Util.ToIntV3(base.transform.right)))
                    {
                        curTurnType = TurnType.TurnLeft;
                        nextPos = Util.ToIntV3(curRoad.roadData.pos - base.transform.right);
                        nextRoad = RoadManager.Instance.RoadsDic[nextPos];
                    }

                    if (nextRoad != null)
                    {
                        break;
                    }
                }


                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (nextRoad == null)
        {
            Debug.LogError("donotfind nextroad");
            return;
        }

    
        // Every turn type moves straight ahead; the turn itself is a rotation applied when the
        // move ends.
        switch (curTurnType)
        {
            case TurnType.TurnLeft:
                forwardV3 = base.transform.forward*MoveLenth();

                break;
            case TurnType.TurnRight:
                 forwardV3 = base.transform.forward*MoveLenth();
                break;
            case TurnType.forward:
                 forwardV3 = base.transform.forward  *MoveLenth();
                break;
            case TurnType.Back:
                forwardV3 = base.transform.forward  *MoveLenth();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        lastTurnType = curTurnType;
        MoveToNextRoad(forwardV3);
    }

    float MoveLenth()
    {
        // With distance 0.1, forward after forward moves 0.5 + 0.5 = 1 tile. Forward into a right
        // turn moves 0.5 + 0.1 = 0.6, and into a left turn 0.5 + 0.9 = 1.4, stopping on the lane
        // it turns into. The move after a right turn starts with 0.1, and after a left turn with
        // 0.9.
        return LenthByTurnType(lastTurnType)+ LenthByTurnType(curTurnType);
    }

    float LenthByTurnType(TurnType turnType)
    {
        float length = 0;
        switch (turnType)
        {
            case TurnType.TurnLeft:
                length = (1 - distance);
                break;
            case TurnType.TurnRight:
                length = (distance);
                break;
            case TurnType.forward:
                length = (0.5f);
                break;
            case TurnType.Back:
                length = (0.5f);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(turnType), turnType, null);
        }

        return length;
    }

    void MoveToNextRoad(Vector3 movePos)
    {

        // World-space directions are added to localPosition, which matches world space only while
        // the parent has no offset, rotation or scale.
        _tween = transform.DOLocalMove(transform.localPosition + movePos, movePos.magnitude/Speed);
         _tween.onComplete = () =>
        {
            curRoad = nextRoad;
            nextRoad = null;

            switch (curTurnType)
            {
                case TurnType.TurnLeft:
                    transform.localEulerAngles -= new Vector3(0, 90, 0);
                    FindNextRoad();
                    break;
                case TurnType.TurnRight:
                    transform.localEulerAngles += new Vector3(0, 90, 0);
                    FindNextRoad();
                    break;
                case TurnType.forward:
                    FindNextRoad();
                    break;
                case TurnType.Back:
                    transform.localEulerAngles -= new Vector3(0, 90, 0);
                    // Back turns left, crosses to the opposite lane (1 - 2 × 0.1 = 0.8 with the
                    // default distance), then turns left again to face the way it came.
                    movePos = transform.forward * (1 - distance*2);
                    _tween = transform.DOLocalMove(transform.localPosition + movePos, movePos.magnitude/Speed);
                    _tween.onComplete = () =>
                    {
                        transform.localEulerAngles -= new Vector3(0, 90, 0);
                        Vector3 forwardPos = curRoad.roadData.pos + Util.ToIntV3 ( transform.forward);
                        
                        ///不是nearRoads认为是死路 天转180°
                        if (curRoad.roadData.nearRoads.Contains(forwardPos))
                        {
                            // As in Init, curRoad moves to the tile now ahead without moving the
                            // object. When no tile lies ahead, curRoad stays as it is.
                            curRoad = _roadManager.RoadsDic[forwardPos];
                        }
                        FindNextRoad();
                    };
                    break;
            }
            

           
        };
        
    }
}
