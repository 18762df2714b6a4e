/*
 * The request factory of the practice battle's scores and robot selection.
 */
internal interface IScoreTracker
{
}
