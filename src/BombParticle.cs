/*
 * Spawns short-lived coloured particle bursts at a transform; each instance destroys itself one
 * second after Init.
 */
using System;
using UnityEngine;

public class BombParticle : MonoBehaviour
{
    ParticleSystem _particleSystem;
    public Color Color = Color.yellow;
    [ContextMenu("Init")]
    void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        // Instantiate runs Awake with the inspector Color before CreateBombParticle's Init sets
        // the requested colour. Both calls schedule the same one-second Destroy.
        Init(Color);
    }


    public void Init(Color color)
    {
        _particleSystem.startColor = color;
        Destroy(gameObject,1f);
    }


    public static void CreateBombParticle(Transform transform,Color color)
    {
        
         ResourceMgr.Instance.Load<UnityEngine.Object>("ParticleSystem/BombParticle",delegate(UnityEngine.Object prefab)
         {
             GameObject go = GameObject.Instantiate(prefab) as GameObject;
             // The position is read when the load completes, so the first, uncached burst may
             // appear where the transform has moved by then.
             go.transform.position = transform.position;
             go.transform.position -= new Vector3(0,0,1);
             go.GetComponent<BombParticle>().Init(color);
         });
    }
}
