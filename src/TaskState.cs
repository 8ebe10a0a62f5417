/*
 * A daily task's state, saved as a number under the day's key. 0 (GOTO, still to do) is what a
 * day without a saved value reads back; Receive has its reward waiting and Complete has paid it.
 */
public enum TaskState
{
    GOTO,
    Receive,
    Complete,
}
