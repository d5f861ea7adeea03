/*
 * Sets up two content managers rooted at Content, loads the font list and a white texture, and
 * records a size ratio for each font against the first. Startup must run before GameFont or the
 * lists are read, since they stay null until then.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NORTALOR.OUTPUT;

namespace NORTALOR.CONTENT
{

    /// <summary>
    /// This loads all game files and sprites
    /// Singleton Class
    /// </summary>
    public class g_ContentLoader
    {
        public static ContentManager DebugContent;

        public static ContentManager GeneralContent;

        public static readonly g_ContentLoader GET = new g_ContentLoader();

        public Texture2D WhiteDot;

        public List<SpriteFont> GameFonts;

        public List<Vector2> GameFontSizes;

        public int CurrentFont;

        public SpriteFont GameFont
        { 
            get {
                // CurrentFont must index an entry in GameFonts. Startup adds only one font, so
                // only 0 is valid.
                return this.GameFonts[this.CurrentFont];
            }
        }

        g_ContentLoader() { }

        /// <summary>
        /// Call once before loading content.
        /// </summary>
        public void Startup(System.IServiceProvider in_MyServiceProvider) { 
            
            g_ContentLoader.GeneralContent=new ContentManager(in_MyServiceProvider);
            g_ContentLoader.GeneralContent.RootDirectory="Content";

            g_ContentLoader.DebugContent=new ContentManager(in_MyServiceProvider);
            g_ContentLoader.DebugContent.RootDirectory="Content";
            
            this.GameFonts=new List<SpriteFont>();
            this.GameFonts.Add(g_ContentLoader.GeneralContent.Load<SpriteFont>("Fonts//Normal4"));
            this.GameFontSizes=new List<Vector2>();
            
            // The same sample string is measured for every font, so the ratios compare like with
            // like.
            String sample="iiiiiiaaaaaaeeeeeeiiioooooouuuuujklghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwabcdefghijklmnopqrstss123-      ,'......";
            
            // Normalize the interlining for all the fonts.
            for(Int32 i=0; i<this.GameFonts.Count; i+=1)
            {
                Vector2 fontSize = this.GameFonts[i].MeasureString(sample);
                fontSize.Y=fontSize.Y*15f;
                Vector2 firstFontSize = this.GameFonts[0].MeasureString(sample);
                firstFontSize.Y=firstFontSize.Y*15f;
                // Divides component by component, giving the first font's size over this font's
                // size. Font 0 gets (1,1), and a font that measures twice as wide as font 0 would
                // get an X of 0.5.
                this.GameFontSizes.Add(firstFontSize/fontSize); 
            }

            this.WhiteDot=g_ContentLoader.GeneralContent.Load<Texture2D>("Common//WhiteDot");
            
            
            Log.Write("Content Loader has been started");
        }
    }
}
