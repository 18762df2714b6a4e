/// <summary>
/// Kind of target: player, environment, team base, fusion shield or fusion tower; Player is zero.
/// </summary>
public enum TargetType
{
    Player,
    Environment,
    TeamBase,
    FusionShield,
    FusionTower,
    ForgeRoom
}
