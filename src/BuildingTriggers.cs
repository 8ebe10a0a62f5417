/*
 * Controls the trigger cells under a building. SetScale shows only the cells within a square of
 * the given half-size and re-initialises each shown cell; SetColor tints the child meshes cached
 * at Awake; Show and Close toggle the whole object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingTriggers : MonoBehaviour
{
    [SerializeField]
    private List<Transform> translist = new List<Transform>();
    private MeshRenderer[] _meshRenderers;

    private void Awake()
    {
        _meshRenderers = GetComponentsInChildren<MeshRenderer>();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetScale(int scale)
    {
        for (int i = 0; i < translist.Count; i++)
        {
            Transform trans = translist[i];
            // Rounded, absolute local x and z: with scale 1, a cell at (1.4, 0, -2) gives 1 and 2
            // and is hidden.
            int x = Mathf.Abs(Mathf.RoundToInt(trans.localPosition.x));
            int z = Mathf.Abs(Mathf.RoundToInt(trans.localPosition.z));
            if (x > scale || z > scale)
            {
                trans.gameObject.SetActive(false);
            }
            else
            {
                trans.gameObject.SetActive(true);
                trans.GetComponent<BoxTrigger>().Init();
            }
        }
    }

    public void SetColor(Color color)
    {
        for (int i = 0; i < _meshRenderers.Length; i++)
        {
            _meshRenderers[i].material.color = color;
        }
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
