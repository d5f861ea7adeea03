/*
 * Declares the game's shared enumerations (cell kinds, boundary shapes, particle and background
 * kinds, menu screens, play outcomes, win rules, level sets) and the parameterless OnClick
 * callback type. Each trailing MAX_TYPES or Max_States equals the count of entries before it.
 */
namespace CellNameSpace
{
    public enum CellType { Pos, Neg, Vir, Grav, Vit, Player };
    public enum BoundryType { Rectangular, Circular };
    public enum ParticleType { GoldGlitter, PlayerSpark, Warp1, MAX_TYPES };
    public enum BackgroundDetailType { Rice1, Rice2, Rice3, MAX_TYPES };
    public enum GameMenuState { MAIN, GAMEPLAY, PAUSED, ABOUT, HELP, OTHERGAMES, LevelSelectViral, LevelSelectGrowth, LevelSelectGravity, Zombies, Delta, Physics, Blast, SmokeFacts, Max_States }
    public enum GameState { PLAYING, WON, CANNOTCOLLECTALL, GRAVITYWELLTOOLARGE, DEAD }
    public delegate void OnClick();
    public enum GameRules { BIGGEST, SECONDBIGGEST, PERCENTAGE, COLLECTIONPLAYER, COLLECTIONANYONE } //different win conditions for levels
    public enum LevelSet { VIRAL, POS, GRAV}
}
