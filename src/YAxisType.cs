/*
 * The camera's three zoom heights, set through CameraController.SetYAxis and broadcast with
 * CameraYAxisTypeChange. They start at 1 so that CurYAxisType, 0 until the first call, differs
 * from each of them and the first SetYAxis (Near, at scene start) always moves and broadcasts.
 */
public enum YAxisType
{
    Near = 1,
    Middle = 2,
    Far = 3,
}
