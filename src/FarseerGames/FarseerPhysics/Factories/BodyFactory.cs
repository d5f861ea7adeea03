using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics.Factories
{
    public class BodyFactory
    {
        public static readonly BodyFactory Instance = new BodyFactory();

        private BodyFactory() { }

        /// <summary>
        /// The body is not added to a simulator; the caller adds it.
        /// </summary>
        public Body CreateRectangleBody(float width, float height, float mass)
        {
            Body body = new Body();
            body.Mass = mass;
            return body;
        }
    }
}
