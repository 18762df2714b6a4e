/*
 * A cube that changes when its machine's overclock level goes up.
 */
internal interface ILevelUpReceiver
{
    void LevelUp(OverclockerLevelData levelData);
}
