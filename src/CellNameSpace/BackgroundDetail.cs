using Microsoft.Xna.Framework;
using NORTALOR.MATH;

namespace CellNameSpace
{
    /// <summary>
    /// A piece of the playfield's background. It fades in over the first half of its lifespan and
    /// out over the second, then stays unseen: nothing returns it to the pool. PlayfieldRender draws
    /// every type with the same sprite.
    /// </summary>
    public class BackgroundDetail
    {
        public Vector2 Position;
        public float Scale;
        public float Rotation;
        public float Alpha;

        private float LifeSpan;
        private float HalfLifespan;

        public void Reset(BackgroundDetailType in_Type, Vector2 in_Position, float in_Lifespan)
        {
            Position = in_Position;
            LifeSpan = 0f;
            HalfLifespan = in_Lifespan / 2f;
            Alpha = 0f;
            Scale = PeldezaMath.RandomFloat(PlayfieldRender.MinBackgroundScale, PlayfieldRender.MaxBackgroundScale);
            Rotation = PeldezaMath.RandomAngleRadians();
        }

        public void Update(GameTime in_GameTime)
        {
            LifeSpan += in_GameTime.GetElapsedSeconds();
            if (LifeSpan < HalfLifespan)
                Alpha = PeldezaMath.SlowLerp(HalfLifespan, LifeSpan);
            else
                Alpha = 1 - PeldezaMath.SlowLerp(HalfLifespan, LifeSpan - HalfLifespan);
        }
    }
}
