/*
 * Java proxy for the vivo Union SDK exit-callback interface: cancelling the exit dialog only logs,
 * while confirming it logs and quits the application.
 */
using UnityEngine;
public class VivoExitCallback : AndroidJavaProxy
{
    public const string javaInterfaceName = "com.vivo.unionsdk.open.VivoExitCallback";

    /// <summary>
    /// Factory bound to the interface name above.
    /// </summary>
    public static VivoExitCallback GetNewVivoExitCallback()
    {
        return new VivoExitCallback(javaInterfaceName);
    }

    public VivoExitCallback(string javaInterface)
     : base(javaInterface)
    {
    }

    public VivoExitCallback(AndroidJavaClass javaInterface)
     : base(javaInterface)
    {
    }

    public void onExitCancel()
    {
        Debug.LogError("onExitCancel");
    }

    public void onExitConfirm()
    {
        Debug.LogError("onExitConfirm");
        Application.Quit();
    }
}
