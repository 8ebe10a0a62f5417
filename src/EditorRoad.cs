/*
 * Builds a RoadData for a road object placed in the scene. It finds neighbouring roads in the four
 * grid directions, records their positions and chooses a road type from how many there are and
 * where they lie. CreateRoadData collects the neighbours and passes the data to UpdateRoadType,
 * which hands two or three neighbours to Cal2Road or Cal3Road. The result is produced from the
 * inspector context menu and logged as JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorRoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Deactivates the object as soon as it starts in play mode.
        gameObject.SetActive( false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    [ContextMenu("CreateRoadData")]
    public RoadData CreateRoadData()
    {
        RoadData data = new RoadData();
        List<Vector3> nearRoads = new List<Vector3>();
        // Neighbours are collected in the order forward, right, back, left. Cal2Road and Cal3Road
        // read them by index, so changing this order changes which branch each case takes.
        GameObject forwardRoad = Util.FindRoad(transform, Vector3.forward);
        if(forwardRoad != null){
            nearRoads.Add(Util.ToIntV3(forwardRoad.transform.position));
        }
        GameObject rightRoad = Util.FindRoad(transform, Vector3.right);
        if(rightRoad != null){
            nearRoads.Add(Util.ToIntV3(rightRoad.transform.position));
        }

        GameObject backRoad = Util.FindRoad(transform, -Vector3.forward);
        if(backRoad != null){
            nearRoads.Add(Util.ToIntV3(backRoad.transform.position));
        }
        GameObject leftRoad = Util.FindRoad(transform, -Vector3.right);
        if(leftRoad != null){
            nearRoads.Add(Util.ToIntV3(leftRoad.transform.position));
        }
        data.nearRoads = nearRoads;
        // The tile's own position goes through Util.ToIntV3 like its neighbours, so the exact ==
        // tests in the classifiers compare values produced the same way.
        data.pos = transform.position;
        data.pos = Util.ToIntV3(data.pos);
        UpdateRoadType(data);        

        Debug.Log(JsonUtility.ToJson(data));
        return data;
    }

    void UpdateRoadType(RoadData roadData){
        // A count outside 1 to 4 leaves roadType at whatever RoadData already holds. With one
        // neighbour, a matching x means it lies along z, so a tile at (3,0,5) with a neighbour at
        // (3,0,6) becomes Vertical.
        switch (roadData.nearRoads.Count)
        {
            case 1:
            if(roadData.nearRoads[0].x == roadData.pos.x){
                roadData.roadType = RoadType.Vertical;
            }else{
                roadData.roadType = RoadType.Horizontal;
            }
            break;
            case 2:
            Cal2Road(roadData);
            break;
            case 3:
            Cal3Road(roadData);
            break;
            case 4:
            roadData.roadType = RoadType.Cross;
            break;
        }
    }

    /// <summary>
    /// If the first neighbour shares this tile's x it lies along z, and a second one on the same x
    /// gives Vertical; otherwise the pair is a corner. Example: tile (0,0,0) with forward (0,0,1)
    /// then right (1,0,0) has z 1 &gt; 0 and x 1 &gt; 0, giving LeftUp.
    /// </summary>
    void Cal2Road(RoadData roadData){
        if(roadData.nearRoads[0].x == roadData.pos.x){
            if( roadData.nearRoads[1].x == roadData.pos.x){
                roadData.roadType = RoadType.Vertical;
            }else{
                if(roadData.nearRoads[0].z > roadData.pos.z){
                    if(roadData.nearRoads[1].x > roadData.pos.x){
                        roadData.roadType = RoadType.LeftUp;
                    }else{
                        roadData.roadType = RoadType.RightUp;
                    }
                }else{
                    if(roadData.nearRoads[1].x > roadData.pos.x){
                        roadData.roadType = RoadType.UpRight;
                    }else{
                        roadData.roadType = RoadType.UpLeft;
                    }
                }
            }
        }else{
            // Here the first neighbour lies along x. A second one sharing this tile's z makes a
            // Horizontal line; otherwise the x side of the first and the z side of the second pick
            // the corner.
            if( roadData.nearRoads[1].z == roadData.pos.z){
                roadData.roadType = RoadType.Horizontal;
            }else{
                if(roadData.nearRoads[0].x < roadData.pos.x){
                    if(roadData.nearRoads[1].z < roadData.pos.z){
                        roadData.roadType = RoadType.UpLeft;                        
                    }else{
                        roadData.roadType = RoadType.RightUp;                        
                    }
                }else{
                    if(roadData.nearRoads[1].z < roadData.pos.z){
                        roadData.roadType = RoadType.UpRight;
                    }else{
                        roadData.roadType = RoadType.LeftUp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The two neighbours that share an x form the line along z, and the third decides the T: a
    /// shared x greater than the odd one's gives TCrossUp. If no two share an x, the same test runs
    /// on z, where a shared z above the odd one gives TCrossLeft.
    /// </summary>
    void Cal3Road(RoadData roadData){
        if(roadData.nearRoads[0].x == roadData.nearRoads[1].x){
            if(roadData.nearRoads[0].x > roadData.nearRoads[2].x){
                roadData.roadType = RoadType.TCrossUp;
            }else{
                roadData.roadType = RoadType.TCrossDown;
            }
        }else if(roadData.nearRoads[0].x == roadData.nearRoads[2].x){
            if(roadData.nearRoads[0].x > roadData.nearRoads[1].x){
                roadData.roadType = RoadType.TCrossUp;
            }else{
                roadData.roadType = RoadType.TCrossDown;
            }
        }else if(roadData.nearRoads[2].x == roadData.nearRoads[1].x){
            // The odd neighbour is first here, so the comparison is written the other way round to
            // keep the same rule.
            if(roadData.nearRoads[0].x < roadData.nearRoads[2].x){
                roadData.roadType = RoadType.TCrossUp;
            }else{
                roadData.roadType = RoadType.TCrossDown;
            }
        }else if(roadData.nearRoads[0].z == roadData.nearRoads[1].z){
            if(roadData.nearRoads[0].z > roadData.nearRoads[2].z){
                roadData.roadType = RoadType.TCrossLeft;
            }else{
                roadData.roadType = RoadType.TCrossRight;
            }
        }else if(roadData.nearRoads[0].z == roadData.nearRoads[2].z){
            if(roadData.nearRoads[0].z > roadData.nearRoads[1].z){
                roadData.roadType = RoadType.TCrossLeft;
            }else{
                roadData.roadType = RoadType.TCrossRight;
            }
        }else if(roadData.nearRoads[2].z == roadData.nearRoads[1].z){
            if(roadData.nearRoads[0].z > roadData.nearRoads[2].z){
                roadData.roadType = RoadType.TCrossRight;
            }else{
                roadData.roadType = RoadType.TCrossLeft;
            }
        }
    }
}
