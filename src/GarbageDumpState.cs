/*
 * GarbageDumpState is the saved state of a garbage pile's record. FinishPort is a pile already
 * sorted whose pickups wait to be collected, and Finish a pile cleared away; 0, the value of a
 * new GarbageStateData, is a pile not yet sorted. DumpType tells a pickup group whether it came
 * from a pile on the roads or from the garbage mountain.
 */
public enum GarbageDumpState
{
    FinishPort = 1,
    Finish = 2,
}

public enum DumpType
{
    Dump,
    Mountain,
}
