/*
 * Byte event codes numbered from zero, from duplicate login to the missing-robot error.
 */
namespace Services.Web.Photon
{
    public enum WebServicesEventCode : byte
    {
        DuplicateLogin,
        DevMessage,
        NewSessionId,
        SpawnRobot,
        SpawnRobotError,
        UpdateExperience,
        NoRobotFoundError
    }
}
