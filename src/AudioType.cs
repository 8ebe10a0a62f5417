/*
 * Named ids of rows of the audio table, handed to AudioManager.PlayAudio as numbers: 5 the button
 * click and 6 the coin sound. It stands in the
 * global namespace, where it wins over UnityEngine's own AudioType.
 */
public enum AudioType
{
    ButtonAudio = 5,
    ChangJing_jinbi = 6,
}
