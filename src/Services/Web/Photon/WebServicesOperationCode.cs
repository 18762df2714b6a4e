/*
 * Byte operation codes for web service requests, from tech tree layout to single-player game
 * events.
 */
namespace Services.Web.Photon
{
    public enum WebServicesOperationCode : byte
    {
        GetTechTreeLayout,
        GetGalaxyCashPricePoints,
        GetCubeList,
        GetPlayerLevelData,
        GetCubeCatalog,
        GetIncomeScales,
        GetSpecialItemList,
        GetTierData,
        GetDevMessage,
        /// <summary>
        /// Value 9 is skipped, so the single-player operations run 10 to 13.
        /// </summary>
        GetInitialRobotSinglePlayer = 10,
        GetNextRobotSinglePlayer,
        SinglePlayerGameEnded,
        SinglePlayerGameStarted
    }
}
