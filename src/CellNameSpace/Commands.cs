using System;
using System.Collections.Generic;

using PerformanceUtility.GameDebugTools;
using NORTALOR.RENDERING_2D;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace CellNameSpace
{
    /// <summary>
    /// Static handlers for the developer console; each matches the DebugCommandExecute signature so
    /// Startup can register it by name.
    /// </summary>
    class Commands
    {
        #region Debug Commands

        /// <summary>
        /// Debug command to check the global mass of the system currently.
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void MassCheck(IDebugCommandHost host, string command, IList<string> arguments)
        {
            float mass = 0;
            for (int i = 0; i < CellManager.GET.GameCells.Count; i++)
            {
                // Neg cells subtract their mass, so the echoed total is a signed balance: a Pos of
                // 5 and a Neg of 3 report 2, not 8.
                if (CellManager.GET.GameCells[i].MyType == CellType.Neg)
                {
                    mass -= CellManager.GET.GameCells[i].Bod.Mass;
                }
                else
                {
                    mass += CellManager.GET.GameCells[i].Bod.Mass;
                }
            }

            host.Echo("GlobalMass is " + mass);
        }

        static public void PlayerMassCheck(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Reads PlayerCell directly, so this needs a player cell to exist when it runs.
            host.Echo("GlobalMass is " + CellManager.GET.PlayerCell.Bod.Mass);
        }

        /// <summary>
        /// Moves the player to a new position.
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void Move(IDebugCommandHost host, string command, IList<string> arguments)
        {
            Vector2 newPos = Vector2.Zero;

            // Any argument count other than two sends the player to the origin rather than
            // reporting an error.
            if (arguments.Count == 2)
            {
                // InvariantCulture keeps '.' as the decimal separator whatever the console's
                // locale; a non-numeric argument throws FormatException out of the handler.
                newPos.X = float.Parse(arguments[0],CultureInfo.InvariantCulture);
                newPos.Y = float.Parse(arguments[1], CultureInfo.InvariantCulture);
            }
            else
            {
                newPos.X = 0;
                newPos.Y = 0;
            }

            host.Echo(String.Format("Player moved to ={0},{1}", newPos.X, newPos.Y));
            // Every cell of type Player is moved, so if more than one exists they all land on the
            // same point.
            for (int i = 0; i < CellManager.GET.GameCells.Count; i++)
            {
                if (CellManager.GET.GameCells[i].MyType == CellType.Player)
                {
                    CellManager.GET.GameCells[i].Bod.position = newPos;
                }
            }
        }

        /// <summary>
        /// Clears all forces
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void RemoveForces(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // We assume that the command is to clear all forces
            for (int i = 0; i < CellManager.GET.GameCells.Count; i++)
            {
                CellManager.GET.GameCells[i].Bod.ResetDynamics();
            }
            host.Echo("All forces have been removed");
        }

        /// <summary>
        /// Goes to the next level
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void NextLevel(IDebugCommandHost host, string command, IList<string> arguments)
        {
            GameManager.GET.NextLevel();
            host.Echo("Moved to next level");
        }

        /// <summary>
        /// Restart the game
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void RestartLevel(IDebugCommandHost host, string command, IList<string> arguments)
        {
            GameManager.GET.StartLevel();
            host.Echo("Restarted level");
        }

        /// <summary>
        /// Gets the count of the current type of cells in the system.
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void GetCount(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // With no arguments the default kind names are appended to the caller's list itself,
            // so the host's argument list comes back holding those six names.
            if (arguments.Count == 0)
            {
                arguments.Add("Pos");
                arguments.Add("Neg");
                arguments.Add("Vir");
                arguments.Add("Grav");
                arguments.Add("Vit");
                arguments.Add("Player");
            }

            for (int s = 0; s < arguments.Count; s++)
            {
                int count = 0;
                for (int i = 0; i < CellManager.GET.GameCells.Count; i++)
                {
                    // Matching is on the enum name, case-insensitive, so "pos", "POS" and "Pos"
                    // all count CellType.Pos; an unknown name just reports a count of 0.
                    if (CellManager.GET.GameCells[i].MyType.ToString().ToLowerInvariant() == arguments[s].ToLowerInvariant())
                    {
                        count++;                        
                    }
                }
                host.Echo("There is " + count + " of type " + arguments[s]);
            }
        }

        /// <summary>
        /// Kills all cells of specified type
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void Kill(IDebugCommandHost host, string command, IList<string> arguments)
        {
            for (int p = 0; p < arguments.Count; p++)
            {
                int count = 0;
                for (int i = 0; i < CellManager.GET.GameCells.Count; i++)
                {
                    if (CellManager.GET.GameCells[i].MyType.ToString().ToLowerInvariant() == arguments[p].ToLowerInvariant())
                    {
                        CellManager.GET.RemoveCell(CellManager.GET.GameCells[i], true);
                        count++;
                        // RemoveCell shrinks GameCells, so the index steps back to revisit the
                        // slot the next cell shifted into; without it every cell after a removed
                        // one would be skipped.
                        i--;
                    }
                }
                host.Echo("Killed " + count + " of type " + arguments[p]);
            }
        }

        /// <summary>
        /// Changes the value of a variable.
        /// </summary>
        /// <param name="host">Debug system to use</param>
        /// <param name="command">Command trigger</param>
        /// <param name="arguments">Parameters of command</param>
        static public void Change(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Only two or three arguments are accepted; anything else echoes the expected format
            // and changes nothing.
            if (arguments.Count != 2 && arguments.Count != 3)
            {
                host.Echo("Expected format of 'Variable' 'Data' OR 'Class' 'Variable' 'Data'");
                return;
            }
            if (arguments.Count == 2)
            {
                // maxzoom and minzoom are handled by name before reflection and compared
                // case-insensitively; other names must match a public field of Main exactly.
                if (arguments[0].ToLowerInvariant() == "maxzoom")
                {
                    Main.GET.MaxZoom = float.Parse(arguments[1],CultureInfo.InvariantCulture);
                    return;
                }
                else if (arguments[0].ToLowerInvariant() == "minzoom")
                {
                    Main.GET.MinZoom = float.Parse(arguments[1], CultureInfo.InvariantCulture);
                    return;
                }

                // GetField finds only public instance or static fields; an unknown name falls
                // through with no echo, and a field that is not float makes SetValue throw.
                System.Reflection.FieldInfo info = typeof(Main).GetField(arguments[0]);
                if (info != null)
                {
                   
                    info.SetValue(Main.GET, float.Parse(arguments[1],CultureInfo.InvariantCulture));
                    return;
                }
            }
            else if (arguments.Count == 3)
            {
                // With three arguments the field is looked up on the named class and set on that
                // class's GET instance.
                Type t = Type.GetType("CellNameSpace." + arguments[0]);
                System.Reflection.FieldInfo info = t.GetField(arguments[1]);
                if (info != null)
                {

                    info.SetValue(t.GetField("GET").GetValue(null), float.Parse(arguments[2], CultureInfo.InvariantCulture));
                }
            }
        }

        static public void Pause(IDebugCommandHost host, string command, IList<string> arguments)
        {
            if (Main.GET.GameplayState == GameMenuState.GAMEPLAY)
            {
                Main.GET.GameplayState = GameMenuState.PAUSED;
                host.Echo("Game paused");
            }
            else if (Main.GET.GameplayState == GameMenuState.PAUSED)
            {
                Main.GET.Resume();
                host.Echo("Game resumed");
            }
        }

        /// <summary>
        /// Registers all commands for the debug system
        /// </summary>
       static public void Startup()
        {
            // Move the player to a new position
            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("Move",
                "Moves the player",
                new DebugCommandExecute(Move));

            // Remove all forces
            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("RemoveForces",
                "Removes all forces",
                new DebugCommandExecute(RemoveForces));

            // Go to the next level
            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("NextLevel",
                "Goes to the next level",
                new DebugCommandExecute(NextLevel));

            // Restart the level
            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("RestartLevel",
                "Restarts the level",
                new DebugCommandExecute(RestartLevel));

            // Kill cell
            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("Kill",
                "Kills anything of a certain type",
                new DebugCommandExecute(Kill));

            // Count cells
            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("Count",
                "Gets the count of a certain type",
                new DebugCommandExecute(GetCount));

            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("Change",
                "Changes a variable",
                new DebugCommandExecute(Change));

            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("Pause",
                "Pauses or unpauses the game",
                new DebugCommandExecute(Pause));

            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("MassCheck",
                "Returns total mass in simulation",
                new DebugCommandExecute(MassCheck));

            Main.GET.debugSystem.DebugCommandUI.RegisterCommand("PlayerMassCheck",
                "Gets the mass of the player",
                new DebugCommandExecute(PlayerMassCheck));

        }
        #endregion
    }
}
