/*
 * Draws a single texture through a caller's Effect using g_Camera2D's SpriteBatch, with one
 * overload for each mix of destination, tint, blend state, effect parameters and extra texture
 * slots. ShaderParam carries a parameter name with one typed value, and its Type selects which
 * field an overload writes to the effect. The parameter overloads set every value before applying
 * the first pass. The multi-texture overloads bind device texture slots between Apply and Draw.
 */
namespace NORTALOR.RENDERING_3D
{
    using NORTALOR.RENDERING_2D;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Each overload opens its own SpriteBatch, applies the effect's first pass and ends the batch.
    /// Immediate mode sets up the batch's own effect at Begin and draws at once, so the pass applied
    /// after Begin is the one the draw uses. Calls must not be made while another Begin on the same
    /// batch is still open.
    /// </summary>
    public static class ShaderFunctions
    {
        /// <summary>
        /// The destination is fixed at 1280 by 720 from the origin, so the texture is stretched to
        /// that size whatever its own size.
        /// </summary>
        public static void RenderSpriteWithShader(Effect in_Effect, Texture2D in_Texture2D)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            in_Effect.CurrentTechnique.Passes[0].Apply();
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, new Rectangle(0, 0, 1280, 720), Color.White);
            g_Camera2D.SpriteBatch.End();
        }

        /// <summary>
        /// White leaves the texture's colours untinted, and in_Rectangle is the destination the
        /// texture is scaled into.
        /// </summary>
        public static void RenderSpriteWithShader(Effect in_Effect, Rectangle in_Rectangle, Texture2D in_Texture2D)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            in_Effect.CurrentTechnique.Passes[0].Apply();
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, Color.White);
            g_Camera2D.SpriteBatch.End();
        }

        /// <summary>
        /// Despite its name, in_Rectangle is a position: the texture is drawn at its own size with
        /// its top-left corner there, tinted by in_Color.
        /// </summary>
        public static void RenderSpriteWithShader(Effect in_Effect, Vector2 in_Rectangle, Texture2D in_Texture2D, Color in_Color)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            in_Effect.CurrentTechnique.Passes[0].Apply();
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, in_Color);
            g_Camera2D.SpriteBatch.End();
        }

        public static void RenderSpriteWithShader(Effect in_Effect, Rectangle in_Rectangle, Texture2D in_Texture2D, Color in_Color, ShaderParam[] in_Params)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // Values are written before Apply so the pass uses them, and they stay set on the
            // effect after the call. Each Name must match a parameter of the effect. An empty
            // array sets nothing, so the draw then matches the tinted overload without parameters.
            for (int i = 0; i < in_Params.Length; i++)
            {
                // A Type outside the three cases is skipped without setting anything.
                switch (in_Params[i].Type)
                {
                    case ShaderParamType.FLOAT:
                        {
                            in_Effect.Parameters[in_Params[i].Name].SetValue(in_Params[i].FloatValue);
                            break;
                        }

                    case ShaderParamType.TEXTURE:
                        {
                            in_Effect.Parameters[in_Params[i].Name].SetValue(in_Params[i].TexValue);
                            break;
                        }

                    case ShaderParamType.VECTOR2:
                        {
                            in_Effect.Parameters[in_Params[i].Name].SetValue(in_Params[i].Vector2Value);
                            break;
                        }
                }
            }

            in_Effect.CurrentTechnique.Passes[0].Apply();
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, in_Color);
            g_Camera2D.SpriteBatch.End();
        }

        public static void RenderSpriteWithShader(Effect in_Effect, Rectangle in_Rectangle, Texture2D in_Texture2D, Texture2D in_SecondTexture2D, Color in_Color, ShaderParam[] in_Params)
        {
            // With Opaque blending the drawn pixels replace what is under them, rather than
            // blending by alpha as the AlphaBlend overloads do.
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            for (int i = 0; i < in_Params.Length; i++)
            {
                switch (in_Params[i].Type)
                {
                    case ShaderParamType.FLOAT:
                        {
                            in_Effect.Parameters[in_Params[i].Name].SetValue(in_Params[i].FloatValue);
                            break;
                        }

                    case ShaderParamType.TEXTURE:
                        {
                            in_Effect.Parameters[in_Params[i].Name].SetValue(in_Params[i].TexValue);
                            break;
                        }

                    case ShaderParamType.VECTOR2:
                        {
                            in_Effect.Parameters[in_Params[i].Name].SetValue(in_Params[i].Vector2Value);
                            break;
                        }
                }
            }

            in_Effect.CurrentTechnique.Passes[0].Apply();
            // Immediate draws at once, so the slots are assigned after Apply and before Draw.
            g_Camera2D.Device.Textures[0] = in_Texture2D;
            // Slot 0 gets the same texture as the draw and slot 1 gets the second one, for a
            // shader that samples two textures.
            g_Camera2D.Device.Textures[1] = in_SecondTexture2D;
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, in_Color);
            g_Camera2D.SpriteBatch.End();
        }

        public static void RenderSpriteWithShader(Effect in_Effect, Rectangle in_Rectangle, Texture2D in_Texture2D, Color in_Color)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            in_Effect.CurrentTechnique.Passes[0].Apply();
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, in_Color);
            g_Camera2D.SpriteBatch.End();
        }

        /// <summary>
        /// Works like the two-texture parameter overload, but sets no effect values and uses a
        /// white tint.
        /// </summary>
        public static void RenderSpriteWithShader(Effect in_Effect, Rectangle in_Rectangle, Texture2D in_Texture2D, Texture2D in_SecondTexture2D)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            in_Effect.CurrentTechnique.Passes[0].Apply();
            g_Camera2D.Device.Textures[0] = in_Texture2D;
            g_Camera2D.Device.Textures[1] = in_SecondTexture2D;
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, Color.White);
            g_Camera2D.SpriteBatch.End();
        }

        public static void RenderSpriteWithShader(Effect in_Effect, Rectangle in_Rectangle, Texture2D in_Texture2D, Texture2D in_SecondTexture2D, Texture2D in_ThirdTexture2D, BlendState in_BlendMode)
        {
            g_Camera2D.SpriteBatch.Begin(SpriteSortMode.Immediate, in_BlendMode);
            in_Effect.CurrentTechnique.Passes[0].Apply();
            // The blend state is the caller's here, and only slots 1 and 2 are assigned; slot 0 is
            // not set, unlike in the two-texture overloads.
            g_Camera2D.Device.Textures[1] = in_SecondTexture2D;
            g_Camera2D.Device.Textures[2] = in_ThirdTexture2D;
            g_Camera2D.SpriteBatch.Draw(in_Texture2D, in_Rectangle, Color.White);
            g_Camera2D.SpriteBatch.End();
        }
    }

    /// <summary>
    /// Each constructor assigns every field, setting the unused value fields to zero or null and
    /// Type to the kind given, so only the field named by Type carries data.
    /// </summary>
    public struct ShaderParam
    {
        public string Name;
        public float FloatValue;
        public Vector2 Vector2Value;
        public Texture2D TexValue;
        public ShaderParamType Type;

        public ShaderParam(string in_Name, float in_FloatValue)
        {
            Name = in_Name;
            TexValue = null;
            FloatValue = in_FloatValue;
            Vector2Value = Vector2.Zero;
            Type = ShaderParamType.FLOAT;
        }

        public ShaderParam(string in_Name, Vector2 in_Vector2Value)
        {
            Name = in_Name;
            TexValue = null;
            FloatValue = 0.0f;
            Vector2Value = in_Vector2Value;
            Type = ShaderParamType.VECTOR2;
        }

        public ShaderParam(string in_Name, Texture2D in_TexValue)
        {
            Name = in_Name;
            TexValue = in_TexValue;
            FloatValue = 0.0f;
            Vector2Value = Vector2.Zero;
            Type = ShaderParamType.TEXTURE;
        }
    }

    /// <summary>
    /// Which value of a ShaderParam is set on the effect.
    /// </summary>
    public enum ShaderParamType
    {
        /// <summary>
        /// FLOAT is the enum's zero value, so default(ShaderParam) reports FLOAT with a null Name
        /// and a FloatValue of 0.
        /// </summary>
        FLOAT,
        VECTOR2,
        TEXTURE
    }
}
