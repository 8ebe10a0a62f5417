/*
 * Shows a coloured placement frame: Show tints it translucent green or red, SetScale sizes its
 * footprint at a fixed height of 2, and Close hides it.
 */
using UnityEngine;

/// <summary>
/// building frame
/// </summary>
public class BuildingBox : MonoBehaviour
{
	private Material _material;
	
	
	void Awake()
	{
		// Reading .material gives this renderer its own instance, so the tint does not change a
		// shared material.
		_material = GetComponent<MeshRenderer>().material;
	}
	
	public void Show(bool canPlace)
	{
		gameObject.SetActive(true);
		if (canPlace)
		{
			SetGreen();
		}
		else
		{
			SetRed();
		}
	}

	public void SetScale(int scale)
	{
		transform.localScale= new Vector3(scale,2,scale);
	}

	public void SetColor(Color color)
	{
		_material.color = color;
	}
	
	private void SetRed()
	{
		SetColor(new Color(1,0,0,0.5f));
	}
	
	private void SetGreen()
	{
		SetColor(new Color(0,1,0,0.5f));
	}

	public void Close()
	{
		gameObject.SetActive(false);

	}
}
