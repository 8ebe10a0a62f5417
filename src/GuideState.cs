/*
 * Whether GuideManager is showing the current tutorial step (Playing) or waiting to show it
 * (UnPlaying).
 */
public enum GuideState
{
    UnPlaying,
    Playing,
}
