/// <summary>
/// The level 4 demo game (platform G_PLATFORM_LVL4_G1): a bundle game that GameLoader finds on the
/// "GameExtra" prefab. It reports through IBigGame's callbacks and keeps the base behaviour.
/// </summary>
public class DemoGameLvl4 : IBigGame
{
}
