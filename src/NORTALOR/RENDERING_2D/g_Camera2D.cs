/*
 * Static drawing front end around one shared SpriteBatch, reached through the GET instance.
 * Startup must run first: it stores the graphics manager, creates the batch, caches the viewport
 * size and builds the camera matrix. Each frame the BeginCameraRender overloads open the batch
 * with Transform, which turns world coordinates into screen space, while the BeginHudRender
 * overloads open it with no matrix for screen-space drawing. The SpritebatchEnabled flag blocks a
 * second Begin until EndRender closes the batch. Between Begin and End, the sprite, line, shape
 * and text helpers pass their draws to that batch, using the loader's WhiteDot texture and
 * GameFont.
 */
#region

using System;
using System.Globalization;
using System.Text;
using NORTALOR.CONTENT;
using NORTALOR.MATH;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace NORTALOR.RENDERING_2D
{
    /// <summary>
    /// All camera and batch state is static and shared. The instance methods are reached only
    /// through GET, because the constructor is private.
    /// </summary>
    public class g_Camera2D
    {
        /// <summary>
        /// The only instance. Startup, Reset and Dispose are called on it.
        /// </summary>
        public static readonly g_Camera2D GET = new g_Camera2D();

        /// <summary>
        /// Viewport height in pixels, cached by Reset. It does not follow later viewport changes
        /// until Reset runs again.
        /// </summary>
        public static float ScreenHeight;
        public static float ScreenHeightDiv2;
        public static float ScreenWidth;
        public static float ScreenWidthDiv2;

        /// <summary>
        /// Half the cached viewport size, filled by Reset along with ScreenSize below.
        /// </summary>
        public static Vector2 ScreenSizeDiv2 = Vector2.Zero;
        public static Vector2 ScreenSize = Vector2.Zero;

        /// <summary>
        /// Zoom factor, reset to 1. UpdateTransform uses it cubed, so a Scale of 2 draws world
        /// content at 8x.
        /// </summary>
        public static float Scale;
        private static float ScaleInverse;

        /// <summary>
        /// Camera offset. UpdateTransform multiplies it by Scale cubed and adds it to the viewport
        /// centre, so it is measured in world units.
        /// </summary>
        public static Vector2 Position;

        /// <summary>
        /// True while the shared batch is between Begin and End. Every Begin overload checks it,
        /// and EndRender clears it.
        /// </summary>
        private static bool SpritebatchEnabled;

        public static SpriteBatch SpriteBatch;

        /// <summary>
        /// Camera matrix, rebuilt by UpdateTransform. It is passed by value at Begin, so changes
        /// made while a batch is open apply only from the next BeginCameraRender.
        /// </summary>
        public static Matrix Transform;
        public static GraphicsDeviceManager Graphics;
        public static GraphicsDevice Device;

        private g_Camera2D() { }

        /// <summary>
        /// Opens a world-space batch, grouped by texture and alpha blended, with the camera matrix.
        /// Returns false and does nothing if a batch is already open, so callers can tell whether
        /// they own the matrching EndRender.
        /// </summary>
        public static bool BeginCameraRender()
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            // The null sampler, depth, rasterizer and effect arguments make SpriteBatch use its
            // defaults. Texture sort groups sprites by texture, so submission order is not
            // guaranteed to be drawing order.
            SpriteBatch.Begin(SpriteSortMode.Texture,
                              BlendState.AlphaBlend,
                              null,
                              null,
                              null,
                              null,
                              Transform);

            return true;
        }

        public static bool BeginCameraRender(SpriteSortMode mode)
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            SpriteBatch.Begin(mode, BlendState.AlphaBlend, null, null, null, null, Transform);

            return true;
        }

        public static bool BeginCameraRender(BlendState mode)
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            SpriteBatch.Begin(SpriteSortMode.Texture, mode, null, null, null, null, Transform);

            return true;
        }

        public static bool BeginCameraRender(SpriteSortMode mode, BlendState in_State)
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            SpriteBatch.Begin(mode, in_State, null, null, null, null, Transform);

            return true;
        }

        /// <summary>
        /// Screen-space counterpart of BeginCameraRender: same guard, but no matrix, so positions
        /// are raw viewport pixels.
        /// </summary>
        public static bool BeginHudRender()
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend);

            return true;
        }

        public static bool BeginHudRender(SpriteSortMode mode)
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            SpriteBatch.Begin(mode, BlendState.AlphaBlend);

            return true;
        }

        public static bool BeginHudRender(SpriteSortMode mode, BlendState in_State)
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            SpriteBatch.Begin(mode, in_State);

            return true;
        }

        public static bool BeginHudRender(BlendState mode)
        {
            if (SpritebatchEnabled)
                return false;

            SpritebatchEnabled = true;
            // Unlike the other Begin overloads, this one uses Immediate sorting, so each draw goes
            // to the device as it is submitted.
            SpriteBatch.Begin(SpriteSortMode.Immediate, mode);

            return true;
        }

        /// <summary>
        /// Closes the open batch and clears the flag. Returns false without calling End when no
        /// batch is open.
        /// </summary>
        public static bool EndRender()
        {
            if (!SpritebatchEnabled)
                return false;

            SpritebatchEnabled = false;
            SpriteBatch.End();

            return true;
        }

        /// <summary>
        /// The game time is not used. The camera is only re-derived from the current Scale and
        /// Position.
        /// </summary>
        public static void Update(GameTime in_GameTime)
        {
            UpdateTransform();
        }

        /// <summary>
        /// Builds Transform as a uniform scale of Scale cubed, followed by a translation to the
        /// viewport centre plus Position times Scale cubed. Example: Scale 2, Position.X 10,
        /// viewport width 800 gives scale 8 and X translation 400 + 10 / 0.125 = 480.
        /// </summary>
        public static void UpdateTransform()
        {
            var VisionReference = 1 / Scale;

            // Viewport width and height are ints, so the halving is integer division: a width of
            // 801 gives 400. The zero Z scale flattens depth, and the zero-angle rotation leaves
            // the matrix unchanged.
            Transform = Matrix.CreateScale(new Vector3((float)(Math.Pow(Scale, 3)), (float)(Math.Pow(Scale, 3)), 0)) *
                        Matrix.CreateRotationZ(0f) *
                        Matrix.CreateTranslation(new Vector3(
                                                     Graphics.GraphicsDevice.Viewport.Width / 2 +
                                                     Position.X / (float)(Math.Pow(VisionReference, 3)),
                                                     Graphics.GraphicsDevice.Viewport.Height / 2 +
                                                     Position.Y / (float)(Math.Pow(VisionReference, 3)), 0));
        }

        /// <summary>
        /// Order matters here: Graphics must be stored before Reset reads the viewport, and Reset
        /// must set Scale to 1 before UpdateTransform divides by it.
        /// </summary>
        public void Startup(GraphicsDeviceManager in_Graphics)
        {
            Graphics = in_Graphics;
            Device = Graphics.GraphicsDevice;
            SpriteBatch = new SpriteBatch(Graphics.GraphicsDevice);
            Reset();
            UpdateTransform();
        }

        /// <summary>
        /// After this, SpriteBatch is null, so Startup has to run again before any Begin or draw
        /// call.
        /// </summary>
        public void Dispose()
        {
            SpriteBatch.Dispose();
            SpriteBatch = null;
        }


        /// <summary>
        /// Re-reads the viewport size, restores Scale 1 and Position zero, and marks the batch as
        /// closed. It does not rebuild Transform. Startup follows it with UpdateTransform.
        /// </summary>
        public void Reset()
        {
            ScreenWidth = Graphics.GraphicsDevice.Viewport.Width;
            ScreenHeight = Graphics.GraphicsDevice.Viewport.Height;

            ScreenWidthDiv2 = ScreenWidth / 2.0f;
            ScreenHeightDiv2 = ScreenHeight / 2.0f;

            ScreenSizeDiv2 = new Vector2(ScreenWidthDiv2, ScreenHeightDiv2);
            ScreenSize = new Vector2(ScreenWidth, ScreenHeight);

            ScaleInverse = 1f;
            Scale = 1f;

            SpritebatchEnabled = false;

            Position = Vector2.Zero;
        }

        /// <summary>
        /// Draws one WhiteDot, centred on the point through its half-size origin. Under a camera
        /// batch the dot is scaled by the camera zoom.
        /// </summary>
        public static void RenderPixel(Vector2 Position, Color Col)
        {
            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position,
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);
        }

        /// <summary>
        /// Draws a plus shape of nine dots: five along X from -2 to +2 and four along Y at -2, -1,
        /// +1 and +2, with the centre drawn once.
        /// </summary>
        public static void RenderCross(Vector2 Position, Color Col)
        {
            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(2.0f, 0.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(1.0f, 0.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(0.0f, 0.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(-1.0f, 0.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(-2.0f, 0.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(0.0f, 2.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(0.0f, 1.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(0.0f, -1.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);

            SpriteBatch.Draw(g_ContentLoader.GET.WhiteDot,
                             Position + new Vector2(0.0f, -2.0f),
                             null,
                             Col,
                             0.0f,
                             new Vector2(g_ContentLoader.GET.WhiteDot.Width / 2.0f,
                                         g_ContentLoader.GET.WhiteDot.Height / 2.0f), 1.0f,
                             SpriteEffects.None, 1.0f);
        }

        /// <summary>
        /// Top-left origin at scale 1, untinted, on layer 1.
        /// </summary>
        public static void RenderSprite(Texture2D in_Texture, Vector2 in_Position)
        {
            SpriteBatch.Draw(in_Texture,
                             in_Position,
                             null,
                             Color.White,
                             0.0f,
                             Vector2.Zero,
                             1.0f,
                             SpriteEffects.None,
                             1.0f);
        }

        /// <summary>
        /// The origin is the texture centre, so the sprite is centred on the position and rotates
        /// about its middle.
        /// </summary>
        public static void RenderSprite(Texture2D in_Texture,
                                        Vector2 in_Position,
                                        float in_Scale,
                                        float in_Rotation,
                                        Color in_Color)
        {
            SpriteBatch.Draw(in_Texture,
                             in_Position,
                             null,
                             in_Color,
                             in_Rotation,
                             new Vector2(in_Texture.Width / 2.0f, in_Texture.Height / 2.0f),
                             in_Scale,
                             SpriteEffects.None,
                             1.0f);
        }

        public static void RenderSprite(Texture2D in_Texture,
                                        Vector2 in_Position,
                                        Vector2 in_Scale,
                                        float in_Rotation,
                                        Color in_Color)
        {
            SpriteBatch.Draw(in_Texture,
                             in_Position,
                             null,
                             in_Color,
                             in_Rotation,
                             new Vector2(in_Texture.Width / 2.0f, in_Texture.Height / 2.0f),
                             in_Scale,
                             SpriteEffects.None,
                             1.0f);
        }

        /// <summary>
        /// The caller chooses the pivot. Scale and rotation apply around in_Origin, and that origin
        /// lands on in_Position.
        /// </summary>
        public static void RenderSprite(Texture2D in_Texture,
                                        Vector2 in_Position,
                                        float in_Scale,
                                        float in_Rotation,
                                        Color in_Color,
                                        Vector2 in_Origin)
        {
            SpriteBatch.Draw(in_Texture,
                             in_Position,
                             null,
                             in_Color,
                             in_Rotation,
                             in_Origin,
                             in_Scale,
                             SpriteEffects.None, 1.0f);
        }

        public static void RenderSprite(Texture2D in_Texture,
                                        Vector2 in_Position,
                                        float in_Scale,
                                        float in_Rotation,
                                        Color in_Color,
                                        Vector2 in_Origin,
                                        SpriteEffects in_Effects,
                                        float in_Layer)
        {
            SpriteBatch.Draw(in_Texture,
                             in_Position,
                             null,
                             in_Color,
                             in_Rotation,
                             in_Origin,
                             in_Scale,
                             in_Effects,
                             in_Layer);
        }

        /// <summary>
        /// Draws only in_SrcRect of the texture, such as one frame of a sheet, with every Draw
        /// option supplied by the caller.
        /// </summary>
        public static void RenderSprite(Texture2D in_Texture,
                                        Vector2 in_Position,
                                        Rectangle in_SrcRect,
                                        float in_Scale,
                                        float in_Rotation,
                                        Color in_Color,
                                        Vector2 in_Origin,
                                        SpriteEffects in_Effects,
                                        float in_Layer)
        {
            SpriteBatch.Draw(in_Texture,
                             in_Position,
                             in_SrcRect,
                             in_Color,
                             in_Rotation,
                             in_Origin,
                             in_Scale,
                             in_Effects,
                             in_Layer);
        }

        /// <summary>
        /// Stretches the source region to fill the destination rectangle, with no tint and no
        /// rotation.
        /// </summary>
        public static void RenderSpriteRect(Texture2D in_Texture, Rectangle in_DestRect, Rectangle in_SrcRect)
        {
            SpriteBatch.Draw(in_Texture,
                             in_DestRect,
                             in_SrcRect,
                             Color.White,
                             0.0f,
                             Vector2.Zero,
                             SpriteEffects.None,
                             1.0f);
        }

        /// <summary>
        /// Draws the whole texture stretched into the rectangle. With a zero origin, rotation
        /// pivots on the rectangle's top-left corner.
        /// </summary>
        public static void RenderSpriteRect(Texture2D in_Texture,
                                            Rectangle in_DestRect,
                                            float in_Rotation,
                                            Color in_Color)
        {
            SpriteBatch.Draw(in_Texture,
                             in_DestRect,
                             null,
                             in_Color,
                             in_Rotation,
                             Vector2.Zero,
                             SpriteEffects.None,
                             1.0f);
        }

        public static void RenderSpriteRect(Texture2D in_Texture,
                                            Rectangle in_DestRect,
                                            Rectangle in_SrcRect,
                                            float in_Rotation,
                                            Color in_Color)
        {
            SpriteBatch.Draw(in_Texture,
                             in_DestRect,
                             in_SrcRect,
                             in_Color,
                             in_Rotation,
                             Vector2.Zero,
                             SpriteEffects.None,
                             1.0f);
        }

        public static void RenderSpriteRect(Texture2D in_Texture,
                                            Rectangle in_DestRect,
                                            Rectangle in_SrcRect,
                                            float in_Rotation,
                                            Color in_Color,
                                            Vector2 in_Origin)
        {
            SpriteBatch.Draw(in_Texture,
                             in_DestRect,
                             in_SrcRect,
                             in_Color,
                             in_Rotation,
                             in_Origin,
                             SpriteEffects.None, 1);
        }

        public static void RenderSpriteRect(Texture2D in_Texture,
                                            Rectangle in_DestRect,
                                            Rectangle in_SrcRect,
                                            float in_Rotation,
                                            Color in_Color,
                                            Vector2 in_Origin,
                                            SpriteEffects in_Effects,
                                            float in_Layer)
        {
            SpriteBatch.Draw(in_Texture,
                             in_DestRect,
                             in_SrcRect,
                             in_Color,
                             in_Rotation,
                             in_Origin,
                             in_Effects,
                             in_Layer);
        }

        /// <summary>
        /// Draws every pixel from start to end, so RenderBox and RenderCircle join their corner and
        /// sample points into outlines.
        /// </summary>
        public static void CamRenderLine(Vector2 start, Vector2 end, Color color)
        {
            RenderLine(start, end, color);
        }

        /// <summary>
        /// Casting to int truncates toward zero, so 2.9 becomes 2 and -0.7 becomes 0 before the
        /// integer line is drawn.
        /// </summary>
        public static void RenderLine(Vector2 in_Start, Vector2 in_End, Color in_Color)
        {
            RenderLine((int)in_Start.X, (int)in_Start.Y, (int)in_End.X, (int)in_End.Y, in_Color);
        }

        /// <summary>
        /// Rounds instead of truncating. Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5
        /// becomes 4.
        /// </summary>
        public static void RenderLineAccurate(Vector2 in_Start, Vector2 in_End, Color in_Color)
        {
            RenderLine((int)Math.Round(in_Start.X),
                       (int)Math.Round(in_Start.Y),
                       (int)Math.Round(in_End.X),
                       (int)Math.Round(in_End.Y),
                       in_Color);
        }

        /// <summary>
        /// Integer line stepping that places one RenderPixel per step along the longer axis, so it
        /// draws max(|dx|, |dy|) + 1 pixels. A zero-length line draws only its start pixel.
        /// </summary>
        public static void RenderLine(int x0, int y0, int x1, int y1, Color in_Color)
        {
            var dy = y1 - y0;
            var dx = x1 - x0;

            int stepx, stepy;

            if (dy < 0)
            {
                dy = -dy;
                stepy = -1;
            }
            else
            {
                stepy = 1;
            }

            if (dx < 0)
            {
                dx = -dx;
                stepx = -1;
            }
            else
            {
                stepx = 1;
            }

            // Doubling both deltas lets the half-step below, delta >> 1, stay a whole number, so
            // the error term never needs fractions.
            dy <<= 1;
            dx <<= 1;

            // The start pixel is drawn before the loops, because each loop draws only after it has
            // stepped.
            RenderPixel(new Vector2(x0, y0), in_Color);

            int fraction;
            // When the two axes are equal, as on a 45-degree diagonal, the else branch steps along
            // Y.
            if (dx > dy)
            {
                // Trace from (0,0) to (4,2): the doubled dx and dy are 8 and 4, so fraction starts
                // at 0. The loop then yields (1,1), (2,1), (3,2) and (4,2) as fraction swings
                // between -8, -4 and 0.
                fraction = dy - (dx >> 1);

                // The loop ends because x0 moves by exactly one toward x1 on each pass.
                while (x0 != x1)
                {
                    if (fraction >= 0)
                    {
                        y0 += stepy;
                        fraction -= dx;
                    }
                    x0 += stepx;
                    fraction += dy;

                    RenderPixel(new Vector2(x0, y0), in_Color);
                }
            }
            else
            {
                // Mirror of the branch above, with Y as the major axis and X stepping when the
                // error turns non-negative.
                fraction = dx - (dy >> 1);
                while (y0 != y1)
                {
                    if (fraction >= 0)
                    {
                        x0 += stepx;
                        fraction -= dy;
                    }
                    y0 += stepy;
                    fraction += dx;

                    RenderPixel(new Vector2(x0, y0), in_Color);
                }
            }
        }

        /// <summary>
        /// The rectangle is passed by reference but only read. Its four corners are joined
        /// clockwise from the top-left, so each corner pixel is drawn twice.
        /// </summary>
        public static void RenderBox(ref Rectangle in_RectToRender, Color in_Color)
        {
            // Integer halving of the size: with X 0 and Width 5, h_x is 2 and halfwidth is 2, so
            // the right edge is 4. With Width 4, the edges are 0 and 4. Odd sizes therefore end
            // one pixel short of X + Width.
            var h_x = in_RectToRender.X + in_RectToRender.Width / 2;
            var h_y = in_RectToRender.Y + in_RectToRender.Height / 2;
            var halfwidth = in_RectToRender.Width / 2;
            var halfheight = in_RectToRender.Height / 2;

            var v1 = new Vector2(h_x - halfwidth, h_y - halfheight);
            var v2 = new Vector2(h_x + halfwidth, h_y - halfheight);
            var v3 = new Vector2(h_x - halfwidth, h_y + halfheight);
            var v4 = new Vector2(h_x + halfwidth, h_y + halfheight);

            CamRenderLine(v1, v2, in_Color);
            CamRenderLine(v2, v4, in_Color);
            CamRenderLine(v4, v3, in_Color);
            CamRenderLine(v3, v1, in_Color);
        }

        /// <summary>
        /// Approximates the circle with a closed polygon of line segments. Larger radii get a
        /// smaller angle step and so more segments.
        /// </summary>
        public static void RenderCircle(Vector2 in_Pos, float in_Radius, Color in_Color)
        {
            float a;
            var p = Vector2.Zero;
            var pp = Vector2.Zero;

            // Sin supplies X and Cos supplies Y, so angle 0 is at (centre.X, centre.Y + radius),
            // below the centre on a y-down screen.
            pp.X = in_Pos.X + (float)Math.Sin(0) * in_Radius;
            pp.Y = in_Pos.Y + (float)Math.Cos(0) * in_Radius;
            var first = pp;

            // Step in degrees. A radius of exactly 500 matches no branch and keeps this 10, while
            // anything above 500 uses 8.
            var step = 10;
            if (in_Radius < 15)
                step = 36;
            else if (in_Radius < 25)
                step = 32;
            else if (in_Radius < 40)
                step = 28;
            else if (in_Radius < 65)
                step = 24;
            else if (in_Radius < 100)
                step = 20;
            else if (in_Radius < 150)
                step = 16;
            else if (in_Radius < 250)
                step = 12;
            else if (in_Radius < 500)
                step = 9;
            else if (in_Radius > 500)
                step = 8;

            // Angles run from 1 degree upward, so the first segment spans only 0 to 1 degree. With
            // radius 30 the step is 28, giving vertices at 1, 29, … 337: thirteen segments plus
            // the closing one.
            for (var i = 1; i <= 360; i += step)
            {
                a = MathHelper.ToRadians(i);
                p.X = in_Pos.X + (float)Math.Sin(a) * in_Radius;
                p.Y = in_Pos.Y + (float)Math.Cos(a) * in_Radius;
                CamRenderLine(pp, p, in_Color);
                pp = p;
            }

            // Closes the outline from the last sampled angle back to the angle-0 start point.
            CamRenderLine(pp, first, in_Color);
        }

        /// <summary>
        /// Convenience overloads that fill in no rotation, a black shadow, no effects and layer 1
        /// before calling the full RenderText.
        /// </summary>
        public static void RenderText(string in_Text, Vector2 in_Position, Vector2 in_Scale)
        {
            RenderText(in_Text, in_Position, in_Scale, 0f, Color.White, Color.Black, SpriteEffects.None, 1f);
        }

        public static void RenderText(string in_Text, Vector2 in_Position, float in_Scale)
        {
            RenderText(in_Text, in_Position, in_Scale, 0f, Color.White, Color.Black, SpriteEffects.None, 1f);
        }

        public static void RenderText(string in_Text, Vector2 in_Position, float in_Scale, Color in_Color)
        {
            RenderText(in_Text, in_Position, in_Scale, 0f, in_Color, Color.Black, SpriteEffects.None, 1f);
        }

        public static void RenderText(StringBuilder in_Text, Vector2 in_Position, float in_Scale, Color in_Color)
        {
            RenderText(in_Text, in_Position, in_Scale, 0f, in_Color, Color.Black, SpriteEffects.None, 1f);
        }

        public static void RenderText(string in_Text, Vector2 in_Position, Vector2 in_Scale, Color in_Color)
        {
            RenderText(in_Text, in_Position, in_Scale, 0f, in_Color, Color.Black, SpriteEffects.None, 1f);
        }

        public static void RenderText(string in_Text, Vector2 in_Position, float in_Scale, float in_Rotation, Color in_Color)
        {
            RenderText(in_Text, in_Position, in_Scale, in_Rotation, in_Color, Color.Black, SpriteEffects.None, 1f);
        }

        /// <summary>
        /// MeasureString returns the unscaled size. Scaling it by half the draw scale and
        /// subtracting it centres the text. Example: size (100,20) at scale 2 draws at position
        /// minus (100,20).
        /// </summary>
        public static void RenderTextCentered(string in_Text, Vector2 in_Position, float in_Scale, Color in_Color)
        {
            var textSizeDiv2 = g_ContentLoader.GET.GameFont.MeasureString(in_Text);
            textSizeDiv2 *= in_Scale / 2;
            RenderText(in_Text, in_Position - textSizeDiv2, in_Scale, in_Color);
        }

        public static void RenderTextCentered(StringBuilder in_Builder, Vector2 in_Position, float in_Scale, Color in_Color)
        {
            var textSizeDiv2 = g_ContentLoader.GET.GameFont.MeasureString(in_Builder);
            textSizeDiv2 *= in_Scale / 2;
            RenderText(in_Builder, in_Position - textSizeDiv2, in_Scale, in_Color);
        }

        public static void RenderTextCentered(string in_Text, Vector2 in_Position, Vector2 in_Scale, Color in_Color)
        {
            var textSizeDiv2 = g_ContentLoader.GET.GameFont.MeasureString(in_Text);
            textSizeDiv2 *= in_Scale / 2;
            RenderText(in_Text, in_Position - textSizeDiv2, in_Scale, in_Color);
        }

        public static void RenderTextCenteredNoDrop(string in_Text, Vector2 in_Position, float in_Scale, Color in_Color)
        {
            var textSizeDiv2 = g_ContentLoader.GET.GameFont.MeasureString(in_Text);
            textSizeDiv2 *= in_Scale / 2;
            RenderTextNoDrop(in_Text, in_Position - textSizeDiv2, in_Scale, in_Color);
        }

        /// <summary>
        /// Centres rotated text. The half-size's length, together with the rotation plus a quarter
        /// turn plus the angle PeldezaMath derives from the half-size, goes into RadianGetOffset.
        /// The resulting offset is then added to the position before drawing with the same
        /// rotation.
        /// </summary>
        public static void RenderTextCentered(string in_Text,
                                              Vector2 in_Position,
                                              float in_Scale,
                                              float in_Rotation,
                                              Color in_Color)
        {
            var textSizeDiv2 = g_ContentLoader.GET.GameFont.MeasureString(in_Text);
            textSizeDiv2 *= in_Scale / 2;
            var angle = PeldezaMath.RadianGetAngle(textSizeDiv2);
            var length = textSizeDiv2.Length();
            textSizeDiv2 = PeldezaMath.RadianGetOffset(in_Rotation + (float)Math.PI / 2 + angle, length);
            RenderText(in_Text, in_Position + textSizeDiv2, in_Scale, in_Rotation, in_Color);
        }

        /// <summary>
        /// Draws a drop shadow, then the text. The shadow's alpha is copied from the text colour,
        /// so fading text also fades its shadow. The shadow sits 2 * scale down and right, and this
        /// offset does not rotate with the text.
        /// </summary>
        public static void RenderText(string in_Text,
                                      Vector2 in_Position,
                                      float in_Scale,
                                      float in_Rotation,
                                      Color in_Color,
                                      Color in_DropColor,
                                      SpriteEffects in_Effect,
                                      float in_Layer)
        {
            in_DropColor.A = in_Color.A;
            // Drawn first so the shadow lies beneath the text when the batch keeps submission
            // order.
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position + new Vector2(in_Scale * 2.0f, in_Scale * 2.0f),
                                   in_DropColor,
                                   in_Rotation,
                                   Vector2.Zero,
                                   in_Scale,
                                   in_Effect,
                                   in_Layer);
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position,
                                   in_Color,
                                   in_Rotation,
                                   Vector2.Zero,
                                   in_Scale,
                                   in_Effect,
                                   in_Layer);
        }

        public static void RenderText(StringBuilder in_Text,
                                      Vector2 in_Position,
                                      float in_Scale,
                                      float in_Rotation,
                                      Color in_Color,
                                      Color in_DropColor,
                                      SpriteEffects in_Effect,
                                      float in_Layer)
        {
            in_DropColor.A = in_Color.A;
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position + new Vector2(in_Scale * 2.0f, in_Scale * 2.0f),
                                   in_DropColor,
                                   in_Rotation,
                                   Vector2.Zero,
                                   in_Scale,
                                   in_Effect,
                                   in_Layer);
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position,
                                   in_Color,
                                   in_Rotation,
                                   Vector2.Zero,
                                   in_Scale,
                                   in_Effect,
                                   in_Layer);
        }

        /// <summary>
        /// Per-axis scale version. The shadow offset follows each axis, so a scale of (1, 0.5) puts
        /// the shadow at (+2, +1).
        /// </summary>
        public static void RenderText(string in_Text,
                                      Vector2 in_Position,
                                      Vector2 in_Scale,
                                      float in_Rotation,
                                      Color in_Color,
                                      Color in_DropColor,
                                      SpriteEffects in_Effect,
                                      float in_Layer)
        {
            in_DropColor.A = in_Color.A;
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position + in_Scale * 2.0f,
                                   in_DropColor,
                                   in_Rotation,
                                   Vector2.Zero,
                                   in_Scale,
                                   in_Effect,
                                   in_Layer);
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position,
                                   in_Color,
                                   in_Rotation,
                                   Vector2.Zero,
                                   in_Scale,
                                   in_Effect,
                                   in_Layer);
        }

        /// <summary>
        /// No shadow, and unlike the other text paths it uses layer 0.
        /// </summary>
        public static void RenderTextNoDrop(string in_Text, Vector2 in_Position, float in_Scale, Color in_Color)
        {
            SpriteBatch.DrawString(g_ContentLoader.GET.GameFont,
                                   in_Text,
                                   in_Position,
                                   in_Color,
                                   0f,
                                   Vector2.Zero,
                                   in_Scale,
                                   SpriteEffects.None,
                                   0f);
        }

        /// <summary>
        /// A null or empty string returns before GetFirstLetterCaps, which would fail indexing the
        /// first character.
        /// </summary>
        public static void RenderTextFirstLetterCaps(string in_Text, Vector2 in_Position, Vector2 in_Scale, Color in_Color)
        {
            if (string.IsNullOrEmpty(in_Text))
                return;

            var newString = GetFirstLetterCaps(in_Text);
            RenderText(newString, in_Position, in_Scale, 0f, in_Color, Color.Black, SpriteEffects.None, 1f);
        }

        /// <summary>
        /// Lower-cases the whole string with invariant culture, then puts back the upper-case first
        /// character, so "hELLO wORLD" becomes "Hello world". The input must be non-null and
        /// non-empty.
        /// </summary>
        public static string GetFirstLetterCaps(string in_Text)
        {
            var charLower = in_Text.ToLower(CultureInfo.InvariantCulture).ToCharArray();
            var charUpper = in_Text.ToUpper(CultureInfo.InvariantCulture).ToCharArray();
            charLower[0] = charUpper[0];
            return new string(charLower);
        }
    }
}
