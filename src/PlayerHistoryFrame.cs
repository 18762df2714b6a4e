/*
 * One frame of a machine's history as the history ring buffers keep it: the time it was taken,
 * or -1 while the slot holds nothing yet.
 */
internal abstract class PlayerHistoryFrame
{
    public float timeStamp = -1f;
}
