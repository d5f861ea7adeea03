/*
 * Keeps the player's current and best scores for three tracks, plus a help-seen flag, and writes
 * or reads them through StreamWriter and StreamReader extension calls. Setting Viral, Pos or Grav
 * raises the matching best value when the new value is higher. Save and Load must keep the same
 * field order, and both also carry the music-mute flag held on Main. Save1p5 and Load1p5 carry
 * only the help flag, and XboxSaveFileName picks a file name for each gamer.
 */
namespace FactGame2
{
    using Microsoft.Xna.Framework.GamerServices;
    using System;
    using System.IO;
    using Microsoft.Xna.Framework.Storage;
    using NORTALOR.OUTPUT;

    public class Progress
    {
        public const string SaveFileName = "Save.txt";

        public const string Patch1p5SaveFileName = "Save1p5.txt"; 

        private int m_Viral;

        private int m_Pos;

        private int m_Grav; 

        public int BestViral;

        public int BestGrav;

        public int BestPos;

        public bool HasViewedHelp;

        /// <summary>
        /// Falls back to Default.txt when no gamer is signed in at the controlling player's index.
        /// Guests get Guest.txt, so all guests share one file.
        /// </summary>
        public static string XboxSaveFileName() {
            SignedInGamer gamer=Gamer.SignedInGamers[NORTALOR.g_Constants.GET.ControllingPlayer];
            if(gamer==null)return "Default.txt";

            if(gamer.IsGuest) { 
                return "Guest.txt";
            }
            return gamer.Gamertag + ".txt";
        }

        public int Viral { 
            get {
                return this.m_Viral;
            } 
            // Setting a lower value never lowers BestViral. The best only ever rises here, or when
            // Load overwrites it.
            set { 
                this.m_Viral=value; if(this.m_Viral>this.BestViral) { 
                    this.BestViral=this.m_Viral;
                }
            } 
        }

        public int Pos { 
            get { 
                return this.m_Pos;
            } 
            set { 
                this.m_Pos=value; if(this.m_Pos>this.BestPos) { 
                    this.BestPos=this.m_Pos;
                }
            } 
        }

        public int Grav { 
            get { 
                return this.m_Grav;
            } 
            set { 
                this.m_Grav=value; if(this.m_Grav>this.BestGrav) { 
                    this.BestGrav=this.m_Grav;
                }
            } 
        }

        public Progress() {
        }

        public string GetViralPercent() {
            // Treats 9 as 100 percent, so a Viral of 3 gives about 33.3 followed by " %". Values
            // above 9 give more than 100.
            return (this.Viral/9f*100f).ToString()+" %";
        }

        public string GetPosPercent() {
            return (this.Pos/9f*100f).ToString()+" %";
        }

        public string GetNegPercent() {
            return (this.Grav/9f*100f).ToString()+" %";
        }

        public void Save1p5(StreamWriter in_W) {
            this.HasViewedHelp.Write<bool>(in_W);
        }

        public void Load1p5(StreamReader in_R) {
            this.HasViewedHelp=this.HasViewedHelp.Read<bool>(in_R);
            // Marks the shared Main object as loaded once the help flag has been read.
            CellNameSpace.Main.GET.HasLoaded=true;
        }

        public void Save(StreamWriter in_W) {
            this.BestViral.Write<int>(in_W);
            this.BestGrav.Write<int>(in_W);
            this.BestPos.Write<int>(in_W);
            CellNameSpace.Main.GET.MuteMusic.Write<bool>(in_W);
        }

        /// <summary>
        /// Must read the same fields in the same order that Save writes them: BestViral, BestGrav,
        /// BestPos, MuteMusic. Only the best values are set, and the current scores keep their
        /// values.
        /// </summary>
        public void Load(StreamReader in_R) {
            this.BestViral=int.MaxValue.Read<int>(in_R);
            this.BestGrav=int.MaxValue.Read<int>(in_R);
            this.BestPos=int.MaxValue.Read<int>(in_R);
            CellNameSpace.Main.GET.MuteMusic=CellNameSpace.Main.GET.MuteMusic.Read<bool>(in_R);
            // Runs after MuteMusic is read, so it acts on the restored flag.
            CellNameSpace.Main.GET.FlipAudioSprite();
        }
    }
}
