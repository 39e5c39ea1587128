/*
 * Keeps a fixed list of point-valued awards, marks one as earned when GetAward gets a matching
 * title, saves the list as awards.xml in the "Options" storage container, and plays an animated
 * pop-up for each newly earned award. Update loads the saved list once a storage device is
 * connected, then advances each pop-up's fade, scale curve and alternating text. Draw renders the
 * pop-ups at the bottom centre of the title-safe area. ShowAwardsScreen pushes a nested screen
 * that lists every award with scrolling, an unlocked count and a point total. LoadContent must run
 * before Update, Draw, Notify or that screen, because they all read the textures, font, curve and
 * sound bank it loads.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;

namespace GameStateManagement
{
    /// <summary>
    /// Built with the ScreenManager whose SpriteBatch, storage device and screen stack it uses; the
    /// constructor fills the default list, so AwardList is usable before any saved file is read.
    /// </summary>
    public class AwardComponent : DrawableGameComponent
    {
        /// <summary>
        /// Scrollable list of all awards shown on top of the current screens; it fades in when
        /// opened and fades out before removing itself.
        /// </summary>
        private class DisplayAwardsScreen : GameScreen
        {
            AwardComponent awardComponent;
            /// <summary>
            /// Scroll offset in pixels, kept at zero or below; lowering it moves every row up.
            /// </summary>
            int YOffset;
            /// <summary>
            /// Row pitch in pixels: the award image height plus a 10-pixel gap, set in LoadContent.
            /// </summary>
            int Height;
            Rectangle safeRect;
            /// <summary>
            /// Tick count at creation; close buttons are ignored until 500 ms later, so a button
            /// still held from the menu does not close the screen at once.
            /// </summary>
            int TimeSinceStart;
            /// <summary>
            /// Current fade level, starting at 0 and eased toward ScreenDestAlpha, which starts at
            /// 1 and becomes 0 once closing begins.
            /// </summary>
            float ScreenAlpha;
            float ScreenDestAlpha = 1f;
            bool nowExiting;
            public DisplayAwardsScreen(AwardComponent a)
            {
                awardComponent = a;
                TimeSinceStart = Environment.TickCount;
                IsPopup = true;
            }
            public override void LoadContent()
            {
                base.LoadContent();
                // Cached once at load; every row and the summary text are laid out inside this
                // title-safe area.
                safeRect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

                Height = awardComponent.awardImg_P1.Height + 10;
                // Both prompts added here are released together in UnloadContent.
                ScreenManager.buttonComponent.AddPrompt("leftthumbstick", "Move", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
                ScreenManager.buttonComponent.AddPrompt("a", "Continue", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            }
            public override void UnloadContent()
            {
                base.UnloadContent();
                ScreenManager.buttonComponent.ReleasePrompts();
            }
            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Fades in by 0.02 and out by 0.03 per update, so opening takes about 50 updates
                // and closing from 1 about 32.
                if (ScreenAlpha < ScreenDestAlpha)
                    ScreenAlpha += 0.02f;
                if (ScreenAlpha > ScreenDestAlpha)
                    ScreenAlpha -= 0.03f;
                // The screen is removed only after alpha drops below 0.05, so the fade-out
                // finishes first.
                if (nowExiting) if (ScreenAlpha < 0.05f) ExitScreen();
                if (!nowExiting)
                {
                    // Every one of the four pads is polled, so any pad can scroll or close; two
                    // pads pushing up together add 6 per update.
                    for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                    {
                        GamePadState gamepad = GamePad.GetState(i);

                        if (gamepad.IsButtonDown(Buttons.LeftThumbstickUp))
                            YOffset += 3;

                        if (gamepad.IsButtonDown(Buttons.LeftThumbstickDown))
                            YOffset -= 3;


                        // Clamps the scroll: the top row cannot move below the top edge, and the
                        // limit below stops once the last row reaches the eighth slot; with 11
                        // awards and a Height of 74 it is -222.
                        if (YOffset > 0)
                            YOffset = 0;

                        if (YOffset < -((awardComponent.AwardList.Count - 8) * Height))
                            YOffset = -((awardComponent.AwardList.Count - 8) * Height);

                        if (Environment.TickCount > TimeSinceStart + 500)
                            if (gamepad.IsButtonDown(Buttons.A) || gamepad.IsButtonDown(Buttons.B) || gamepad.IsButtonDown(Buttons.Back))
                            {
                                // Sets MainMenuALPHA back to 1 on every screen the manager holds,
                                // this one included.
                                foreach (GameScreen gs in ScreenManager.GetScreens())
                                {
                                    gs.MainMenuALPHA = 1f;
                                }
                                // Starts the fade-out; from now on the input block is skipped, so
                                // repeated presses do nothing.
                                nowExiting = true;
                                ScreenDestAlpha = 0f;
                            }
                    }
                }
            }
            public override void Draw(GameTime gameTime)
            {
                base.Draw(gameTime);

                SpriteBatch sb = ScreenManager.SpriteBatch;
                sb.Begin();
                int i = 0;

                // Vertical offset that centres one line of text within the award image height;
                // "ABC123" is measured only to get a line height.
                int offset =(int)( (awardComponent.awardImg_P1.Height/2) - awardComponent.Font.MeasureString("ABC123").Y/2);
                int unlockedCount = 0;
                int totalScore=0;


                // One pass both draws each row and sums the unlocked count and the points of
                // earned awards.
                foreach (Award award in awardComponent.AwardList)
                {
                    if (award.HasGotten)
                    {
                        unlockedCount++;
                        totalScore += award.Points;
                    }
                        

                    // Row top: safe-area top plus the scroll offset plus one Height per earlier
                    // row.
                    int y = safeRect.Y + YOffset + (i * Height);
                    Texture2D image = awardComponent.awardImg_P1;
                    if (!award.HasGotten)
                        image = awardComponent.awardImg_locked;

                    // The row image has its alpha capped at 0.8, while the text can reach the full
                    // screen alpha.
                    sb.Draw(image, new Vector2(safeRect.X, y), doColor(Color.White,0.8f));
                    string title = award.Title;
                    string desc = award.Desc;
                    // GetAward clears Hidden when an award is earned, so only unearned hidden
                    // awards show question marks.
                    if (award.Hidden)
                    {
                        title = "????";
                        desc = "??????";
                    }
                    string gotWhen = "";
                    if (award.HasGotten)
                        gotWhen = "Completed by " + award.GamerWhoGotIt + " on " + award.gotWhen.ToString();
                    // The title is centred on the image; the description and completion line sit
                    // to the right of it, above and below the row centre by offset/1.5.
                    sb.DrawString(awardComponent.Font, title, new Vector2(safeRect.X + 80, y + offset )   ,doColor(Color.White));
                    sb.DrawString(awardComponent.Font,desc, new Vector2(safeRect.X + awardComponent.awardImg_P1.Width + 30,y + 20 - offset/1.5f)   ,doColor(Color.White));
                    sb.DrawString(awardComponent.Font, gotWhen, new Vector2(safeRect.X + awardComponent.awardImg_P1.Width + 30, y + 20 + offset / 1.5f),doColor(Color.White));



                    i++;
                }


                string infoString = "Awardments Unlocked: " + unlockedCount.ToString() + " / " + awardComponent.AwardList.Count.ToString();
                // Right-aligned so the text ends at the right edge of the safe area, on its top
                // line.
                sb.DrawString(awardComponent.Font, infoString, new Vector2(safeRect.X + (safeRect.Width / 1) - awardComponent.Font.MeasureString(infoString).X / 1, safeRect.Top), doColor(Color.Yellow));

                string totalScoreString = "Total a: " + totalScore.ToString() + "a";
                // Uses the width of infoString, so this line starts at the same x as the line
                // above it.
                sb.DrawString(awardComponent.Font, totalScoreString, new Vector2(safeRect.X + (safeRect.Width / 1) - awardComponent.Font.MeasureString(infoString).X / 1, safeRect.Top+40), doColor(Color.Yellow));
                
                sb.End();
            }
            /// <summary>
            /// Applies the current fade level as the alpha, so all text fades with the screen.
            /// </summary>
            Color doColor(Color color)
            {
                return new Color(color, ScreenAlpha);
            }
            /// <summary>
            /// Uses the screen fade level, capped at the given maximum.
            /// </summary>
            Color doColor(Color color,float alpha)
            {
                float A = ScreenAlpha;
                if (A > alpha)
                    A = alpha;

                return new Color(color, A);
            }
        }
        /// <summary>
        /// Animation state of one pop-up: Alpha and curvePosition ease toward their dest values,
        /// TextAlpha swings between the heading and the award title, and KillMe marks it for
        /// removal.
        /// </summary>
        private class AwardPopUp
        {
            public float TextAlpha;
            public float TextDestAlpha;
            public string curTitle;

            public string Title;
            public float scale;
            public float curvePosition;
            public float destCurvePosition;
            public float Alpha;
            public float destAlpha;
            public Texture2D image;
            public int TextChanges;
            public bool KillMe;
        }
        /// <summary>
        /// The public fields are what XmlSerializer writes to and reads from awards.xml.
        /// </summary>
        [Serializable]
        public class Award
        {
            public string Title;
            public string Desc;
            public bool Hidden;
            public bool HasGotten;
            public DateTime gotWhen;
            public string GamerWhoGotIt;
            public int Points;
        }
        /// <summary>
        /// The leading spaces belong to the text, so they are measured and centred with it.
        /// </summary>
        string AwardTitle = "       Awardment Unlocked!";
        public Texture2D awardImg_P1;
        public Texture2D awardImg_P2;
        public Texture2D awardImg_P3;
        public Texture2D awardImg_P4;
        public Texture2D awardImg_locked;
        /// <summary>
        /// Recomputed each Update as the shared centre point of every pop-up image and its text.
        /// </summary>
        Vector2 Position;
        Rectangle safeRect;

        public SpriteFont Font;
        List<AwardPopUp> awardPopUps = new List<AwardPopUp>();
        /// <summary>
        /// Replaced as a whole by InitializeAwards and by a successful load; the list screen reads
        /// it through awardComponent, so it always shows the current list.
        /// </summary>
        public List<Award> AwardList = new List<Award>();
        private Curve awardNotifierScaleCurve;

        private ContentManager content;
        ScreenManager screenManager;
        bool HasLoaded = false;
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;

        public AwardComponent(Game game,ScreenManager sm)
            : base(game)
        {
            screenManager = sm;
            InitializeAwards();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // The ContentManager is created once, so loading content again reuses it.
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");
            awardNotifierScaleCurve = content.Load<Curve>("awardCurve1");

            awardImg_P1 = content.Load<Texture2D>("xbar_4_p1");
            awardImg_P2 = content.Load<Texture2D>("xbar_4_p2");
            awardImg_P3 = content.Load<Texture2D>("xbar_4_p3");
            awardImg_P4 = content.Load<Texture2D>("xbar_4_p4");
            awardImg_locked = content.Load<Texture2D>("xbar_4_lock");
            // XACT engine and banks built from the project's audio files; Notify plays its cue
            // from soundBank.
            audioEngine = new AudioEngine(@"Content\Sound.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");
            Font = content.Load<SpriteFont>(@"Fonts\AwardFont");

            
        }



        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            
            // Re-read every update, so the pop-up position follows any viewport change.
            safeRect = screenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // Horizontally centred, one award-image height above the bottom of the safe area.
            Position = new Vector2(safeRect.X + (safeRect.Width / 2), safeRect.Y + safeRect.Height - awardImg_P1.Height * 1f);
            

            // Try to load the award file once a storage device is connected;
            // a failed attempt is retried on a later update.
            if (!HasLoaded && ScreenManager.storageDevice != null && ScreenManager.storageDevice.IsConnected)
            {
                // Set before the attempt, so a successful load or reset to defaults is not
                // repeated; the catch clears it when any step throws.
                HasLoaded = true;
                try
                {
                    using (StorageContainer container = ScreenManager.storageDevice.OpenContainer("Options"))
                    {
                        string filepath = Path.Combine(container.Path, "awards.xml");

                        // With no saved file the defaults are restored; the file is first written
                        // when an award is earned.
                        if (File.Exists(filepath))
                        {
                            using (FileStream stream = File.Open(filepath, FileMode.Open))
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(List<Award>));

                                // The saved list replaces the defaults completely, so which awards
                                // exist and their order come from the file.
                                AwardList = (List<Award>)serializer.Deserialize(stream);
                            }
                        }
                        else
                        {
                            InitializeAwards();
                        }

                        container.Dispose();
                    }
                }
                catch
                {
                    HasLoaded = false;
                }
            }
            // Pop-ups animate every update, whether or not loading has happened.
            UpdateAwardPopUps();
        
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            DrawAwardPopUps();
        }
        /// <summary>
        /// Does nothing when P1GT is the not-signed-in text or the game is in trial mode; the first
        /// award whose title matches exactly is earned once; an unknown or already earned title
        /// changes nothing; pi picks the pop-up image.
        /// </summary>
        public void GetAward(string title,PlayerIndex pi,string P1GT,string P2GT)
        {
            if (P1GT != "* Not Signed In *")
            {
                if (!Guide.IsTrialMode)
                {
                    foreach (Award award in AwardList)
                    {
                        if (award.Title == title)
                        {
                            if (award.HasGotten)
                                break;
                            award.HasGotten = true;
                            award.gotWhen = DateTime.Now;
                            // Records both players when a second gamertag is given.
                            award.GamerWhoGotIt = GetName(P1GT, P2GT);
                            award.Hidden = false;
                            Notify(award.Title, pi, award.Points);
                            // Writes the whole list at once; with no connected device the change
                            // stays only in memory.
                            Save();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Joins the two names, such as ("P1", "P2") giving "P1 &amp; P2"; an empty second name
        /// gives just "P1".
        /// </summary>
        string GetName(string n1,string n2)
        {
            if (n2 == "")
                return n1;
            else
                return n1 + " & " + n2;

        }
        /// <summary>
        /// File.Create overwrites any earlier awards.xml, so the file always matches the in-memory
        /// list.
        /// </summary>
        void Save()
        {
            if (ScreenManager.storageDevice != null && ScreenManager.storageDevice.IsConnected)
            {
                using (StorageContainer container = ScreenManager.storageDevice.OpenContainer("Options"))
                {
                    string filepath = Path.Combine(container.Path, "awards.xml");

                    using (FileStream stream = File.Create(filepath))
                    {
                        // Convert the object to XML data and put it in the stream.
                        XmlSerializer serializer = new XmlSerializer(typeof(List<Award>));

                        serializer.Serialize(stream, AwardList);
                    }

                    container.Dispose();
                }
            }
        }
        /// <summary>
        /// Starts a pop-up invisible and at scale 0; it then grows along the curve to position 1
        /// and fades to 0.75 alpha.
        /// </summary>
        void Notify(string title,PlayerIndex idx,int Points)
        {
            AwardPopUp awardpopup = new AwardPopUp();
            awardpopup.Alpha = 0f;
            awardpopup.curvePosition = 0f;
            awardpopup.destAlpha = 0.75f;
            awardpopup.scale = 0f;
            // For example, a 20-point award titled "Warlord" reads "Warlord - 20a".
            awardpopup.Title = title + " - " + Points.ToString()+"a";
            awardpopup.destCurvePosition = 1f;
            awardpopup.curTitle = AwardTitle;
            switch (idx)
            {
                case PlayerIndex.One:
                    awardpopup.image = awardImg_P1;
                    break;
                case PlayerIndex.Two:
                    awardpopup.image = awardImg_P2;
                    break;
                case PlayerIndex.Three:
                    awardpopup.image = awardImg_P3;
                    break;
                case PlayerIndex.Four:
                    awardpopup.image = awardImg_P4;
                    break;
            }
            awardpopup.TextAlpha = 0;
            // The text target of 3 is reset to 0 once TextAlpha passes 2, so each swing climbs
            // about 101 updates at 0.02 and falls about 68 at 0.03.
            awardpopup.TextDestAlpha = 3;
            soundBank.PlayCue("AwardmentUnlocked");
            awardPopUps.Add(awardpopup);
        }


        /// <summary>
        /// Moves each pop-up one step per update and then removes the finished ones.
        /// </summary>
        void UpdateAwardPopUps()
        {
            foreach (AwardPopUp awardpopup in awardPopUps)
            {
                if (awardpopup.Alpha < awardpopup.destAlpha) awardpopup.Alpha += 0.0075f;
                if (awardpopup.Alpha > awardpopup.destAlpha) awardpopup.Alpha -= 0.01f;
                // The curve position rises 0.01 per update, about 100 updates to reach 1; once the
                // target is 0 it falls 0.015 per update, about 67 updates.
                if (awardpopup.curvePosition<awardpopup.destCurvePosition) awardpopup.curvePosition += 0.01f;
                if (awardpopup.curvePosition > awardpopup.destCurvePosition) 
                { 
                    awardpopup.curvePosition -= 0.01f;
                    if (awardpopup.destCurvePosition == 0)
                        awardpopup.curvePosition -= 0.005f;
                }

                // Float steps can pass the bounds, so the position is clamped; going below 0 means
                // the shrink is done and the pop-up is marked for removal.
                if (awardpopup.curvePosition > 1f) awardpopup.curvePosition = 1f;
                if (awardpopup.curvePosition < 0f)
                {
                    awardpopup.curvePosition = 0f;
                    awardpopup.KillMe = true;
                }
                // The scale comes from the loaded curve asset, sampled at the clamped position.
                awardpopup.scale = awardNotifierScaleCurve.Evaluate(awardpopup.curvePosition);


                if (awardpopup.TextAlpha < awardpopup.TextDestAlpha) awardpopup.TextAlpha += 0.02f;
                if (awardpopup.TextAlpha > awardpopup.TextDestAlpha) awardpopup.TextAlpha -= 0.03f;
                if (awardpopup.TextAlpha > 2) awardpopup.TextDestAlpha = 0;

                // Each time the text fades out it switches between the heading and the award title
                // and starts fading back in.
                if (awardpopup.TextAlpha < 0)
                {
                    awardpopup.TextChanges++;
                    awardpopup.TextDestAlpha = 3;
                    if (awardpopup.curTitle == AwardTitle)
                    { awardpopup.curTitle = awardpopup.Title; }
                    else
                    { awardpopup.curTitle = AwardTitle; }
                }
                // Changes go heading, title, heading, title, heading; after the fourth change the
                // pop-up starts shrinking while the text keeps cycling.
                if (awardpopup.TextChanges > 3) awardpopup.destCurvePosition = 0;
            }
            // Removal happens after the foreach because changing a list during foreach throws; i--
            // keeps the next item from being skipped after RemoveAt.
            for (int i = 0; i < awardPopUps.Count; i++)
            {
                if (awardPopUps[i].KillMe)
                {
                    awardPopUps.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Each pop-up gets its own Begin/End pair, and all of them are drawn at the same Position,
        /// so pop-ups that exist at the same time overlap.
        /// </summary>
        void DrawAwardPopUps()
        {
            
            foreach (AwardPopUp awardpopup in awardPopUps)
            {
                SpriteBatch sb = screenManager.SpriteBatch;
                

                sb.Begin();
                // The destination size is the texture size times the scale, and the origin is the
                // texture centre, so the image grows and shrinks around Position.
                sb.Draw(awardpopup.image, new Rectangle((int)Position.X, (int)Position.Y, (int)(awardpopup.image.Width * (awardpopup.scale)), (int)(awardpopup.image.Height * (awardpopup.scale))), null, new Color(Color.White, awardpopup.Alpha), 0f, new Vector2(awardpopup.image.Width / 2, awardpopup.image.Height / 2), SpriteEffects.None, 0);
                float TextAlpha = awardpopup.TextAlpha;
                if (TextAlpha < 0) TextAlpha = 0;
                if (TextAlpha > 1) TextAlpha = 1;

                
                // The origin is the centre of the current text, so the text stays centred on
                // Position as the scale changes.
                Vector2 origin = new Vector2(Font.MeasureString(awardpopup.curTitle).X / 2, Font.MeasureString(awardpopup.curTitle).Y / 2);


                sb.DrawString(Font, awardpopup.curTitle, Position, new Color(Color.White, awardpopup.TextAlpha), 0, origin , awardpopup.scale, SpriteEffects.None, 0);
                sb.End();
            }

        }

        
        /// <summary>
        /// Rebuilds the fixed set of 11 awards in display order; the last argument marks an award
        /// as hidden until earned.
        /// </summary>
        void InitializeAwards()
        {
            AwardList = new List<Award>();    
        
            CreateAward(5,"Level 5"     ,"Reach Level 5 in Singe Player",false);
            CreateAward(10,"Level 10"   ,"Reach Level 10 in Single Player",false);
            CreateAward(20,"Pacifist"   ,"Get the Pacifist bonus 5 times in any game mode",false);
            CreateAward(20,"Warlord"    ,"Get the Warlord bonus 5 times in any game mode",false);
            CreateAward(15,"Alliance"   ,"Play 10 Multiplayer games",false);

            CreateAward(50,"Level 20"   ,"Reach Level 20 in Single Player",true);
            CreateAward(10,"Weaponless" ,"Complete a level in Single Player without getting any powerups",true);
            CreateAward(50,"Awesome Pacifist","Get the Pacifist bonus 20 times in any game mode",true);
            CreateAward(50,"Awesome Warlord","Get the Warlord bonus 20 times in any game mode",true);

            CreateAward(10, "Naturally Unfriendly", "Destroy 20 pieces of the environment", true);
            CreateAward(20, "Natural Disaster", "Destroy 150 pieces of the environment", true);
            

        }

        /// <summary>
        /// Appends a locked award; gotWhen and GamerWhoGotIt keep their default values until
        /// GetAward fills them in.
        /// </summary>
        void CreateAward(int points,string title,string desc, bool hidden)
        {
            Award award = new Award();
            award.Title = title;
            award.Desc = desc;
            award.Points = points;
            award.Hidden = hidden;
            award.HasGotten = false;
            AwardList.Add(award);
        
        }
        /// <summary>
        /// Pushes a new list screen each time it is called; the screen removes itself after its
        /// fade-out.
        /// </summary>
        public void ShowAwardsScreen()
        {
            screenManager.AddScreen(new DisplayAwardsScreen(this));     
        }
    }
}
