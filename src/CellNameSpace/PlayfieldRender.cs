using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using CellNameSpace;

using NORTALOR.CONTENT;
using NORTALOR;
using NORTALOR.MATH;
using NORTALOR.RENDERING_2D;

namespace CellNameSpace
{
    public class PlayfieldRender
    {
        #region Statics and enumerations
        /// <summary>
        /// Background detail lifespans are in seconds and are drawn uniformly from this range for
        /// each detail.
        /// </summary>
        public const float MinBackgroundLifespan = 15.0f;
        public const float MaxBackgroundLifespan = 45.0f;

        /// <summary>
        /// Seconds between timed spawns, re-rolled after each spawn, so one detail appears every 3
        /// to 6 seconds once the minimum count is reached.
        /// </summary>
        public const float MinBackgroundSpawnRate = 3.0f;
        public const float MaxBackgroundSpawnRate = 6.0f;

        public const float MaxBackgroundScale = 2.0f;
        public const float MinBackgroundScale = 1.0f;

        public const int WallHighlightCount = 32;
        /// <summary>
        /// Pool size and hard cap on active details. MaxBackgroundDetails (300) is above this, so
        /// AddBackgroundDetail always stops at 250 first.
        /// </summary>
        public const int BackgroundDetails = 250;
        public const int MinBackgroundDetails = 200;
        public const int MaxBackgroundDetails = 300;

        public static PlayfieldRender GET = new PlayfieldRender();
        #endregion

        #region Members
        public Texture2D CellWallSquare;
        public Texture2D CellWallSquareHighlight;
        public Texture2D CellWallCircleHighlight;
        public Texture2D RiceSprite1;
        public Texture2D CornerHighlight;

        /// <summary>
        /// The wall highlights
        /// </summary>
        List<FactGame2.Highlight> WallHighlights;

        /// <summary>
        /// The initial set of available background details that will be placed around the game
        /// </summary>
        public List<BackgroundDetail> BackgroundPool;

        /// <summary>
        /// The current active visible set of background details around the game
        /// </summary>
        public List<BackgroundDetail> BackgroundActives;

        /// <summary>
        /// This spawn timer determines when the next spawn will take place
        /// </summary>
        public float SpawnTimer = 1.0f;
        #endregion

        #region Constructor
        public PlayfieldRender()
        {
            //Setup the full set of details which will change over the course of the game but always remain the same size
            this.WallHighlights = new List<FactGame2.Highlight>();
            // Both lists are sized to the pool so that moving details between them does not
            // reallocate.
            this.BackgroundPool = new List<BackgroundDetail>(BackgroundDetails);
            this.BackgroundActives = new List<BackgroundDetail>(BackgroundDetails);

            for (int i = 0; i < BackgroundDetails; ++i)
            {
                // Details are created only here. AddBackgroundDetail moves them from the pool to
                // the active list and nothing shown returns them, so at most 250 can ever be
                // placed.
                BackgroundPool.Add(new BackgroundDetail());
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method resets the entire background and wall highlights for the playfield based
        /// on the current bounds type
        /// </summary>
        /// <param name="in_Type">The boundry type</param>
        public void ResetBackground(BoundryType in_Type)
        {
            //Reset the wall highlights
            if (in_Type == BoundryType.Rectangular)
            {
                WallHighlights.Clear();
                for (int i = 0; i < WallHighlightCount; ++i)
                {
                    this.WallHighlights.Add(new FactGame2.Highlight());
                    // The same index is used for Add and Reset, which only works because the list
                    // was cleared first.
                    WallHighlights[i].Reset(in_Type, true);
                }
            }
            else
            {
                WallHighlights.Clear();
                // The circular layout uses half as many highlights, 16, spaced by pi/8 radians so
                // that together they cover a full turn.
                for (int i = 0; i < WallHighlightCount/2; ++i)
                {
                    this.WallHighlights.Add(new FactGame2.Highlight());
                    WallHighlights[i].Reset(in_Type, true);
                    WallHighlights[i].Rot = MathHelper.PiOver4 / 2.0f * i;
                    // Each highlight sits 2048 units out from the origin in the direction of its
                    // own rotation.
                    WallHighlights[i].Pos = PeldezaMath.RadianGetOffset(WallHighlights[i].Rot, CellManager.LevelBoundsRadius);
                }
            }

            //Clear and reload the background details
            for (int i = 0; i < MinBackgroundDetails; ++i)
            {
                // This adds up to 200 details on top of any already active ones. Once the active
                // count reaches 250, each further call returns false.
                AddBackgroundDetail();
            }
            
        }

        /// <summary>
        /// This method adds a background detail if there is enough room left
        /// </summary>
        /// <returns>True if there is room left, false otherwise</returns>
        public bool AddBackgroundDetail()
        {
            // This cap stops new additions. It is checked before the pool is read, and since the
            // pool holds exactly 250, the active count reaching 250 means the pool is empty.
            if (this.BackgroundActives.Count >= BackgroundDetails)
                return false;

            //Figure out where we can add a detail
            BackgroundDetail pDetail = BackgroundPool[0];

            BackgroundPool.RemoveAt(0);

            //Generate the possible parameters
            Vector2 Position = Vector2.Zero;
            // Positions fall inside the same ±1600 by ±960 rectangle that DrawBounds uses for the
            // walls.
            Position.X = PeldezaMath.RandomFloat(-CellManager.LevelBoundsX, CellManager.LevelBoundsX);
            Position.Y = PeldezaMath.RandomFloat(-CellManager.LevelBoundsY, CellManager.LevelBoundsY);

            //Initialize the detail with new parameters
            pDetail.Reset((BackgroundDetailType)PeldezaMath.Rand.Next(0, (int)BackgroundDetailType.MAX_TYPES), 
                Position,
                PeldezaMath.RandomFloat(MinBackgroundLifespan, MaxBackgroundLifespan));

            //There is room left so add the detail
            this.BackgroundActives.Add(pDetail);

            return true;
        }

        /// <summary>
        /// The load content for the playfield render
        /// </summary>
        public void LoadContent()
        {
            //Create the background walls
            for (int i = 0; i < WallHighlightCount; ++i)
            {
                // This appends 32 highlights without resetting them; ResetBackground later clears
                // the list and rebuilds it.
                WallHighlights.Add(new FactGame2.Highlight());
            }

            this.CellWallSquare = g_ContentLoader.GeneralContent.Load<Texture2D>("GamePlay/SquareBounds");
            this.CellWallCircleHighlight = g_ContentLoader.GeneralContent.Load<Texture2D>("GamePlay/CircleBoundsEdge");
            this.RiceSprite1 = g_ContentLoader.GeneralContent.Load<Texture2D>("GamePlay/Rice02");
            this.CornerHighlight = g_ContentLoader.GeneralContent.Load<Texture2D>("GamePlay/SquareBoundsCorner");
        }

        /// <summary>
        /// Game update
        /// </summary>
        /// <param name="in_GameTime">The current game time</param>
        public void Update(GameTime in_GameTime)
        {
            for (int i = 0; i < WallHighlights.Count; ++i)
            {
                WallHighlights[i].Update(in_GameTime);
            }

            for (int i = 0; i < BackgroundActives.Count; ++i)
            {
                BackgroundActives[i].Update(in_GameTime);
            }

            //Update the spawn timer and add background details if needed
            if (SpawnTimer > 0.0f)
            {
                SpawnTimer -= in_GameTime.GetElapsedSeconds();
            }

            // Falling below the minimum bypasses the timer, so at most one detail is added per
            // frame until there are 200 again.
            if (SpawnTimer <= 0.0f || this.BackgroundActives.Count < MinBackgroundDetails)
            {
                // The list is capped at 250 by AddBackgroundDetail first, so after 250 this timer
                // only re-rolls without adding anything.
                if (BackgroundActives.Count < MaxBackgroundDetails)
                {
                    SpawnTimer = PeldezaMath.RandomFloat(MinBackgroundSpawnRate, MaxBackgroundSpawnRate);

                    AddBackgroundDetail();
                }
            }
        }

        /// <summary>
        /// Game render
        /// </summary>
        /// <param name="in_GameTime">The current game time</param>
        public void Render(GameTime in_GameTime)
        {
            DrawBounds();

            Color color = Color.White;

            //Draw the background details
            for (int i = 0; i < BackgroundActives.Count; ++i)
            {
                // Scales the detail's Alpha to at most 120 of 255, so the background never draws
                // at more than about half opacity; this assumes Alpha stays within 0 to 1.
                color.A = (byte)(this.BackgroundActives[i].Alpha * 120);
                g_Camera2D.RenderSprite(RiceSprite1,
                    BackgroundActives[i].Position, 
                    BackgroundActives[i].Scale, 
                    BackgroundActives[i].Rotation, 
                    color);
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// This function attempts to draw the boundaries of the current level
        /// </summary>
        void DrawBounds()
        {
            //Draw the borders
            switch(GameManager.GET.GetCurrentLevel.BoundsType)
            {
                case BoundryType.Rectangular:
                    Rectangle rec;
                    Color BorderColor = Color.White;

                    // Each wall spans one side of the 3200 by 1920 field centred on the origin.
                    // The rectangle's origin is a corner, and the rotation turns the strip to face
                    // inward, so here the top wall starts at the right corner and is rotated by
                    // pi.
                    rec = new Rectangle(1600, -960, 3200, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CellWallSquare, rec, MathHelper.Pi, BorderColor);

                    rec = new Rectangle(-1600, 960, 3200, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CellWallSquare, rec, 0, BorderColor);

                    rec = new Rectangle(-1600, -960, 1920, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CellWallSquare, rec, MathHelper.PiOver2, BorderColor);

                    rec = new Rectangle(1600, 960, 1920, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CellWallSquare, rec, -MathHelper.PiOver2, BorderColor);

                    //Draw corners
                    rec = new Rectangle(1600, -(960 + CellWallSquare.Height), CellWallSquare.Height, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CornerHighlight, rec, 0, BorderColor);

                    rec = new Rectangle(1600 + CellWallSquare.Height, 960, CellWallSquare.Height, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CornerHighlight, rec, MathHelper.PiOver2, BorderColor);

                    rec = new Rectangle(-1600 - CellWallSquare.Height, -960, CellWallSquare.Height, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CornerHighlight, rec, -MathHelper.PiOver2, BorderColor);

                    rec = new Rectangle(-1600, 960 + CellWallSquare.Height, CellWallSquare.Height, CellWallSquare.Height);
                    g_Camera2D.RenderSpriteRect(CornerHighlight, rec, -MathHelper.Pi, BorderColor);

                    break;
                // A circular field draws no wall texture here; only the highlights below outline
                // it.
                case BoundryType.Circular:
                    break;
            }

            //Draw the highlights over the borders and cells
            for (int i = 0; i < WallHighlights.Count; ++i)
            {
                WallHighlights[i].Render();
            }
        }
        #endregion
    }
}
