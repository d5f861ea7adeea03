/*
 * Runs the level flow of a cell-absorbing game: it builds three fixed lists of level definitions,
 * starts and restarts levels, counts collected and lost collection cells, and decides when a level
 * is won or lost. LoadContent must run before anything reads GetCurrentLevel, because the lists
 * start empty and are indexed by CurrentLevel, which is stored per level set inside
 * PlayerProgress. StartLevel resets CellManager, reseeds the shared random generator from the
 * level's seed, and spawns gravity fields and the other cells. CheckWinState and CheckLoseState
 * then move State out of PLAYING, and Update and Render switch on State every frame. HintTime
 * drives the fade of the level text and gates the hold-BACK restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NORTALOR;
using Microsoft.Xna.Framework;
using NORTALOR.OUTPUT;
using Microsoft.Xna.Framework.GamerServices;
using NORTALOR.RENDERING_2D;
using NORTALOR.CONTROLLERS;
using NORTALOR.MATH;
using System.Runtime;

namespace CellNameSpace
{
    /// <summary>
    /// Used through the static GET instance, so the whole game shares one set of level lists,
    /// counters and State.
    /// </summary>
    public class GameManager
    {
        /// <summary>
        /// Read by the Update and Render switches. StartLevel sets PLAYING, CheckWinState sets WON,
        /// and CheckLoseState sets DEAD or CANNOTCOLLECTALL.
        /// </summary>
        public GameState State;
        int curLev = 0;
        /// <summary>
        /// Zero-based level index that is kept separately for each level set inside PlayerProgress.
        /// Switching CurrentLevelSet therefore brings back that set's own saved index. Any set
        /// other than POS or VIRAL reads and writes the Grav field.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                switch(CurrentLevelSet)
                {
                    case LevelSet.POS:
                        return PlayerProgress.Pos;
                    case LevelSet.VIRAL:
                        return PlayerProgress.Viral;
                    default:
                        return PlayerProgress.Grav;
                }
            }
            set
            {
                switch(CurrentLevelSet)
                {
                    case LevelSet.POS:
                        PlayerProgress.Pos = value;
                        break;
                    case LevelSet.VIRAL:
                        PlayerProgress.Viral = value;
                        break;
                    default:
                        PlayerProgress.Grav = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Count of collection cells the player has absorbed in this attempt. StartLevel resets it
        /// to zero.
        /// </summary>
        public int GetCollectedByPlayer
        {
            get
            {
                return CollectedByPlayer;
            }
        }

        /// <summary>
        /// Count of collection cells lost in this attempt. The COLLECTIONANYONE rule adds it to the
        /// player's count, and COLLECTIONPLAYER fails as soon as it is above zero.
        /// </summary>
        public int GetCollectionCellsDestroyed
        {
            get
            {
                return CollectionCellsDestroyed;
            }
        }

        /// <summary>
        /// Only counts the cell. The win check is not run from here, so CheckWinState has to be
        /// called separately to see the new total.
        /// </summary>
        public void PlayerCollectedCell()
        {
            CollectedByPlayer++;
        }

        /// <summary>
        /// Runs the lose check right after counting, so on a COLLECTIONPLAYER level the first lost
        /// collection cell moves State to CANNOTCOLLECTALL.
        /// </summary>
        public void CollectionCellDestroyed()
        {
            CollectionCellsDestroyed++;
            CheckLoseState();
        }

        public const int LevelCount = 9;
        public const int DisableInputFrames = 5;
        /// <summary>
        /// Created when the type is first used, and its constructor makes a fresh Progress. The
        /// level lists stay empty until LoadContent is called.
        /// </summary>
        public static GameManager GET = new GameManager();
        public int DisableInputForOneFrame = 0;
        public MenuItem NextButton;
        public LevelSet CurrentLevelSet;
        /// <summary>
        /// The three lists are parallel. GetCurrentLevel picks one by CurrentLevelSet and indexes
        /// it with CurrentLevel, so every list needs an entry for every index a player can reach (0
        /// to 14).
        /// </summary>
        List<LevelData> GrowLevels = new List<LevelData>();
        List<LevelData> GravLevels = new List<LevelData>();
        List<LevelData> VirLevels = new List<LevelData>();

        /// <summary>
        /// Used as the kick factor in CreateGravityWithField. The plain constant scales the start
        /// velocity of orbiting cells, and the Grav constant scales the velocity of any gravity
        /// cell added after the first one.
        /// </summary>
        public const float ForceConstantForOrbitKick = 0.00067f;
        public const float ForceConstantForOrbitKickGrav = 0.00070699f;

        #region fade in help text

        /// <summary>
        /// Seconds BACK must be held once the hint is gone before Update restarts the level. At 60
        /// frames a second this takes about 25 frames, because the total must go strictly above
        /// 0.4.
        /// </summary>
        public const float TimeToRestartLevel = 0.4f;
        private float CurrentTimeToRestartLevel = 0f;

        
        /// <summary>
        /// used to show level and hint text
        /// </summary>
        public float HintTime = 0f;
        /// <summary>
        /// Thresholds on HintTime, in seconds. The text fades in from 0 to 0.5, stays at full alpha
        /// up to 8, fades out from 8 to 11, and is hidden from 11 on.
        /// </summary>
        public const float FadeIn = 0.5f;
        public const float FadeOut = 8f;
        public const float FadeGone = 11f;
        /// <summary>
        /// Recomputed at the start of every Render from HintTime. It is also the alpha byte of the
        /// level text colour, and the level text is skipped while it is 0.
        /// </summary>
        public float LevelStartTextAlpha = 0f;
        /// <summary>
        /// True only strictly between 8 and 11 seconds, which is the fade-out window.
        /// </summary>
        public bool IsHintFading
        {
            get
            {
                return (HintTime < GameManager.FadeGone && HintTime > GameManager.FadeOut);
            }
        }
        /// <summary>
        /// True until HintTime reaches 11. Update also keeps advancing HintTime only while it is
        /// below this value.
        /// </summary>
        public bool IsShowingHint
        {
            get
            {
                return (HintTime < GameManager.FadeGone);
            }
        }
        public bool IsShowingHintFullAlpha
        {
            get
            {
                return (HintTime < GameManager.FadeOut);
            }
        }
        #endregion

        #region game strings

        /// <summary>
        /// Screen positions passed to g_Camera2D.RenderTextCentered. State messages use
        /// LevelNameTextPosition and HintTextPosition, and the collection count uses
        /// CollectionTextPosition.
        /// </summary>
        public Vector2 LevelNameTextPosition = new Vector2(640, 140);
        public Vector2 HintTextPosition = new Vector2(640, 185);
        public Vector2 CollectionTextPosition = new Vector2(640, 575);
        Vector2 LevelNumberTextPosition = new Vector2(640, 530);
        Vector2 PressToContinuePosition = new Vector2(640, 360);
        /// <summary>
        /// While playing, the level name is drawn here and the description at
        /// PressToContinuePosition. On the end-of-trial screen, the purchase prompt also uses
        /// PressToContinuePosition.
        /// </summary>
        Vector2 NewTapToContinuePos = new Vector2(640, 200);

        /// <summary>
        /// Shown only in trial mode after winning level index 3. Render draws the three description
        /// strings 0, 50 and 100 units below HintTextPosition.
        /// </summary>
        public const string EndOfTrialString = "Trial Finished";
        public const string EndOfTrialDescString = "Buy now for the 45 difficult";
        public const string EndOfTrialDescString1 = " and challenging levels with";
        public const string EndOfTrialDescString2 = " more interesting cell types";
        private const string CellDestroyedString = "Cell Destroyed";
        private const string CannotCollectString = "Required Cell Has Been Lost";
        private const string WinnerString = "Level Complete";
        public const string TapToContinueString = "Press A to Continue";
        private const string FailHint = "Hold BACK to restart";
        private const string PressXToBuy = "Press (A) to Purchase!";

        /// <summary>
        /// Shown outside trial mode after winning level index 14, the last index NextLevel accepts.
        /// </summary>
        private const string Winner9String = "Level Set Complete";
        private const string Winner9StringDesc = "Press Back to try some other game modes";

        /// <summary>
        /// Render joins these to make the collection counter, for example "2 / 3 Absorbed" when 2
        /// of 3 collection cells are taken.
        /// </summary>
        private const string DividerString = " / ";
        private const string CollectionHintString = " Absorbed";
        public const string LevelString = "Level ";
        /// <summary>
        /// Created in LoadContent, then cleared and refilled on every Render, so Render must not
        /// run before LoadContent.
        /// </summary>
        System.Text.StringBuilder CollectedCellStringBuilder;
        System.Text.StringBuilder LevelNumberStringBuilder;

        #endregion
        int CollectedByPlayer = 0;
        int CollectionCellsDestroyed = 0;
        /// <summary>
        /// Throws the List indexer's ArgumentOutOfRangeException if CurrentLevel is outside the
        /// built list, for example before LoadContent has run. POS reads GrowLevels, GRAV reads
        /// GravLevels, and every other set reads VirLevels.
        /// </summary>
        public LevelData GetCurrentLevel
        {
            get
            {
                switch(CurrentLevelSet)
                {
                    case LevelSet.POS:
                        return GrowLevels[CurrentLevel];
                    case LevelSet.GRAV:
                        return GravLevels[CurrentLevel];
                    default:
                        return VirLevels[CurrentLevel];
                }
            }
        }

        /// <summary>
        /// Holds the per-set level indices and the HasViewedHelp flag. NextLevel,
        /// SaveGameAtPassLevel and the first StartLevel write it to disk through g_SaveManager.
        /// </summary>
        public FactGame2.Progress PlayerProgress;

        public GameManager()
        {
            PlayerProgress = new FactGame2.Progress();
        }
        /// <summary>
        /// Static, so it is shared by every instance. StartLevel resets it to false.
        /// </summary>
        public static bool HasWon = false;

        /// <summary>
        /// Fills the three level lists and the two text builders. Call it once: each call appends
        /// another 15 levels to each list, while CurrentLevel still points into the first 15.
        /// </summary>
        public void LoadContent()
        {
            CollectedCellStringBuilder = new StringBuilder();
            LevelNumberStringBuilder = new StringBuilder();
            // build levels
            #region build levels
                BuildViralLevels();
                BuildGrowthLevels();
                BuildGravityLevels();
            #endregion
        }

        /// <summary>
        /// Adds 15 gravity levels. Each has one gravity part at the origin, circular bounds, and NF
        /// as the third SetupGameRules argument.
        /// </summary>
        private void BuildGravityLevels()
        {
            LevelData GravityLevel;
            // view distance for levels grav levels.  how far their cells can realisticly go from the origin
            Vector2 NF = new Vector2(300f, 0);

            #region level 1 - 0.5 addition - sucky orbit
                GravityLevel = new LevelData("Move by pressing (A)", "Eject mass to alter your orbit and eat the green cells", 1001, 40f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(80, 60, 35, 250, 500, Vector2.Zero));
                // With SECONDBIGGEST, CheckWinState leaves Grav cells out when it looks for the
                // largest rival, so the player only has to outgrow the orbiting cells.
                GravityLevel.SetupGameRules(0, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 2 - 0.5 addition - sucky orbit
                GravityLevel = new LevelData("Act to React", "Slow down and you will be sucked in", 1002, 35f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(80, 60, 36, 300, 600, Vector2.Zero));
                GravityLevel.SetupGameRules(0, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 3
                GravityLevel = new LevelData("Conserve your mass", "Moving by Pressing (A) makes you smaller, so don't move too often", 1003, 40f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(90, 25, 35, 400, 700, Vector2.Zero));
                GravityLevel.SetupGameRules(0, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 4
                GravityLevel = new LevelData("You spin me right round, baby", "right round like a record, baby Right round round round", 1002, 35f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(95, 50, 35, 300, 1200, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 5 - lebel 2 cam explaination
                GravityLevel = new LevelData("Zoom Camera", "Use the Dpad to zoom in and out to the camera", 1004, 25f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(100, 100, 25, 300, 800, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 6 - lebel 3 time description
                GravityLevel = new LevelData("Warp Time", "Use the Left and Right bumpers to speed up and slow down time", 1005, 20f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(110, 20, 15, 300, 700, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 7
                GravityLevel = new LevelData("Absorb the gravity cell", "Grow big enough to absorb the gravity cell", 1002, 50f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(100, 130, 40, 300, 600, Vector2.Zero));
                // Uses BIGGEST instead, so the gravity cell is counted and the player must grow
                // larger than it to win.
                GravityLevel.SetupGameRules(0, GameRules.BIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 8
                GravityLevel = new LevelData("Equilibrium", "Everything is equal", 1002, 15f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(40, 60, 15, 200, 1000, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 9
                GravityLevel = new LevelData("Force can Transfer", "Moving cells add and cancel forces", 1006, 40f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(110, 20, 60, 300, 600, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 10 - added lvl 0.5. some sucky orbit
                GravityLevel = new LevelData("Silence", "...", 1002, 35f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(80, 60, 36, 300, 600, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion
            #region level 11 - mid 0.5
                GravityLevel = new LevelData("Absorb the Gravity Cell", "Grow big enough to absorb the gravity cell", 1007, 16f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(110, 85, 30, 300, 800, Vector2.Zero));
                // Same rule as the earlier "Absorb the gravity cell" level: the gravity cell is
                // counted and must be outgrown.
                GravityLevel.SetupGameRules(0, GameRules.BIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
                #endregion 
            #region level 12- another 0.5
                GravityLevel = new LevelData("Whirlpool", "It spins", 1002, 35f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(80, 60, 36, 300, 600, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion 
            #region level 13 - lvl 5
            GravityLevel = new LevelData("Zen", "Wait for the opportune moment and save your mass", 1008, 20f);
            GravityLevel.Gravitys.Add(new GravityLevelPart(150, 150, 40, 300, 1000, Vector2.Zero));
            GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
            GravityLevel.BoundsType = BoundryType.Circular;
            GravLevels.Add(GravityLevel);
            #endregion 
            #region level 14 - lvl 10 sucky orbit
                GravityLevel = new LevelData("Move slowly", "Speed up time to wait for collisions", 1002, 35f);
                GravityLevel.Gravitys.Add(new GravityLevelPart(80, 60, 36, 300, 600, Vector2.Zero));
                GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
                GravityLevel.BoundsType = BoundryType.Circular;
                GravLevels.Add(GravityLevel);
            #endregion 
            #region level 15 - final hardie
            GravityLevel = new LevelData("Gravity is Power", "This level is choatic and difficult", 1009, 13f);
            GravityLevel.Gravitys.Add(new GravityLevelPart(190, 200, 25, 400, 1200, Vector2.Zero));
            GravityLevel.SetupGameRules(0f, GameRules.SECONDBIGGEST, NF);
            GravityLevel.BoundsType = BoundryType.Circular;
            GravLevels.Add(GravityLevel);
            #endregion 
        }

        /// <summary>
        /// Adds 15 levels for the POS set. They mix random cell counts and size ranges with
        /// hand-placed Manuals cells, under the BIGGEST, PERCENTAGE or COLLECTIONPLAYER win rules.
        /// </summary>
        private void BuildGrowthLevels()
        {
            LevelData GrowLevel;
            #region level 1
            // The three random counts below are zero, so the three manual Pos cells are the only
            // other cells. With COLLECTIONPLAYER, the level is won when the player's count equals
            // GetCollectionCellCount.
            GrowLevel = new LevelData("Press (A) to Move", "Expend mass to push you around and eat the smaller cells", 101, 60f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 0;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.Manuals.Add(new Cell(CellType.Pos,30, new Vector2(-200, 0f), Vector2.Zero, true));
            GrowLevel.Manuals.Add(new Cell(CellType.Pos,30, new Vector2(200, 0f), Vector2.Zero, true));
            GrowLevel.Manuals.Add(new Cell(CellType.Pos, 30, new Vector2(0, 200), Vector2.Zero, true));
            GrowLevel.SetupGameRules(0, GameRules.COLLECTIONPLAYER, Vector2.Zero);
            GrowLevel.BoundsType = BoundryType.Rectangular;
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 2
            GrowLevel = new LevelData("Conserve your mass", "Pressing (A) to move makes you smaller, so don't move too often", 102, 40f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 0;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 5;
            GrowLevel.MaxPosCellsSize = 30;
            GrowLevel.Manuals.Add(new Cell(CellType.Pos, 35, new Vector2(-200, 0f), Vector2.Zero, true));
            GrowLevel.Manuals.Add(new Cell(CellType.Pos, 35, new Vector2(200, 0f), Vector2.Zero, true));
            GrowLevel.Manuals.Add(new Cell(CellType.Pos, 50, new Vector2(0, 200), Vector2.Zero, true));
            // The first argument of SetupGameRules changes per level: 0 on the first level and 0.2
            // here, rising to 1.0 on the last growth level.
            GrowLevel.SetupGameRules(0.2f, GameRules.COLLECTIONPLAYER, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 3
            GrowLevel = new LevelData("Absorb to Grow", "Keep absorbing green cells until you are the biggest", 103, 50f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 30;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 20;
            GrowLevel.MaxPosCellsSize = 60;
            GrowLevel.SetupGameRules(0.2f, GameRules.BIGGEST, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 4
            GrowLevel = new LevelData("Patience", "Slow and careful ensures the easiest victory", 3, 50f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 40;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 20;
            GrowLevel.MaxPosCellsSize = 60;
            GrowLevel.SetupGameRules(0.2f, GameRules.BIGGEST, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 5
            GrowLevel = new LevelData("Zoom Camera", "Use the Dpad to Zoom in and Zoom out the camera", 104, 45f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 50;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 20;
            GrowLevel.MaxPosCellsSize = 65;
            // PERCENTAGE wins once the player body's mass is above GetWinningMassQuant, not when
            // the player becomes the largest cell.
            GrowLevel.SetupGameRules(0.2f, GameRules.PERCENTAGE, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 6
            GrowLevel = new LevelData("Growing Pains", "When you grow, you might touch a bigger cell.", 3, 50f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 60;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 15;
            GrowLevel.MaxPosCellsSize = 70;
            GrowLevel.SetupGameRules(0.2f, GameRules.BIGGEST, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 7
            GrowLevel = new LevelData("Time Bender", "Use the left and right bumpers to speed up and slow down time.", 105, 55f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 75;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 10;
            GrowLevel.MaxPosCellsSize = 80;
            GrowLevel.SetupGameRules(0.3f, GameRules.PERCENTAGE, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 8
            GrowLevel = new LevelData("Crowded World", "Be careful how you move, you will effect other cells", 30, 35f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 110;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 5;
            GrowLevel.MaxPosCellsSize = 80;
            GrowLevel.SetupGameRules(0.2f, GameRules.BIGGEST, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 9
            GrowLevel = new LevelData("A new Cell has Arrived", "Negative Cells will cancel out your mass!", 106, 35f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 30;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 20;
            GrowLevel.MaxPosCellsSize = 40;
            // Places eight Neg cells on a ring. With a = 150, top = 112, so four cells sit on the
            // diagonals at (±112, ±112) and four on the axes at (±150, 0) and (0, ±150).
            float a = 150;
            float top = a - 38f;
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(top, top), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(-top, -top), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(top, -top), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(-top, top), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(a, 0), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(-a, 0), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(0, -a), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30, new Vector2(0, a), Vector2.Zero));
            GrowLevel.SetupGameRules(0.35f, GameRules.PERCENTAGE, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 10
            GrowLevel = new LevelData("Starvation", "Cells, Cells everywhere and barely a thing to eat", 30, 50f);
            GrowLevel.NegCells = 60;
            GrowLevel.PosCells = 60;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 10;
            GrowLevel.MaxPosCellsSize = 20;
            GrowLevel.MinNegCellsSize = 20;
            GrowLevel.MaxNegCellsSize = 70;
            GrowLevel.SetupGameRules(0.2f, GameRules.BIGGEST, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 11
            GrowLevel = new LevelData("Good Vitamins", "Vitamins allow you to absorb negative cells", 107, 30.0f);
            GrowLevel.NegCells = 50;
            GrowLevel.PosCells = 30;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 5;
            GrowLevel.MinPosCellsSize = 10;
            GrowLevel.MaxPosCellsSize = 50;
            GrowLevel.MinNegCellsSize = 10;
            GrowLevel.MaxNegCellsSize = 50;
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 20, new Vector2(75, 0), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 20, new Vector2(-75, 0), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 20, new Vector2(0, -75), Vector2.Zero));
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 20, new Vector2(0, 75), Vector2.Zero));
            GrowLevel.SetupGameRules(0.5f, GameRules.PERCENTAGE, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 12
            GrowLevel = new LevelData("Toxic Wave", "Move fast, or your death will be swift", 3, 40.0f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 0;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 3;
            GrowLevel.MaxPosCellsSize = 7;
            int hm = 53;
            // Steps c by 4 from -53 up to 51, which makes 27 Pos cells of size 400/13 (about 30.8)
            // in a row at y = -660, with x from -1590 to 1530.
            for (int c = -hm; c < hm; c+=4)
            {
                GrowLevel.Manuals.Add(new Cell(CellType.Pos, 400f/13f, new Vector2(c * 30, -660f), new Vector2(0, 0)));
            }
            hm = 53;
            // Steps c by 2 from -53 up to 51, which makes 53 Neg cells of size 320/11 (about 29.1)
            // at y = -460, each with a vertical speed from 4.0 to 9.8. These speeds are drawn once
            // in LoadContent, so they do not change between attempts.
            for (int c = -hm; c < hm; c+=2)
            {
                GrowLevel.Manuals.Add(new Cell(CellType.Neg, 320f/11f, new Vector2(c * 30, -460f), new Vector2(0, 
                PeldezaMath.RandomFloat(4.0f, 9.8f))));
            }
            GrowLevel.SetupGameRules(0.0f, GameRules.BIGGEST, new Vector2(0f, 910));
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 13
            GrowLevel = new LevelData("Push Big Cells Together", "Consume the smaller ones when they shrink enough", 109, 45.0f);
            GrowLevel.NegCells = 0;
            GrowLevel.PosCells = 200;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 0;
            GrowLevel.MinPosCellsSize = 20;
            GrowLevel.MaxPosCellsSize = 90;
            GrowLevel.SetupGameRules(0.7f, GameRules.PERCENTAGE, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
            #region level 14
            GrowLevel = new LevelData("Crusher", "Find and collect the vitamin cells", 3, 30.0f);
            GrowLevel.NegCells = 30;
            GrowLevel.PosCells = 30;
            GrowLevel.VirCells = 0;
            GrowLevel.MinPosCellsSize = 5;
            GrowLevel.MaxPosCellsSize = 7;
            GrowLevel.MinNegCellsSize = 5;
            GrowLevel.MaxNegCellsSize = 7;
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 15, new Vector2(1600, -1060), Vector2.Zero, true));
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 15, new Vector2(1600, 860), Vector2.Zero, true));
            GrowLevel.Manuals.Add(new Cell(CellType.Vit, 15, new Vector2(-1600, -1060), Vector2.Zero, true));
            hm = 15;
            // Builds two columns of 30 cells each, for c from -15 to 14. They sit 61 units apart
            // (y from -915 to 854) at x = ±1480, and the two columns move toward each other at 2
            // units.
            for (int c = -hm; c < hm; c++)
            {
                // C#'s % keeps the sign, so odd negative c gives -1 and takes the else branch.
                // Even rows are Pos on the left, and the right column swaps types, so each row
                // pairs a Pos cell with a Neg cell.
                if (c % 2 == 0)
                    GrowLevel.Manuals.Add(new Cell(CellType.Pos, 30f, new Vector2(-1480f, c * 61f), new Vector2(2f, 0f),
                        false));
                else
                    GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30f, new Vector2(-1480f, c * 61f), new Vector2(2f, 0f),
                        false));
            }
            for (int c = -hm; c < hm; c++)
            {
                if (c % 2 == 0)
                    GrowLevel.Manuals.Add(new Cell(CellType.Neg, 30f, new Vector2(1480f, c * 61f), new Vector2(-2f, 0f),
                        false));
                else
                    GrowLevel.Manuals.Add(new Cell(CellType.Pos, 30f, new Vector2(1480f, c * 61f), new Vector2(-2f, 0f),
                        false));

            }
            // COLLECTIONPLAYER here counts collection cells among the Manuals list, which includes
            // the three Vit cells marked true. Losing any collection cell fails the level through
            // CheckLoseState.
            GrowLevel.SetupGameRules(0.5f, GameRules.COLLECTIONPLAYER, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion 
            #region level 15
            GrowLevel = new LevelData("Gluttony", "Consume everything", 109, 40f);
            GrowLevel.NegCells = 100;
            GrowLevel.PosCells = 250;
            GrowLevel.VirCells = 0;
            GrowLevel.VitCells = 10;
            GrowLevel.MinPosCellsSize = 20;
            GrowLevel.MaxPosCellsSize = 100;
            GrowLevel.MinNegCellsSize = 10;
            GrowLevel.MaxNegCellsSize = 70;
            GrowLevel.SetupGameRules(1.0f, GameRules.PERCENTAGE, Vector2.Zero);
            GrowLevels.Add(GrowLevel);
            #endregion
        }

        /// <summary>
        /// Adds 15 levels for the VIRAL set. Several place Vir cells by hand, and the rest spawn
        /// them by count with size ranges.
        /// </summary>
        private void BuildViralLevels()
        {
            LevelData VirusLevel;
            #region level 1
            VirusLevel = new LevelData("Press (A) to Move", "Expend mass to push you around and eat the smaller cells", 1, 60f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 0;
            VirusLevel.VirCells = 0;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 50;
            VirusLevel.MinVirCellsSize = 20;
            VirusLevel.MaxVirCellsSize = 30;
            VirusLevel.Manuals.Add(new Cell(CellType.Pos, 30, new Vector2(-200, 0f), Vector2.Zero, true));
            VirusLevel.Manuals.Add(new Cell(CellType.Pos, 30, new Vector2(200, 0f), Vector2.Zero, true));
            VirusLevel.Manuals.Add(new Cell(CellType.Pos, 30, new Vector2(0, 200), Vector2.Zero, true));
            VirusLevel.SetupGameRules(0f, GameRules.COLLECTIONPLAYER, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 2
            VirusLevel = new LevelData("AI", "Some cells can think", 2, 60f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 0;
            VirusLevel.VirCells = 0;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 5;
            VirusLevel.MaxPosCellsSize = 40;
            VirusLevel.MinVirCellsSize = 20;
            VirusLevel.MaxVirCellsSize = 30;
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 40, new Vector2(200, 0f), Vector2.Zero, true));
            // The third SetupGameRules argument is not zero here, unlike the other viral levels.
            VirusLevel.SetupGameRules(0.15f, GameRules.COLLECTIONPLAYER, new Vector2(-200, 0));
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 3
            VirusLevel = new LevelData("Preservation", "Some cells try to live and grow like you do", 3, 60f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 0;
            VirusLevel.VirCells = 0;
            VirusLevel.VitCells = 0;
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(-300, 0f), Vector2.Zero, true));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 30, new Vector2(300, 0f), Vector2.Zero, true));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 40, new Vector2(0, 300), Vector2.Zero, true));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 50, new Vector2(0, -300), Vector2.Zero, true));
            // COLLECTIONANYONE counts the player's absorptions and the cells lost elsewhere
            // together. The level is won once both add up to GetCollectionCellCount, so these
            // cells can never cause a CANNOTCOLLECTALL failure.
            VirusLevel.SetupGameRules(0.15f, GameRules.COLLECTIONANYONE, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 5
            VirusLevel = new LevelData("Don't Be Reckless", "Viral cells are, and sometimes kill themselves", 3, 60f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 40;
            VirusLevel.VirCells = 0;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 25;
            VirusLevel.MaxPosCellsSize = 80;
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 30, new Vector2(-300, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 30, new Vector2(300, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 30, new Vector2(0, 300), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 30, new Vector2(0, -300), Vector2.Zero));
            VirusLevel.SetupGameRules(0.15f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 6
            VirusLevel = new LevelData("Zoom Camera", "Use the Dpad to zoom the camera", 4, 25f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 80;
            VirusLevel.VirCells = 6;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 50;
            VirusLevel.MinVirCellsSize = 10;
            VirusLevel.MaxVirCellsSize = 20;
            VirusLevel.SetupGameRules(0.15f, GameRules.PERCENTAGE, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 7
            VirusLevel = new LevelData("Not Worth It", "Chasing a Viral cell can waste a lot of mass", 35, 50f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 60;
            VirusLevel.VirCells = 0;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 20;
            VirusLevel.MaxPosCellsSize = 60;
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(-200, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(200, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(0, 200), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(-500, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(500, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(0, 500), Vector2.Zero));
            VirusLevel.SetupGameRules(0.1f, GameRules.PERCENTAGE, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 8
            VirusLevel = new LevelData("Bend Time", "Use the Bumpers to speed up and slow down time.", 5, 25f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 40;
            VirusLevel.VirCells = 0;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 50;
            VirusLevel.MinVirCellsSize = 20;
            VirusLevel.MaxVirCellsSize = 30;
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(-100, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(100, 0f), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(0, -100), Vector2.Zero));
            VirusLevel.Manuals.Add(new Cell(CellType.Vir, 20, new Vector2(0, 100), Vector2.Zero));
            VirusLevel.SetupGameRules(0.2f, GameRules.PERCENTAGE, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 9
            VirusLevel = new LevelData("Slow Time", "Use the Bumpers, it really does help", 3, 40f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 60;
            VirusLevel.VirCells = 6;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 60;
            VirusLevel.MinVirCellsSize = 10;
            VirusLevel.MaxVirCellsSize = 20;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 10
            VirusLevel = new LevelData("Prediction", "Try to predict the cells paths", 6, 50f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 60;
            VirusLevel.VirCells = 6;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 80;
            VirusLevel.MinVirCellsSize = 10;
            VirusLevel.MaxVirCellsSize = 20;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 11
            VirusLevel = new LevelData("Chaos", "Move quickly, move carefully", 30, 45f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 40;
            VirusLevel.VirCells = 15;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 30;
            VirusLevel.MaxPosCellsSize = 90;
            VirusLevel.MinVirCellsSize = 10;
            VirusLevel.MaxVirCellsSize = 20;
            VirusLevel.MinNegCellsSize = 10;
            VirusLevel.MaxNegCellsSize = 100;
            VirusLevel.SetupGameRules(0.2f, GameRules.PERCENTAGE, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 12
            VirusLevel = new LevelData("Survive", "It's a cell eat cell world", 7, 30f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 0;
            VirusLevel.VirCells = 15;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 100;
            VirusLevel.MinVirCellsSize = 10;
            VirusLevel.MaxVirCellsSize = 20;
            VirusLevel.MinNegCellsSize = 10;
            VirusLevel.MaxNegCellsSize = 100;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 13
            VirusLevel = new LevelData("Mad Ecosystem", "Viral Cells start little, but grow big quickly", 30, 35f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 30;
            VirusLevel.VirCells = 20;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 100;
            VirusLevel.MinVirCellsSize = 5;
            VirusLevel.MaxVirCellsSize = 10;
            VirusLevel.MinNegCellsSize = 10;
            VirusLevel.MaxNegCellsSize = 100;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 14
            VirusLevel = new LevelData("Rebound", "Bouncing off a wall is efficient", 8, 62f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 20;
            VirusLevel.VirCells = 10;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 100;
            VirusLevel.MinVirCellsSize = 20;
            VirusLevel.MaxVirCellsSize = 30;
            VirusLevel.MinNegCellsSize = 10;
            VirusLevel.MaxNegCellsSize = 100;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 15
            VirusLevel = new LevelData("First in, First Served", "Zoom in and Bend time with reckless abandon", 3, 40f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 50;
            VirusLevel.VirCells = 10;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 90;
            VirusLevel.MinVirCellsSize = 15;
            VirusLevel.MaxVirCellsSize = 25;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
            #region level 16
            VirusLevel = new LevelData("Theif", "Two cells touching, can make one edible...", 9, 35f);
            VirusLevel.NegCells = 0;
            VirusLevel.PosCells = 60;
            VirusLevel.VirCells = 9;
            VirusLevel.VitCells = 0;
            VirusLevel.MinPosCellsSize = 10;
            VirusLevel.MaxPosCellsSize = 100;
            VirusLevel.MinVirCellsSize = 20;
            VirusLevel.MaxVirCellsSize = 30;
            VirusLevel.MinNegCellsSize = 10;
            VirusLevel.MaxNegCellsSize = 100;
            VirusLevel.SetupGameRules(0f, GameRules.BIGGEST, Vector2.Zero);
            VirLevels.Add(VirusLevel);
            #endregion
        }

        /// <summary>
        /// Resets and rebuilds the current level. It is used for the first start, for the hold-BACK
        /// restart and by NextLevel. The steps run in order: clear cells, spawn the player, reseed,
        /// generate gravity fields, then BuildLevel.
        /// </summary>
        public void StartLevel()
        {
            Main.GET.dontDoUpdateHelp1Frame = 50;
            // CellManager is reloaded before its cells are cleared and the player cell is spawned.
            CellManager.GET.LoadContent();
            HintTime = 0;
            Main.GET.ZoomScaleMod = 1f;
            Main.GET.TimeScaleMod = 1f;
            HasWon = false;
            // State becomes PLAYING before any cells are spawned, so win and lose checks that run
            // while cells are being added see an active level.
            State = GameState.PLAYING;
            CellManager.GET.ClearCells();
            CellManager.GET.SpawnPlayerCell();
            // Reseeds the shared generator with the level's seed after the player spawns and
            // before the gravity fields and BuildLevel run. Every random draw those steps make
            // from it then repeats on each attempt at the same level.
            PeldezaMath.Rand.Reinitialise(GetCurrentLevel.Seed);
            // generate gravity cells and orbit
            for (int c = 0; c < GetCurrentLevel.Gravitys.Count; c++)
            {
                // Each gravity part of the level spawns its own gravity cell and ring of orbiting
                // cells. The gravity levels built here have exactly one part each.
                CreateGravityWithField(GetCurrentLevel.Gravitys[c].GravitySize, 
                    GetCurrentLevel.Gravitys[c].GravityPos, 
                    GetCurrentLevel.Gravitys[c].AmountToSpawn,
                    GetCurrentLevel.Gravitys[c].MinDist,
                    GetCurrentLevel.Gravitys[c].MaxDist,
                    GetCurrentLevel.Gravitys[c].AverageSize);
            }
            // generate other cells
            CellManager.GET.BuildLevel(GetCurrentLevel, GetCurrentLevel.CellQuantity, 0.1f);
            // Redraws the background for the level's bounds shape, which is circular on every
            // gravity level.
            PlayfieldRender.GET.ResetBackground(GetCurrentLevel.BoundsType);
            // Resets the level's mass bookkeeping after all cells exist. Then both collection
            // counters and HintTime are zeroed for the new attempt.
            GetCurrentLevel.ResetLevelMasses();
            CollectedByPlayer = 0;
            CollectionCellsDestroyed = 0;
            HintTime = 0;
            // Picks one of four songs by the level index. For example, index 5 gives 5 % 4 = 1.
            Main.GET.FadeToNewSong(CurrentLevel%4);
            Main.GET.PlayStartLevelNoise();
            // On the first start ever, the flag is set and saved to the patch save file, and the
            // help menu opens over the level.
            if (PlayerProgress.HasViewedHelp == false)
            {
                GET.PlayerProgress.HasViewedHelp = true;
                g_SaveManager.GET.Save(new SaveTask(GET.PlayerProgress.Save1p5), FactGame2.Progress.Patch1p5SaveFileName, true);
                Main.GET.GameplayState = GameMenuState.HELP;
            }
            // Forces a full garbage collection after the old cells are cleared and the new level
            // is built.
            GC.Collect();
        }

        /// <summary>
        /// Spawns a gravity cell at GravityPos and then AmountToSpawn Pos cells around it at random
        /// distances from MinDist to MaxDist. Each Pos cell gets a starting velocity from a
        /// squared-distance falloff scaled by ForceConstantForOrbitKick and divided by 12.
        /// </summary>
        public void CreateGravityWithField(float GravitySize, Vector2 GravityPos, int AmountToSpawn, float MinDist, float MaxDist, float AverageSize)
        {
            // spawn gravity cells around the gravity cell to make it all epic like. then spawn a cell.
            #region gravity cell start orbit
            if (CellManager.GET.GravityCells.Count == 0)
            {
                // The first gravity cell is added with no velocity and acts as the fixed centre.
                CellManager.GET.AddCell(CellType.Grav, GravitySize, GravityPos, Vector2.Zero);
            }
            else
            {
                // Math.Tan is evaluated each time and only used as a constant factor on the kick
                // size.
                double mass = System.Math.Tan(45.0f);
                double angle = PeldezaMath.RadianGetAngle(GravityPos);
                // The line runs from GravityPos to the origin, so its squared length sets how
                // strong the kick is.
                Vector2Double line = new Vector2Double(-GravityPos);
                double distance = line.LengthSquared();
                double kickDuration = ForceConstantForOrbitKickGrav;
                // The falloff window is 512 * 512 * 16 = 4,194,304 in squared units, the same as a
                // distance of 2048.
                double maxDistance = 512 * 512 * 16;
                double deflectionOffsetO = PeldezaMath.SlowLerp(maxDistance, distance);
                // Computes 1 - SlowLerp(...) over that window, so the result changes with the
                // squared distance and is used as a weight on the line vector.
                deflectionOffsetO = (deflectionOffsetO - 1) * -1;
                Vector2Double deflectionOffset = (line * deflectionOffsetO);
                deflectionOffset *= kickDuration;

                deflectionOffset *= mass;
                // Keeps only the size of the scaled vector. The direction is replaced by the angle
                // read from GravityPos with RadianGetAngle.
                deflectionOffset = PeldezaMath.RadianGetOffset(angle, deflectionOffset.Length());
                CellManager.GET.AddCell(CellType.Grav, GravitySize, GravityPos, Vector2.Zero);
                // Relies on AddCell appending the new gravity cell to the end of GravityCells. Its
                // velocity gets the extra factor 1.3205 / 12.
                CellManager.GET.GravityCells[CellManager.GET.GravityCells.Count - 1].Bod.LinearVelocity =
                    deflectionOffset.ToVector2() * 1.3205f / 12f;
            }
            #endregion 
            // Caps the attempts, so a field where TryAddCell keeps failing cannot loop forever.
            // After 100,001 tries the loop stops, even if fewer cells than AmountToSpawn were
            // placed.
            int failSafe = 0;
            // The counter i only advances when a cell is actually added, so rejected positions are
            // retried with new random draws.
            for (int i = 0; i < AmountToSpawn; )
            {

                double distance = PeldezaMath.RandomFloat(MinDist, MaxDist);
                double velAngle = PeldezaMath.RandomAngleRadians();
                // The random distance and angle give an offset from the gravity cell. The new cell
                // is placed at GravityPos plus this offset.
                Vector2Double velDistance = PeldezaMath.RadianGetOffset(velAngle, distance);
                double mass = System.Math.Tan(45.0f);
                double angle = PeldezaMath.RadianGetAngle(velDistance);
                // The line here is GravityPos minus the offset, and its squared length feeds the
                // same falloff and kick factor as the gravity-cell branch above.
                Vector2Double line = new Vector2Double(GravityPos - velDistance.ToVector2());
                double distance1 = line.LengthSquared();
                double kickDuration = ForceConstantForOrbitKick;
                double maxDistance = 512 * 512 * 16;
                double deflectionOffsetO = PeldezaMath.SlowLerp(maxDistance, distance1);
                deflectionOffsetO = (deflectionOffsetO - 1) * -1;
                Vector2Double deflectionOffset = (line * deflectionOffsetO);
                deflectionOffset *= kickDuration;

                deflectionOffset *= mass;
                // The velocity direction comes from the offset's own angle, and its size comes
                // from the falloff-weighted line.
                deflectionOffset = PeldezaMath.RadianGetOffset(angle, deflectionOffset.Length());
                // Sizes vary from a third of AverageSize up to three times it. For example, an
                // average of 35 gives sizes from about 11.7 to 105.
                float RandomSize = PeldezaMath.RandomFloat(AverageSize / 3, AverageSize * 3);
                if (CellManager.GET.TryAddCell(CellType.Pos, velDistance.ToVector2() + GravityPos, RandomSize, RandomSize / 10))
                {

                    // Relies on TryAddCell appending the new cell to the end of GameCells when it
                    // returns true. The velocity is the computed offset divided by 12.
                    CellManager.GET.GameCells[CellManager.GET.GameCells.Count - 1].Bod.LinearVelocity =
                        deflectionOffset.ToVector2() / 12f;
                    i++;
                }
                failSafe++;
                if (failSafe > 100000)
                    // loop. may be set up for fail ..
                    break;
            }
        }

        /// <summary>
        /// Does nothing on index 14, the last level of every set. Otherwise it counts the pass,
        /// moves to the next index, saves progress, and restarts with the new level.
        /// </summary>
        public void NextLevel()
        {
            if (CurrentLevel == 14)
                return;
            Main.TimesPassedLevel++;
            CurrentLevel++;
            // The save is requested after CurrentLevel has moved up, so the stored index for the
            // current set is the level about to start.
            g_SaveManager.GET.Save(new SaveTask(PlayerProgress.Save), FactGame2.Progress.XboxSaveFileName(), true);
            StartLevel();
        }

        /// <summary>
        /// Handles the hold-BACK restart, advances the hint timer, and on a won level waits for A
        /// to move on or to open the purchase screen.
        /// </summary>
        public void Update(GameTime in_GameTime)
        {
            // The restart timer only counts once the hint has fully faded. Releasing BACK resets
            // it, and while the hint is still showing the timer keeps its last value.
            if (HintTime > FadeGone)
            {
                if (g_Controller.GET.IsButtonHeld(Button.BACK))
                    CurrentTimeToRestartLevel += in_GameTime.GetElapsedSeconds();
                else
                    CurrentTimeToRestartLevel = 0f;
            }
            // StartLevel sets HintTime back to 0, so after a restart the timer stays frozen until
            // the new hint has faded again.
            if (CurrentTimeToRestartLevel > TimeToRestartLevel)
            {
                CurrentTimeToRestartLevel = 0f;
                GameManager.GET.StartLevel();
            }
            if (HintTime < FadeGone)
            {
                // Scaled by Main.GET.TimeScale, so speeding up or slowing down time also speeds or
                // slows the hint fade.
                HintTime += in_GameTime.GetElapsedSeconds() * Main.GET.TimeScale;
                // skip fade in of level hint
                if (HintTime < GameManager.FadeOut
                    && HintTime > GameManager.FadeIn
                    && g_Controller.GET.IsButtonHeld(Button.A)
                    && HintTime > 1.2f)
                {
                    HintTime = FadeOut;
                    Main.GET.MenuMove.Play();
                }
            }
            switch (State)
            {
                #region playing state
                case GameState.PLAYING:
                    break;
                #endregion
                #region waiting for player input
                // A won level does nothing until A is pressed. On trial level index 3, A opens the
                // marketplace instead of continuing.
                case GameState.WON:
                    if (g_Constants.GetIsTrial)
                    {
                        #region if trial
                        if (CurrentLevel == 3)
                        {
                            if (g_Controller.GET.IsButtonDown(Button.A))
                            {
                                // do try marketplace
                                Main.GET.OpenMarketplace();
                            }
                        } else if (g_Controller.GET.IsButtonDown(Button.A))
                        {
                            // In trial mode every won level except index 3 continues normally. At
                            // index 14, NextLevel ignores the press.
                            GameManager.GET.NextLevel();
                        }
                        #endregion if trial
                    }
                    else if (g_Controller.GET.IsButtonDown(Button.A))
                    {
                        GameManager.GET.NextLevel();
                    }
                    break;
                #endregion waiting for player input
                #region state all input has validated player death
                // The failure states take no input here. The player leaves them only through the
                // hold-BACK restart above.
                case GameState.CANNOTCOLLECTALL:
                case GameState.GRAVITYWELLTOOLARGE:
                case GameState.DEAD:
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Works out the level-text alpha from HintTime, then draws the message for the current
        /// State. While playing, it also draws the level title block and the collection counter
        /// when the rule uses one.
        /// </summary>
        public void Render(GameTime in_GameTime)
        {
            #region fade level hint text depending on time thingy
            // The checks run from the latest phase back to the earliest, so each range of HintTime
            // matches exactly one branch.
            if (HintTime >= FadeGone)
                LevelStartTextAlpha = 0;
            else if (HintTime >= FadeOut)
            {
                // Takes one minus SlowLerp over the 3-second window (11 - 8), measured from
                // FadeOut. For example, HintTime 9.5 passes 3 and 1.5.
                LevelStartTextAlpha = (PeldezaMath.SlowLerp(FadeGone - FadeOut, HintTime - FadeOut) - 1) * -1;
            }
            else if (HintTime >= FadeIn)
                LevelStartTextAlpha = 1;
            else
                LevelStartTextAlpha = PeldezaMath.SlowLerp(FadeIn, HintTime);
            // Turns the 0 to 1 alpha into a byte alpha channel, so 1 gives 255 and 0.5 gives 127.
            Color TextColour = new Color(200, 230, 255, (int)(byte)(255 * LevelStartTextAlpha));
            #endregion
            #region render game specific hint text.
            switch (State)
            {
                case GameState.DEAD:
                    // Failure text is hidden while the game is paused, like every other state
                    // message in this switch.
                    if (Main.GET.GameplayState != GameMenuState.PAUSED)
                    {
                        g_Camera2D.RenderTextCentered(CellDestroyedString,
                            LevelNameTextPosition, 1, Color.Red);
                        g_Camera2D.RenderTextCentered(FailHint,
                            HintTextPosition, 0.5f, Color.Orange);
                    }
                    break;
                case GameState.CANNOTCOLLECTALL:
                    if (Main.GET.GameplayState != GameMenuState.PAUSED)
                    {
                        g_Camera2D.RenderTextCentered(CannotCollectString,
                            LevelNameTextPosition, 1, Color.Red);
                        g_Camera2D.RenderTextCentered(FailHint,
                            HintTextPosition, 0.5f, Color.Orange);
                    }
                    break;
                // Trial mode shows the purchase screen after level index 3 and the normal
                // completion text elsewhere. The full game shows the set-complete text on index 14
                // instead of the continue prompt.
                case GameState.WON:
                    if (g_Constants.GetIsTrial)
                    {
                        // show special level completion text
                        if (CurrentLevel == 3)
                        {
                            if (Main.GET.GameplayState != GameMenuState.PAUSED)
                            {
                                g_Camera2D.RenderTextCentered(EndOfTrialString,
                                    LevelNameTextPosition, 1, Color.Red);
                                g_Camera2D.RenderTextCentered(EndOfTrialDescString,
                                    HintTextPosition, 0.5f, Color.Orange);
                                g_Camera2D.RenderTextCentered(EndOfTrialDescString1,
                                    HintTextPosition + new Vector2(0f, 50f), 0.5f, Color.Orange);
                                g_Camera2D.RenderTextCentered(EndOfTrialDescString2,
                                    HintTextPosition + new Vector2(0f, 100f), 0.5f, Color.Orange);
                                g_Camera2D.RenderTextCentered(PressXToBuy,
                                    PressToContinuePosition, 0.75f, Color.Orange);
                            }
                        }
                        else
                        {
                            // awesome. 
                            if (Main.GET.GameplayState != GameMenuState.PAUSED)
                            {
                                g_Camera2D.RenderTextCentered(TapToContinueString,
                                    HintTextPosition, 0.5f, Color.GreenYellow);
                                g_Camera2D.RenderTextCentered(WinnerString,
                                    LevelNameTextPosition, 1, Color.Green);
                            }
                        }
                    }
                    else
                    {
                        if (Main.GET.GameplayState != GameMenuState.PAUSED)
                        {
                            // Matches NextLevel, which returns at index 14, so the last level
                            // shows no "Press A" prompt.
                            if (CurrentLevel==14)
                            {
                                g_Camera2D.RenderTextCentered(Winner9String,
                                LevelNameTextPosition, 1, Color.Khaki);
                                g_Camera2D.RenderTextCentered(Winner9StringDesc,
                                    HintTextPosition, 0.5f, Color.Lavender);
                            }
                            else
                            {
                                g_Camera2D.RenderTextCentered(TapToContinueString,
                                    HintTextPosition, 0.5f, Color.GreenYellow);
                                g_Camera2D.RenderTextCentered(WinnerString,
                                    LevelNameTextPosition, 1, Color.Green);
                            }
                        }
                    }
                    break;
                #region playing
                // The title, description and level number are drawn only while the fade alpha is
                // above zero. The collection counter below is drawn for the whole attempt.
                case GameState.PLAYING:
                    // fade hint text in
                    if (LevelStartTextAlpha != 0)
                    {
                        g_Camera2D.RenderTextCentered(GetCurrentLevel.Name,
                                NewTapToContinuePos, 1, TextColour);
                        g_Camera2D.RenderTextCentered(GetCurrentLevel.Description,
                                PressToContinuePosition, 0.5f, TextColour);
                        // Clears the builder and writes "Level " followed by the one-based number,
                        // so CurrentLevel 0 shows as "Level 1".
                        LevelNumberStringBuilder.Remove(0, LevelNumberStringBuilder.Length);
                        LevelNumberStringBuilder.Append(LevelNumberStringBuilder);
                        LevelNumberStringBuilder.Append(LevelString);
                        LevelNumberStringBuilder.Append(CurrentLevel + 1);
                        g_Camera2D.RenderTextCentered(LevelNumberStringBuilder,
                                LevelNumberTextPosition, 0.5f, TextColour);
                    }
                    #endregion
                    // show ammounts collected
                    #region collection hint text
                    if (GetCurrentLevel.Rule == GameRules.COLLECTIONPLAYER)
                    {
                        // Shows only the player's own absorptions against the level's collection
                        // total.
                        CollectedCellStringBuilder.Remove(0, CollectedCellStringBuilder.Length);
                        CollectedCellStringBuilder.Append(GetCollectedByPlayer);
                        CollectedCellStringBuilder.Append(DividerString);
                        CollectedCellStringBuilder.Append(GetCurrentLevel.GetCollectionCellCount);
                        CollectedCellStringBuilder.Append(CollectionHintString);
                        g_Camera2D.RenderTextCentered(CollectedCellStringBuilder,
                            CollectionTextPosition,
                            0.5f,
                            Color.Aqua);
                    }
                    if (GetCurrentLevel.Rule == GameRules.COLLECTIONANYONE)
                    {
                        CollectedCellStringBuilder.Remove(0, CollectedCellStringBuilder.Length);
                        // Adds the lost cells to the player's count, matching the COLLECTIONANYONE
                        // win test in CheckWinState.
                        CollectedCellStringBuilder.Append(GetCollectedByPlayer + GetCollectionCellsDestroyed);
                        CollectedCellStringBuilder.Append(DividerString);
                        CollectedCellStringBuilder.Append(GetCurrentLevel.GetCollectionCellCount);
                        CollectedCellStringBuilder.Append(CollectionHintString);
                        g_Camera2D.RenderTextCentered(CollectedCellStringBuilder,
                            CollectionTextPosition,
                            0.5f,
                            Color.LavenderBlush);
                    }
                    break;
                    #endregion
            }
            #endregion
        }

        /// <summary>
        /// Runs only while PLAYING, so a level that is already won or failed is never judged again.
        /// Each rule that passes sets WON, runs the trial save and plays the pass sound.
        /// </summary>
        public void CheckWinState()
        {
            if (State != GameState.PLAYING)
                return;
            float playerRadius = CellManager.GET.PlayerCell.Radius;
            // Starts at 0, so if no cell other than the player is found, any positive player
            // radius counts as largest.
            float highestRadius = 0;
            // could set up an if method for all the different types of win
            switch (GetCurrentLevel.Rule)
            {
                #region second biggest wins
                case GameRules.SECONDBIGGEST:
                    for (int c = 0; c < CellManager.GET.GameCells.Count; c++)
                    {
                        // Scans GameCells only. It skips the player and any Grav-typed entry, so
                        // gravity cells do not block this rule.
                        if(CellManager.GET.GameCells[c].MyType != CellType.Player
                            && CellManager.GET.GameCells[c].Radius > highestRadius
                            && CellManager.GET.GameCells[c].MyType != CellType.Grav)
                        {
                            highestRadius = CellManager.GET.GameCells[c].Radius;
                        }
                    }
                    // Uses a strict comparison, so a tie does not win. For example, a player
                    // radius of 40 against a largest rival of 38 wins, but 38 against 38 does not.
                    if (playerRadius > highestRadius)
                    {
                        State = GameState.WON;
                        SaveGameAtPassLevel();
                        Main.GET.SoundLevelPass.Play();
                        return;
                    }
                    break;
                #endregion
                #region biggest wins
                case GameRules.BIGGEST:
                    for (int c = 0; c < CellManager.GET.GameCells.Count; c++)
                    {
                        // Same scan without the Grav exclusion, so every non-player cell in
                        // GameCells, including gravity cells, has to be outgrown.
                        if(CellManager.GET.GameCells[c].MyType != CellType.Player
                            && CellManager.GET.GameCells[c].Radius > highestRadius)
                        {
                            highestRadius = CellManager.GET.GameCells[c].Radius;
                        }
                    }
                    if (playerRadius > highestRadius)
                    {
                        State = GameState.WON;
                        SaveGameAtPassLevel();
                        Main.GET.SoundLevelPass.Play();
                        return;
                    }
                    break;
                #endregion
                #region mass is higher
                case GameRules.PERCENTAGE:
                    // Compares the player body's physics mass with the level's winning amount, not
                    // its radius.
                    if (CellManager.GET.PlayerCell.Bod.Mass > GetCurrentLevel.GetWinningMassQuant)
                    {
                        State = GameState.WON;
                        SaveGameAtPassLevel();
                        Main.GET.SoundLevelPass.Play();
                        return;
                    }
                    break;
                #endregion
                #region should have collected all special cells
                case GameRules.COLLECTIONPLAYER:
                    // Needs exact equality with the level's collection count, so the level is won
                    // at the moment the last collection cell is absorbed.
                    if (GetCollectedByPlayer == GetCurrentLevel.GetCollectionCellCount)
                    {
                        State = GameState.WON;
                        SaveGameAtPassLevel();
                        Main.GET.SoundLevelPass.Play();
                        return;
                    }
                    break;
                #endregion
                #region should have collected all special cells
                case GameRules.COLLECTIONANYONE:
                    // Counts cells absorbed by the player and cells lost elsewhere alike. For
                    // example, 2 absorbed plus 1 lost on a 3-cell level wins.
                    if (GetCollectionCellsDestroyed + GetCollectedByPlayer == GetCurrentLevel.GetCollectionCellCount)
                    {
                        State = GameState.WON;
                        SaveGameAtPassLevel();
                        Main.GET.SoundLevelPass.Play();
                        return;
                    }
                    break;
                #endregion
            }
            
        }
        
        /// <summary>
        /// Only in trial mode and below index 4. It requests a save while CurrentLevel is one
        /// higher, then restores it, so the level on screen does not change. The full game saves in
        /// NextLevel instead.
        /// </summary>
        public void SaveGameAtPassLevel()
        {
            if (g_Constants.GetIsTrial && CurrentLevel < 4)
            {
                CurrentLevel++;
                g_SaveManager.GET.Save(new SaveTask(PlayerProgress.Save), FactGame2.Progress.XboxSaveFileName(), true);
                CurrentLevel--;
            }
        }

        /// <summary>
        /// Judges failure for PLAYING and for the two non-death failure states. A player whose
        /// radius has dropped below 4 dies, and on COLLECTIONPLAYER levels any lost collection cell
        /// gives CANNOTCOLLECTALL.
        /// </summary>
        public void CheckLoseState()
        {
            if (State == GameState.WON)
                return;
            // A won level is never failed. DEAD, and any other state not listed here, returns at
            // once, so a death is final until the level restarts.
            if (State != GameState.PLAYING && State != GameState.CANNOTCOLLECTALL
                && State != GameState.GRAVITYWELLTOOLARGE)
                return;
            if (CellManager.GET.GravityCells.Count > 0)
            {
                float allowedMaxPosMass = GetCurrentLevel.GetRemainingPosMass();
                GameRules Rules = GetCurrentLevel.Rule;
                switch (Rules)
                {
                    case GameRules.BIGGEST:
                        break;
                    case GameRules.SECONDBIGGEST:
                        break;
                    case GameRules.PERCENTAGE:
                        break;
                }
            }

            float playerRadius = CellManager.GET.PlayerCell.Radius;

            float lowestRadius = 999999;
            // Shrinking below radius 4 is death in every rule. It counts the death in
            // Main.TimesDied and returns before the collection check.
            if (playerRadius < 4)
            {
                Main.TimesDied++;
                State = GameState.DEAD;
                return;
            }
            for (int c = 0; c < CellManager.GET.GameCells.Count; c++)
            {
                if (CellManager.GET.GameCells[c].MyType != CellType.Player
                    && CellManager.GET.GameCells[c].Radius < lowestRadius)
                {
                    lowestRadius = CellManager.GET.GameCells[c].Radius;
                }
            }
            // should have collected special cells, and check it hasnt
            switch (GetCurrentLevel.Rule)
            {
                // One lost collection cell is enough to fail this rule, because the player can no
                // longer reach the full count.
                case GameRules.COLLECTIONPLAYER:
                    if (GetCollectionCellsDestroyed > 0)
                    {
                        State = GameState.CANNOTCOLLECTALL;
                        return;
                    }
                    break;
                // Under COLLECTIONANYONE, lost cells still count toward the total, so losing them
                // never fails the level.
                case GameRules.COLLECTIONANYONE:
                    break;
            }
        }
    }
}
