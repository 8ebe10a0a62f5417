/*
 * Shows a fixed toast message through ToastHelper each time Toast is called.
 */
using ToastPlugin;
using UnityEngine;

/// <summary>
/// Example of toast.
/// </summary>
public class ToastExample : MonoBehaviour 
{
	void Start()
	{
	}
	
	public void Toast () {
		ToastHelper.ShowToast ("This is a Toast", false);
	} 
}
