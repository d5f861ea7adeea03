/*
 * Describes one level and tracks its win condition. The constructor sets defaults. The public
 * count and size fields say how many cells of each kind to spawn and how large they are. Manuals
 * and Gravitys hold hand-placed cells and gravity sources. SetupGameRules sets the rule, spawn
 * point and win fraction. ResetLevelMasses then reads the live cells from CellManager.GET to get
 * the total mass and the share of it needed to win. The other methods re-read those live cells on
 * demand.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System;

namespace CellNameSpace
{
    public class LevelData
    {

        /// CONSTRUCTORS ///

        #region Constructors

        public LevelData(string in_Name, string in_Description, int in_Seed, float in_PlayerStartingSize)
        {
            PlayerStartingSize = in_PlayerStartingSize;

            GlobalMass = 0.0f;
            GlobalPosMass = 0.0f;
            GlobalNegMass = 0.0f;

            CollectionCellCount = 0;
            SizePercentToWin = 0;
            WinningMassQuant = 0.0f;

            Description = in_Description;

            BoundsType = BoundryType.Rectangular;

            Name = in_Name;
            Seed = in_Seed;

            PosCells = 0;
            NegCells = 0;
            VirCells = 0;
            VitCells = 0;
            GravCells = 0;
            WinPercent = 0.0f;

            Rule = GameRules.BIGGEST;

            MinPosCellsSize = 10;
            MinNegCellsSize = 10;
            MinVirCellsSize = 10;
            MaxPosCellsSize = 50;
            MaxNegCellsSize = 50;
            MaxVirCellsSize = 50;

            Manuals = new List<Cell>();
        }

        #endregion

        /// PROPERTIES ///

        #region Properties

        public int CellQuantity
        {
            // Adds only the five per-type spawn counts; cells in Manuals and entries in Gravitys
            // are not included.
            get { return PosCells + NegCells + VirCells + VitCells + GravCells; }
        }

        public int GetCollectionCellCount { get { return CollectionCellCount; } }
        public float GetSizePercentToWin { get { return SizePercentToWin; } }

        public float GetGlobalMass { get { return GlobalMass; } }
        public float GetGlobalNegMass { get { return GlobalNegMass; } }
        public float GetGlobalPosMass { get { return GlobalPosMass; } }

        public float GetWinningMassQuant { get { return WinningMassQuant; } }

        #endregion

        /// METHODS ///

        #region Methods

        public void SetupGameRules(float in_MinPercentage, GameRules in_Rule, Vector2 in_PlayerSpawnPosition)
        {
            Rule = in_Rule;

            PlayerSpawnPosition = in_PlayerSpawnPosition;

            // Only values above 1 throw. Rule and PlayerSpawnPosition are already set by the time
            // this check runs.
            if (in_MinPercentage > 1.0f)
                throw new Exception("in_MinPercentage must be between 0 and 1");

            // Adds to CollectionCellCount without clearing it first, so a second call counts the
            // same manual cells again; RecountMustCollectCells instead clears the count and counts
            // the live cells.
            for (int i = 0; i < Manuals.Count; ++i)
            {
                if (Manuals[i].MustBeCollectedByPlayer)
                    CollectionCellCount++;
            }

            WinPercent = in_MinPercentage;
        }

        public void ResetLevelMasses()
        {
            GlobalMass = 0.0f;
            GlobalNegMass = 0.0f;
            GlobalPosMass = 0.0f;

            // GlobalMass is a net sum in which negative cells subtract. Every other type, gravity
            // cells included, adds to both GlobalMass and GlobalPosMass. Example: positive cells
            // of mass 30 and 20 plus a negative cell of 10 give GlobalMass 40, GlobalPosMass 50
            // and GlobalNegMass 10.
            for (int i = 0; i < CellManager.GET.GameCells.Count; ++i)
            {
                // If the cell is a negative cell
                if (CellManager.GET.GameCells[i].MyType == CellType.Neg)
                {
                    GlobalMass -= CellManager.GET.GameCells[i].Bod.Mass;
                    GlobalNegMass += CellManager.GET.GameCells[i].Bod.Mass;
                }
                else
                {
                    GlobalMass += CellManager.GET.GameCells[i].Bod.Mass;
                    GlobalPosMass += CellManager.GET.GameCells[i].Bod.Mass;
                }
            }

            // With WinPercent 0.5, the example above gives WinningMassQuant 20. WinPercent stays 0
            // until SetupGameRules runs, so calling this method earlier yields 0.
            WinningMassQuant = GlobalMass * WinPercent;
        }

        public float GetRemainingPosMass()
        {
            float mass = 0.0f;

            for (int i = 0; i < CellManager.GET.GameCells.Count; ++i)
            {
                // If the cell is neither a negative nor a gravity cell
                if (CellManager.GET.GameCells[i].MyType != CellType.Neg && CellManager.GET.GameCells[i].MyType != CellType.Grav)
                {
                    mass += CellManager.GET.GameCells[i].Bod.Mass;
                }
            }

            return mass;
        }

        public void RecountMustCollectCells()
        {
            // Cleared first, so repeated calls give the current number of live cells that must be
            // collected.
            CollectionCellCount = 0;

            for (int i = 0; i < CellManager.GET.GameCells.Count; ++i)
            {
                if (CellManager.GET.GameCells[i].MustBeCollectedByPlayer)
                    CollectionCellCount++;
            }
        }

        #endregion

        /// FIELDS ///

        #region Fields

        public string Name;
        public string Description;

        public int Seed;

        public BoundryType BoundsType;

        public int PosCells;
        public int NegCells;
        public int VirCells;
        public int VitCells;

        public float WinPercent;
        public float PlayerStartingSize;
        public Vector2 PlayerSpawnPosition;

        public int MinPosCellsSize;
        public int MinNegCellsSize;
        public int MinVirCellsSize;
        public int MaxPosCellsSize;
        public int MaxNegCellsSize;
        public int MaxVirCellsSize;

        public GameRules Rule;

        /// <summary>
        /// Gravity sources to place. GravCells is a separate count and is not taken from this
        /// list's size.
        /// </summary>
        public List<GravityLevelPart> Gravitys = new List<GravityLevelPart>();
        public int GravCells;

        int CollectionCellCount;
        float SizePercentToWin;
        float GlobalMass;
        float GlobalNegMass;
        float GlobalPosMass;
        float WinningMassQuant;

        public List<Cell> Manuals;

        #endregion
    };
}
