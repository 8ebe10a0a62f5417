/*
 * Lazily created singleton that sizes and spawns road traffic. The constructor derives human and
 * car counts from the number of building positions and creates the parent objects. Init then loads
 * random prefabs and starts each one walking from a random road.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoveRoadManager
{

    static MoveRoadManager instance;

    /// <summary>
    /// The first access runs the constructor, so GameManager data must already be loaded and a
    /// scene active to hold the parent objects.
    /// </summary>
    public static MoveRoadManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MoveRoadManager();
            }

            return instance;
        }
    }

    Transform HumanParent;
    Transform CarParent;

    

    public int HumanCount = 3;
    public int CarCount = 2;
    
    MoveRoadManager()
    {
        // Two humans and one car per building, with minimums of 3 and 2. One building gives 2
        // humans, raised to 3, and 1 car, raised to 2; four buildings give 8 and 4.
        HumanCount  = Mathf.RoundToInt(GameManager.Instance.MData.BuildingPosDatas.Count * 2f);
        CarCount = Mathf.RoundToInt(GameManager.Instance.MData.BuildingPosDatas.Count * 1f);

        if (HumanCount <3)
        {
            HumanCount = 3;
        }

        if (CarCount<2)
        {
            CarCount = 2;
        }
        
        
        // Both parents are created at the origin with no rotation, which MoveRoadObj's local-space
        // movement relies on.
        GameObject parentObject = new GameObject("HumanParent");
        HumanParent = parentObject.transform;
        parentObject = new GameObject("CarParent");
        CarParent = parentObject.transform;
    }

    public void Init()
    {
        string resName = "";
        for (int i = 0; i < HumanCount; i++)
        {
            // Integer Range excludes the upper bound, so 0 to 3 picks each of the four prefabs
            // with equal chance.
            int prefabIndex = UnityEngine.Random.Range(0, 4);
            switch (prefabIndex)
            {
                case 0:
                    resName = "Prefabs/Human/Man";
                    break;
                case 1:
                    resName = "Prefabs/Human/Man2";
                    break;
                case 2:
                    resName = "Prefabs/Human/Woman";
                    break;
                case 3:
                    resName = "Prefabs/Human/Woman2";
                    break;
            }

            // Spawning happens in the callback, so objects may appear after Init returns, and each
            // prefab must carry a MoveRoadObj. Every Init call spawns a full new set.
            ResourceMgr.Instance.Load<UnityEngine.Object>(resName, delegate(UnityEngine.Object o)
            {
                GameObject human = GameObject.Instantiate(o) as GameObject;
                human.transform.SetParent(HumanParent);
                human.GetComponent<MoveRoadObj>().Init(RoadManager.Instance.RandomRoad());
                
            });
           



        }
        for (int i = 0; i < CarCount; i++)
        {
            
            int prefabIndex = UnityEngine.Random.Range(0, 4);
            switch (prefabIndex)
            {
                case 0:
                    resName = "Prefabs/Cars/ChuZuChe";
                    break;
                case 1:
                    resName = "Prefabs/Cars/HuoChe";
                    break;
                case 2:
                    resName = "Prefabs/Cars/KaChe";
                    break;
                case 3:
                    resName = "Prefabs/Cars/QiChe";
                    break;
            }
            ResourceMgr.Instance.Load<UnityEngine.Object>(resName, delegate(UnityEngine.Object o)
            {
                GameObject car = GameObject.Instantiate(o) as GameObject;
                car.transform.SetParent(CarParent);
                car.GetComponent<MoveRoadObj>().Init(RoadManager.Instance.RandomRoad());
                
            });
        }
        
    }
    
}
