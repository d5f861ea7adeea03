namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// Two geoms whose boxes overlap, as the broad phase hands them on.
    /// </summary>
    public class Arbiter
    {
        public Geom GeometryA { get; internal set; }
        public Geom GeometryB { get; internal set; }
    }
}
