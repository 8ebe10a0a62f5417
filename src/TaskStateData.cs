/*
 * Plain data pairing a task id with its state.
 */
using UnityEngine;

public class TaskStateData
{
    public int id;
    public TaskState mState;
}
