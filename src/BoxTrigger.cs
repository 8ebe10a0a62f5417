/*
 * One cell of the BuildingTriggers grid that follows a building being placed. The cell is a
 * trigger that keeps the colliders it overlaps, leaving out the ground, trees (the building hides
 * them rather than being blocked), the other cells and the building it belongs to, and tints its
 * mesh red while anything stands there and green while the ground is free, the colours BuildingBox
 * uses. Init starts a shown cell over, empty and green: a hidden cell gets no exit events, so what
 * it held before belongs to an earlier spot or building.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoxTrigger : MonoBehaviour
{
    private readonly List<Collider> _colliders = new List<Collider>();
    private MeshRenderer _meshRenderer;

    public void Init()
    {
        _colliders.Clear();
        UpdateColor();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Ignore(other) || _colliders.Contains(other))
        {
            return;
        }
        _colliders.Add(other);
        UpdateColor();
    }

    private void OnTriggerExit(Collider other)
    {
        if (_colliders.Remove(other))
        {
            UpdateColor();
        }
    }

    private bool Ignore(Collider other)
    {
        int layer = other.gameObject.layer;
        if (layer == LayerMask.NameToLayer("Ground") || layer == LayerMask.NameToLayer("Tree"))
        {
            return true;
        }
        if (other.GetComponent<BoxTrigger>() != null)
        {
            return true;
        }
        Building owner = GetComponentInParent<Building>();
        return owner != null && other.GetComponentInParent<Building>() == owner;
    }

    private void UpdateColor()
    {
        // A collider destroyed while inside sends no exit.
        _colliders.RemoveAll(c => c == null);
        if (_meshRenderer == null)
        {
            _meshRenderer = GetComponentInChildren<MeshRenderer>();
        }
        if (_meshRenderer != null)
        {
            _meshRenderer.material.color = _colliders.Count == 0 ? new Color(0, 1, 0, 0.5f) : new Color(1, 0, 0, 0.5f);
        }
    }
}
