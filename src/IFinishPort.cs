/*
 * A source of garbage that the sorting panel hands its result back to when the sorting ends: a
 * garbage pile or the garbage mountain.
 */
public interface IFinishPort
{
    void FinishPort(GarbageDataBase data);
}
