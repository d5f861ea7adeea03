/*
 * Checks the engine's 2D drawing helpers by rendering into a small render target and counting or
 * sampling the pixels. Solid makes one-pixel textures of a chosen color. Render binds a square
 * target, clears it to transparent, runs the draw, unbinds the target and reads every pixel back.
 * The box test swaps the loader's WhiteDot for an opaque white pixel and restores the original
 * afterwards. The shader test checks that six RenderSpriteWithShader overloads all draw through
 * the given effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NORTALOR.CONTENT;
using NORTALOR.RENDERING_2D;
using NORTALOR.RENDERING_3D;
using Xunit;

namespace CellNameSpace.Tests
{
    /// <summary>
    /// Draws through the engine's own helpers into a small render target on the game's thread and
    /// reads the pixels back.
    /// </summary>
    [Collection("Game")]
    public class RenderingTests
    {
        private readonly GameFixture game;

        public RenderingTests(GameFixture fixture)
        {
            game = fixture;
            game.ToMainMenu();
        }

        private static Texture2D Solid(Color color)
        {
            var texture = new Texture2D(g_Camera2D.Device, 1, 1);
            texture.SetData(new[] { color });
            return texture;
        }

        private static Color[] Render(int size, Action draw)
        {
            using (var target = new RenderTarget2D(g_Camera2D.Device, size, size))
            {
                g_Camera2D.Device.SetRenderTarget(target);
                g_Camera2D.Device.Clear(Color.Transparent);
                draw();
                // The target is unbound before GetData reads it, since it cannot be read while
                // still bound for drawing.
                g_Camera2D.Device.SetRenderTarget(null);
                var pixels = new Color[size * size];
                target.GetData(pixels);
                return pixels;
            }
        }

        [Fact]
        public void ABoxOutlineIsDrawnAsJoinedLines()
        {
            int lit = 0;
            game.OnGameThread(() =>
            {
                // Keeps the loader's own dot so the finally block can dispose the temporary white
                // one and put the original back.
                Texture2D dot = g_ContentLoader.GET.WhiteDot;
                g_ContentLoader.GET.WhiteDot = Solid(Color.White);
                try
                {
                    Rectangle box = new Rectangle(8, 8, 24, 24);
                    lit = Render(40, () =>
                    {
                        g_Camera2D.SpriteBatch.Begin();
                        g_Camera2D.RenderBox(ref box, Color.White);
                        g_Camera2D.SpriteBatch.End();
                    }).Count(pixel => pixel.A > 0);
                }
                finally
                {
                    g_ContentLoader.GET.WhiteDot.Dispose();
                    g_ContentLoader.GET.WhiteDot = dot;
                }
            });

            // The four sides of 25 pixels each, sharing their corners.
            Assert.Equal(96, lit);
        }

        [Fact]
        public void EachShaderHelperDrawsWithTheGivenEffect()
        {
            var drawn = new List<Color>();
            game.OnGameThread(() =>
            {
                Texture2D grey = Solid(new Color(128, 128, 128)), red = Solid(Color.Red);
                // The effect multiplies its two textures and doubles the result: grey by red is red,
                // where the batch's own effect would show the grey texture alone.
                var effect = new DualTextureEffect(g_Camera2D.Device) { Projection = Matrix.CreateOrthographicOffCenter(0, 4, 4, 0, -1, 1) };
                Rectangle all = new Rectangle(0, 0, 4, 4);
                // Half of the draws clear Texture2 first, so red can only reach the effect through
                // the overload's ShaderParam or texture argument.
                Action[] draws =
                {
                    () => { effect.Texture2 = red; ShaderFunctions.RenderSpriteWithShader(effect, grey); },
                    () => { effect.Texture2 = red; ShaderFunctions.RenderSpriteWithShader(effect, all, grey, Color.White); },
                    () => { effect.Texture2 = null; ShaderFunctions.RenderSpriteWithShader(effect, all, grey, Color.White, new[] { new ShaderParam("Texture2", red) }); },
                    () => { effect.Texture2 = null; ShaderFunctions.RenderSpriteWithShader(effect, all, grey, red, Color.White, new ShaderParam[0]); },
                    () => { effect.Texture2 = null; ShaderFunctions.RenderSpriteWithShader(effect, all, grey, red); },
                    () => { effect.Texture2 = null; ShaderFunctions.RenderSpriteWithShader(effect, all, grey, red, grey, BlendState.Opaque); },
                };
                foreach (Action draw in draws)
                {
                    // The second slot keeps its texture from one draw to the next unless cleared.
                    g_Camera2D.Device.Textures[1] = null;
                    // The top-left pixel is enough because each draw covers the whole target.
                    drawn.Add(Render(4, draw)[0]);
                }
                effect.Dispose();
                grey.Dispose();
                red.Dispose();
            });

            // A strong red with little green means the effect's multiply was used, not the plain
            // grey texture.
            Assert.All(drawn, color => Assert.True(color.R > 200 && color.G < 60, color.ToString()));
        }
    }
}
