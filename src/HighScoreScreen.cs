/*
 * Shows a scrollable table of high scores, ten rows at a time, read from HighscoreComponent.Global
 * into a large array whose first null entry marks the end of the list. Each constructor loads the
 * list, and LoadContent reloads it for local single-player scores, places four scroll arrows and
 * registers button prompts. Update reads all four gamepads directly: X cycles the four filter
 * modes, the stick and D-pad move yOffSet with per-direction repeat delays, and exit buttons start
 * a fade-out. UpdateAlpha drives both the screen fade and a pulse that alternates the last column
 * between gamer name and date. When the fade passes zero the screen exits and may push a follow-up
 * screen chosen by the constructor used.
 */
#region Using Statements
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using GameStateManagement;
#endregion

namespace GameStateManagement
{
	/// <summary>
	/// Shows the list of high scores, letting the player scroll through them
	/// and switch between local and global, single player and multiplayer scores.
	/// </summary>
	class HighScoreScreen : GameScreen
	{
		#region Fields

		/// <summary>
		/// Created on the first LoadContent and unloaded in UnloadContent, so every texture loaded
		/// here is released with the screen.
		/// </summary>
		ContentManager content;
		SpriteBatch spriteBatch;
		SpriteFont XboxGlyphFont;
		Texture2D blank;
		/// <summary>
		/// Capacity of every score array this screen allocates; since the list ends at the first
		/// null slot, no more scores than this can be counted.
		/// </summary>
		const int ScoreList_Limit = 1000000;
		/// <summary>
		/// Index of the first null in toShow, i.e. how many scores are listed; used to clamp
		/// scrolling and to build the "(a-b/n)" indicator. If no null is found it keeps its
		/// previous value.
		/// </summary>
		int NumberOfScores = 0;

		/// <summary>
		/// Indexed Left, Right, Up, Down (0-3) as set up in LoadContent; Update refers to them by
		/// these indexes.
		/// </summary>
		Arrow[] arrows;
		Texture2D arrowLR;
		Texture2D arrowUD;

		enum Direction { Left, Right, Up, Down }
		/// <summary>
		/// A scroll input snaps position to StartPosition, and UpdateArrows walks it back one pixel
		/// per update to EndPosition, its rest point.
		/// </summary>
		class Arrow
		{
			public Direction dir;
			public Vector2 position;
			public Vector2 EndPosition;
			public Vector2 StartPosition;
		}


		/// <summary>
		/// Indexed 0-3 for PlayerIndex One-Four, so X toggles the filter only on the update it goes
		/// down.
		/// </summary>
		GamePadState[] prevGamePadState = new GamePadState[4];
		Highscore[] toShow;
		/// <summary>
		/// Zero-based index of the first visible row.
		/// </summary>
		int yOffSet = 0;
		PlayerIndex PI;

		/// <summary>
		/// Delays are milliseconds against Environment.TickCount. Each direction and input kind has
		/// its own last-move time shared by all four pads, so holding the stick up moves at most
		/// one row per 200 ms however many pads hold it.
		/// </summary>
		int ThumbStickMoveDelay = 200;
		int TimeSinceThumbStickDown = 0;
		int TimeSinceThumbStickUp = 0;
		
		int TimeSinceDPadDown = 0;
		int TimeSinceDPadUp = 0;
		int DPadMoveDelay = 100;
		/// <summary>
		/// Up/down needs stick deflection beyond 0.3; left/right needs 0.5 and uses the longer 250
		/// ms delay.
		/// </summary>
		float ThumbstickSensitivity = 0.3f;

		float ThumbstickSensitivityLR = 0.5f;
		int ThumbStickMoveLRDelay = 250;

		int TimeSinceThumbStickLeft = 0;
		int TimeSinceThumbStickRight = 0;

		int TimeSinceDPadLeft = 0;
		int TimeSinceDPadRight = 0;
		int DPadMoveLRDelay = 100;
		/// <summary>
		/// TickCount at construction; exit buttons are ignored for the first 500 ms after it.
		/// </summary>
		int TimeSinceStart = 0;

		/// <summary>
		/// Set only by the constructor that takes a time and a player; Draw then recolours the
		/// matching row.
		/// </summary>
		bool highlightLastScore = false;
		DateTime lastScoreTime;
		PlayerIndex whoDoneIt;


		bool ShowAll = false;
		/// <summary>
		/// Together these choose the screen pushed when the fade-out ends: main menu, network
		/// game-over, or none.
		/// </summary>
		bool FromGame = false;
		bool FromNetGame = false;
		NetworkSession networkSession;

		Texture2D xboxButtonA;
		Texture2D xboxButtonB;
		Texture2D xboxButtonX;
		Texture2D xboxButtonY;
		Texture2D xboxDPad;
		Texture2D xboxLeftThumbstick;
		SpriteFont scoreFont;
		/// <summary>
		/// Filter passed to GetHighscores; Draw titles "1" as Single Player and any other value as
		/// Multiplayer.
		/// </summary>
		string curFILTER = "1";

		/// <summary>
		/// Order matters: Update advances the mode by adding one and wraps past AllMultiplayer back
		/// to LocalSingle.
		/// </summary>
		enum FilterMode {LocalSingle, LocalMultiplayer, AllSingle, AllMultiplayer};
		FilterMode curFilterMode = FilterMode.LocalSingle;

		/// <summary>
		/// Selects the Local/Global title; the two Local modes also drop non-local rows through
		/// SortScores_Local.
		/// </summary>
		bool ScoreTypeIsLocal = true;
 
		#endregion
		
		#region Initialization

		float TextAlpha = 0.0f;
		

		/// <summary>
		/// Constructor.
		/// </summary>
		public HighScoreScreen(PlayerIndex Pi, bool fg)
		{
			// Zero transition times leave fading to this screen's own Alpha and DestAlpha.
			this.TransitionOnTime = TimeSpan.FromSeconds(0);
			this.TransitionOffTime = TimeSpan.FromSeconds(0);

			this.PI = Pi;
			this.FromGame = fg;
			// The count loop below takes the first null slot as the end of the list.
			toShow = new Highscore[ScoreList_Limit];
			HighscoreComponent.Global.GetHighscores(toShow, curFILTER);

			TimeSinceStart = Environment.TickCount;

			ShowAll = true;

			for (int x = 0; x < toShow.Length; x++)
			{
				if (toShow[x] == null)
				{
					NumberOfScores = x;
					break;
				}
			}
		}


		/// <summary>
		/// Like the first constructor, but exiting pushes a NetworkGameOverScreen for the given
		/// session instead of the main menu.
		/// </summary>
		public HighScoreScreen(PlayerIndex Pi, bool fg, NetworkSession netS)
		{
			this.TransitionOnTime = TimeSpan.FromSeconds(0);
			this.TransitionOffTime = TimeSpan.FromSeconds(0);

			networkSession = netS;
			FromNetGame = true;
			this.PI = Pi;
			this.FromGame = fg;
			toShow = new Highscore[ScoreList_Limit];
			HighscoreComponent.Global.GetHighscores(toShow, curFILTER);

			TimeSinceStart = Environment.TickCount;

			ShowAll = true;

			for (int x = 0; x < toShow.Length; x++)
			{
				if (toShow[x] == null)
				{
					NumberOfScores = x;
					break;
				}
			}
		}

		/// <summary>
		/// FromGame stays false, so exiting pushes no new screen; the row matching who and when is
		/// highlighted.
		/// </summary>
		public HighScoreScreen(PlayerIndex Pi, DateTime when, PlayerIndex who)
		{
			this.TransitionOnTime = TimeSpan.FromSeconds(0);
			this.TransitionOffTime = TimeSpan.FromSeconds(0);

			this.PI = Pi;
			ShowAll = false;
			toShow = new Highscore[ScoreList_Limit];
			HighscoreComponent.Global.GetHighscores(toShow, curFILTER);

			TimeSinceStart = Environment.TickCount;

			highlightLastScore = true;
			lastScoreTime = when;
			whoDoneIt = who;
			


			for (int x = 0; x < toShow.Length; x++)
			{
				if (toShow[x] == null)
				{
					NumberOfScores = x;
					break;
				}
			}
		}

		/// <summary>
		/// Reduces toShow to the first row of each gamer name, in order, repacked from index 0.
		/// GamerNameList is a field not cleared here, so names seen in an earlier call are skipped
		/// too.
		/// </summary>
		private void ChangeScoreList_Single()
		{
			List<Highscore> temp = new List<Highscore>();

			for (int x = 0; x < toShow.Length; x++)
			{
				if (toShow[x] != null)
				{
					if (NotInGamerNameList(toShow[x].Gamer))
					{
						GamerName gn = new GamerName(toShow[x].Gamer);
						GamerNameList.Add(gn);

						Highscore gm = new Highscore();
						gm = toShow[x];
						temp.Add(gm);
					}
				}
			}

			for (int x = 0; x < toShow.Length; x++)
				toShow[x] = null;

			for (int x = 0; x < temp.Count; x++)
				toShow[x] = temp[x];

			temp = null;

			ShowAll = false;
		}

		/// <summary>
		/// Reallocates toShow and refills it through the GetHighscores overload that also takes the
		/// screen's player index.
		/// </summary>
		private void ChangeScoreList_All()
		{
			toShow = null;
			toShow = new Highscore[ScoreList_Limit];
			HighscoreComponent.Global.GetHighscores(toShow, PI, curFILTER);
			ShowAll = true;

		}

		private void ChangeScoreList_PlayerMode(string filter)
		{
			curFILTER = filter;
			ChangeScoreList_All();
		}

		private bool NotInGamerNameList(string gamer)
		{
			foreach (GamerName gn in GamerNameList)
			{
				if (gn.Name == gamer)
					return false;
			}

			return true;
		}

		class GamerName
		{
			public string Name;

			public GamerName(string name)
			{
				Name = name;
			}
		}

		List<GamerName> GamerNameList = new List<GamerName>();

		 
		/// <summary>
		/// Load graphics content for the screen.
		/// </summary>
		public override void LoadContent()
		{
			if (content == null)
			{
				content = new ContentManager(
					ScreenManager.Game.Services, @"Content");

			}
			blank = content.Load<Texture2D>("blank");

			xboxButtonA = content.Load<Texture2D>("xboxControllerButtonA");
			xboxButtonB = content.Load<Texture2D>("xboxControllerButtonB");
			xboxButtonX = content.Load<Texture2D>("xboxControllerButtonX");
			xboxButtonY = content.Load<Texture2D>("xboxControllerButtonY");
			xboxDPad = content.Load<Texture2D>("xboxControllerDPad");
			xboxLeftThumbstick = content.Load<Texture2D>("xboxControllerLeftThumbstick");

			arrowLR = content.Load<Texture2D>("arrow3");
			arrowUD = content.Load<Texture2D>("arrow2");

			scoreFont = this.ScreenManager.Font;

			// Arrow places come from the title-safe area; each arrow starts at rest, with position
			// equal to EndPosition.
			Rectangle saferect = this.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
			arrows = new Arrow[4];

			// Left arrow rests at X+40 and kicks to X+10, 30 pixels left, when triggered.
			int xoff = -10;
			arrows[0] = new Arrow();
			arrows[0].dir = Direction.Left;
			arrows[0].position = new Vector2(saferect.X + 50 + xoff, saferect.Height / 2);
			arrows[0].StartPosition = new Vector2(saferect.X + 20 + xoff, saferect.Height / 2);
			arrows[0].EndPosition = new Vector2(saferect.X + 50 + xoff, saferect.Height / 2);

			// Right arrow is placed from the safe width, not its right edge: rest at Width+70,
			// kick to Width+100.
			Rectangle saferect2 = saferect;
			saferect2.X = saferect.Width;
			saferect2.X -= 100;

			xoff = 150;
			arrows[1] = new Arrow();
			arrows[1].dir = Direction.Right;
			arrows[1].position = new Vector2(saferect2.X + 20 + xoff, saferect.Height / 2);
			arrows[1].StartPosition = new Vector2(saferect2.X + 50 + xoff, saferect.Height / 2);
			arrows[1].EndPosition = new Vector2(saferect2.X + 20 + xoff, saferect.Height / 2);

			// Up arrow is centred with an 11-pixel shift, resting at Y+85 and kicking up to Y+65.
			int yoff = 15;
			arrows[2] = new Arrow();
			arrows[2].dir = Direction.Up;
			arrows[2].position = new Vector2(saferect.Width / 2 + saferect.X - 11, saferect.Y + 70 + yoff);
			arrows[2].StartPosition = new Vector2(saferect.Width / 2 + saferect.X - 11, saferect.Y + 50 + yoff);
			arrows[2].EndPosition = new Vector2(saferect.Width / 2 + saferect.X - 11, saferect.Y + 70 + yoff);

			// Down arrow rests at Height+70 and kicks down to Height+90.
			yoff = 140;
			arrows[3] = new Arrow();
			arrows[3].dir = Direction.Down;
			arrows[3].position = new Vector2((saferect.Width / 2 - 11) + saferect.X, saferect.Height - 70 + yoff);
			arrows[3].StartPosition = new Vector2((saferect.Width / 2 - 11) + saferect.X, saferect.Height - 50 + yoff);
			arrows[3].EndPosition = new Vector2((saferect.Width / 2 - 11) + saferect.X, saferect.Height - 70 + yoff);

			
			this.ScreenManager.SyncComponentList();

			// Draw paints particles itself through ParticleSystem_ManualDraw while this is off;
			// UnloadContent turns automatic drawing back on.
			this.ScreenManager.ParticleSystem_SetAutoDraw(false);

			this.ScreenManager.buttonComponent.AddPrompt("leftthumbstick", "Move", new Vector2(40, 40), this.ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopLeft);
			this.ScreenManager.buttonComponent.AddPrompt("x", "Toggle Score Type", new Vector2(40, 40), this.ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopLeft);
			this.ScreenManager.buttonComponent.AddPrompt("a", "Continue", new Vector2(40, 40), this.ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.TopLeft);

			
			// Every load resets the filter to "1" with local rows only, matching curFilterMode's
			// initial LocalSingle, and passes the constructor's array to GetHighscores again after
			// RemoveDuplicates.
			curFILTER = "1";
			ScoreTypeIsLocal = true;

			HighscoreComponent.Global.RemoveDuplicates();
			HighscoreComponent.Global.GetHighscores(toShow, curFILTER);
			SortScores_Local();

			// Keeps the time spent loading from reaching the next update as one large elapsed
			// time.
			ScreenManager.Game.ResetElapsedTime();
		}


		/// <summary>
		/// Unload graphics content for the screen.
		/// </summary>
		public override void UnloadContent()
		{
			this.ScreenManager.ParticleSystem_SetAutoDraw(true);
			this.ScreenManager.buttonComponent.ReleasePrompts();
			content.Unload();
		}
		
		/// <summary>
		/// Left and Up move by increasing, Right and Down by decreasing, since each start point
		/// lies on that side of its rest point.
		/// </summary>
		private void UpdateArrows()
		{
			foreach (Arrow arrow in arrows)
			{
				if (arrow != null)
				{
					if (arrow.dir == Direction.Left)
					{
						if (arrow.position.X < arrow.EndPosition.X)
						{
							arrow.position.X++;
						}
					}

					if (arrow.dir == Direction.Right)
					{
						if (arrow.position.X > arrow.EndPosition.X)
						{
							arrow.position.X--;
						}
					}
				
					if (arrow.dir == Direction.Up)
					{
						if (arrow.position.Y < arrow.EndPosition.Y)
						{
							arrow.position.Y++;
						}
					}

					if (arrow.dir == Direction.Down)
					{
						if (arrow.position.Y > arrow.EndPosition.Y)
						{
							arrow.position.Y--;
						}
					}
				
				}
			}
		}

		/// <summary>
		/// Right and Up draw their textures unflipped, Left and Down mirrored; all fade with the
		/// screen Alpha.
		/// </summary>
		private void DrawArrows(SpriteBatch spriteBatch)
		{
			foreach (Arrow arrow in arrows)
			{
				if (arrow != null)
				{
					Texture2D tex = arrowLR;
			
					if ((arrow.dir == Direction.Up) || (arrow.dir == Direction.Down))
					{
						tex = arrowUD;
					}

					
					Rectangle rec = new Rectangle((int)arrow.position.X, (int)arrow.position.Y, tex.Width, tex.Height);
					

					if (arrow.dir == Direction.Left)
					{
						spriteBatch.Draw(tex, rec, null, GetColor(Color.White), 0.0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.0f);
					}
					else if (arrow.dir == Direction.Right)
					{
						spriteBatch.Draw(tex, rec, null, GetColor(Color.White), 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
					}
					else if (arrow.dir == Direction.Up)
					{
						spriteBatch.Draw(tex, rec, null, GetColor(Color.White), 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
					}
					else if (arrow.dir == Direction.Down)
					{
						spriteBatch.Draw(tex, rec, null, GetColor(Color.White), 0.0f, Vector2.Zero, SpriteEffects.FlipVertically, 0.0f);
					}
				}
			}

		}

		/// <summary>
		/// Does not reorder: rebuilds toShow with only non-null IsLocal rows, in their original
		/// order and packed from index 0, so the first null still marks the end.
		/// </summary>
		private void SortScores_Local()
		{
			Highscore[] temp = new Highscore[toShow.Length];
			toShow.CopyTo(temp, 0);
			toShow = null;
			toShow = new Highscore[temp.Length];

			int xx = 0;
			for (int x = 0; x < temp.Length; x++)
			{

				if (temp[x] != null)
				{
					if (temp[x].IsLocal == true)
					{
						toShow[xx] = temp[x];
						xx++;
					}
				}
			}
		}
		/// <summary>
		/// Updates the screen: fades it in and out, scrolls the score list and
		/// switches the score filter from the gamepad input of every player.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,	bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// Called before the IsActive check, so the fade and exit logic advance even while the
			// screen is inactive.
			UpdateAlpha();

			if (IsActive)
			{
				
	
				// Runs before input is read, so after a filter change the new count and the scroll
				// clamp take effect on the next update.
				for (int x = 0; x < toShow.Length; x++)
				{
					if (toShow[x] == null)
					{
						NumberOfScores = x;
						break;
					}
				}


				UpdateArrows();


				int cnt = 0;
				// Every pad can drive the screen; cnt mirrors the player index as 0-3 for
				// prevGamePadState.
				for(PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
				{

					GamePadState gpState = GamePad.GetState(i);

					if (gpState.IsButtonDown(Buttons.X) && prevGamePadState[cnt].IsButtonUp(Buttons.X))
					{
						// Enum arithmetic: AllMultiplayer + 1 lies past the last member and wraps
						// to LocalSingle.
						curFilterMode = curFilterMode + 1;
	
						if(curFilterMode > FilterMode.AllMultiplayer)
							curFilterMode = FilterMode.LocalSingle;

						// yOffSet is kept across the change and clamped to the new count from the
						// next update.
						toShow = null;
						toShow = new Highscore[ScoreList_Limit];



						// Local modes pass the read through SortScores_Local to drop non-local
						// rows; the All modes show it as read.
						if (curFilterMode == FilterMode.LocalSingle)
						{
							curFILTER = "1";
							ScoreTypeIsLocal = true;

							HighscoreComponent.Global.GetHighscores(toShow, curFILTER);
							SortScores_Local();
						}

						if (curFilterMode == FilterMode.LocalMultiplayer)
						{
							curFILTER = "2";
							ScoreTypeIsLocal = true;

							HighscoreComponent.Global.GetHighscores(toShow, curFILTER);
							SortScores_Local();
						
						}

						if (curFilterMode == FilterMode.AllSingle)
						{
							curFILTER = "1";
							ScoreTypeIsLocal = false;

							HighscoreComponent.Global.GetHighscores(toShow, curFILTER);
						}
						if (curFilterMode == FilterMode.AllMultiplayer)
						{
							curFILTER = "2";
							ScoreTypeIsLocal = false;

							HighscoreComponent.Global.GetHighscores(toShow, curFILTER);
						
						}
	
					}

					int currentTime = Environment.TickCount;

					// Up scrolls one row toward the top and kicks arrow 2; down does the reverse
					// with arrow 3.
					if (gpState.ThumbSticks.Left.Y > ThumbstickSensitivity)
					{
						if (currentTime > TimeSinceThumbStickUp + ThumbStickMoveDelay)
						{
							TimeSinceThumbStickUp = currentTime;
							yOffSet--;
							arrows[2].position = arrows[2].StartPosition;
						}
					}

					if (gpState.ThumbSticks.Left.Y < -ThumbstickSensitivity)
					{
						if (currentTime > TimeSinceThumbStickDown + ThumbStickMoveDelay)
						{
							TimeSinceThumbStickDown = currentTime;
							yOffSet++;
							arrows[3].position = arrows[3].StartPosition;
						}
					}

					if (gpState.DPad.Up == ButtonState.Pressed)
					{
						if (currentTime > TimeSinceDPadUp + DPadMoveDelay)
						{
							TimeSinceDPadUp = currentTime;
							yOffSet--;
							arrows[2].position = arrows[2].StartPosition;
						}
					}

					if (gpState.DPad.Down == ButtonState.Pressed)
					{
						if (currentTime > TimeSinceDPadDown + DPadMoveDelay)
						{
							TimeSinceDPadDown = currentTime;
							yOffSet++;
							arrows[3].position = arrows[3].StartPosition;
						}
					}

					// Left and right page by ten rows, the visible count; e.g. with 25 scores and
					// yOffSet 20, right gives 30, clamped to 24.
					if (gpState.ThumbSticks.Left.X > ThumbstickSensitivityLR)
					{
						if (currentTime > TimeSinceThumbStickRight + ThumbStickMoveLRDelay)
						{
							TimeSinceThumbStickRight = currentTime;
							yOffSet += 10;
							arrows[1].position = arrows[1].StartPosition;
						}
					}

					if (gpState.ThumbSticks.Left.X < -ThumbstickSensitivityLR)
					{
						if (currentTime > TimeSinceThumbStickLeft + ThumbStickMoveLRDelay)
						{
							TimeSinceThumbStickLeft = currentTime;
							yOffSet -= 10;
							arrows[0].position = arrows[0].StartPosition;
						}
					}

					if (gpState.DPad.Left == ButtonState.Pressed)
					{
						if (currentTime > TimeSinceDPadLeft + DPadMoveLRDelay)
						{
							TimeSinceDPadLeft = currentTime;
							yOffSet -= 10;
							arrows[0].position = arrows[0].StartPosition;
						}
					}

					if (gpState.DPad.Right == ButtonState.Pressed)
					{
						if (currentTime > TimeSinceDPadRight + DPadMoveLRDelay)
						{
							TimeSinceDPadRight = currentTime;
							yOffSet += 10;
							arrows[1].position = arrows[1].StartPosition;
						}
					}

					// A press sets DestAlpha to 0; UpdateAlpha performs the exit once the fade
					// drops below zero.
					if (Environment.TickCount > TimeSinceStart + 500)
					{
						if (gpState.IsButtonDown(Buttons.B) || 
							gpState.IsButtonDown(Buttons.Back) ||
							gpState.IsButtonDown(Buttons.A) ||
							gpState.IsButtonDown(Buttons.Start))
						{
							DestAlpha = 0;
						}
					}

					// With no scores the second test wins and leaves yOffSet at -1, which Draw
					// shows as (0-0/0).
					if (yOffSet < 0)
						yOffSet = 0;

					if (yOffSet > NumberOfScores - 1)
						yOffSet = NumberOfScores - 1;

					prevGamePadState[cnt] = gpState;

					cnt++;
				}
			}
		}

		/// <summary>
		/// Input is read directly from the gamepads in Update.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			// Throws on null but otherwise leaves the input state unused.
			if (input == null)
				throw new ArgumentNullException("input");

		}
		#endregion

		#region Draw

		/// <summary>
		/// Draws the score list with its headers and scroll arrows.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// Drawn first so particles sit under the list, since LoadContent turned off their
			// automatic drawing.
			this.ScreenManager.ParticleSystem_ManualDraw(gameTime);

			Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
			Rectangle safeRect = viewport.TitleSafeArea;

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			spriteBatch.Begin();

			DrawArrows(spriteBatch);

			string text = "";

			// The Local/Global title sits 40 pixels below the Single Player/Multiplayer title,
			// both centred in the safe area.
			if (ScoreTypeIsLocal)
				text = "Local Scores";
			else
				text = "Global Scores";

			string msg = "";

			if (curFILTER == "1")
				msg = "Single Player";
			else
				msg = "Multiplayer";

			spriteBatch.DrawString(this.ScreenManager.Font, text,
				new Vector2(safeRect.Width / 2 + safeRect.X - this.ScreenManager.Font.MeasureString(text).X / 2.0f,
				safeRect.Y + 40),
				GetColor(Color.White));

			spriteBatch.DrawString(this.ScreenManager.Font, msg,
				new Vector2(safeRect.Width / 2 + safeRect.X - this.ScreenManager.Font.MeasureString(msg).X / 2.0f,
				safeRect.Y),
				GetColor(Color.White));

			int cnt = 0;
			int cnt2 = 0;

			int Ystart = safeRect.Y + 100;

			// 1-based range shown above the rows, e.g. yOffSet 5 with 12 scores gives (6-12/12);
			// with no scores the start is forced to 0.
			int ds = yOffSet + 1;
			
			if (NumberOfScores < 1)
				ds = 0;

			int de = yOffSet + 10;
			
			if (de > NumberOfScores)
				de = NumberOfScores;

			string text2 = "(" + ds.ToString() + "-" + de.ToString() + "/" + NumberOfScores.ToString() + ")" ;
					
			spriteBatch.DrawString(this.ScreenManager.Font, text2,
				new Vector2(safeRect.X + safeRect.Width / 2 - this.ScreenManager.Font.MeasureString(text2).X / 2.0f,
				safeRect.Y + 100),
				GetColor(Color.White));

			if (toShow != null)
			{
				// cnt is the 1-based array position, so rows yOffSet+1 to yOffSet+10 are drawn;
				// cnt2 numbers drawn rows 1-10 and sets their vertical slot. The loop still visits
				// every array slot.
				for (int x = 0; x < toShow.Length; x++)
				{
					cnt++;

					if (cnt > yOffSet && cnt < yOffSet + 11)
					{
						Highscore hs = toShow[x];


						if (hs != null)
						{
							cnt2++;

							// Each row is drawn twice: a black shadow one pixel right and down,
							// then the row itself.
							DrawScore(spriteBatch, cnt, hs.Gamer, hs.Score, hs.When, Ystart+1, cnt2, safeRect, hs.Message, false, true);
							DrawScore(spriteBatch, cnt, hs.Gamer, hs.Score, hs.When, Ystart, cnt2, safeRect, hs.Message, false, false);
							
							// The highlight redraws a row in SkyBlue over the white; it must be
							// local, carry whoDoneIt's name and have exactly the recorded time.
							if (highlightLastScore == true && (hs.IsLocal == true))
							{
								if (hs.Gamer == PlayerIndexExtensions.NameFromPlayer(whoDoneIt))
								{
									if (hs.When == lastScoreTime)
									{
										DrawScore(spriteBatch, cnt, hs.Gamer, hs.Score, hs.When, Ystart + 1, cnt2, safeRect, hs.Message, true, true);
										DrawScore(spriteBatch, cnt, hs.Gamer, hs.Score, hs.When, Ystart, cnt2, safeRect, hs.Message, true, false);
									}
								}
							}
						}
					}
				}
			}
			
			spriteBatch.End();

			// If the game is transitioning on or off, fade it out to black.
			if (TransitionPosition > 0)
				ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

		}


		#endregion

		/// <summary>
		/// True shows the gamer name in the last column, false the date; flips each time the pulse
		/// fades out.
		/// </summary>
		bool NameDate = false;
		float Alpha = 0.0f;
		bool GoinUp = true;
		float DestAlpha = 1.0f;

		private void UpdateAlpha()
		{
			// Fades in 0.02 per update (about 50 updates to full) and out 0.04 per update (about
			// 25 from full).
			if (Alpha < DestAlpha) Alpha += 0.02f;
			if (Alpha > DestAlpha) Alpha -= 0.04f;

            // Past zero the screen exits, sets the score component's saveSoon_ flag and pushes the
            // follow-up screen chosen by the constructor.
            if (Alpha < 0)
            {
                ExitScreen();
                HighscoreComponent.Global.saveSoon_ = true;
                if (FromGame && !FromNetGame)
                {
                    ScreenManager.AddScreen(new MainMenuScreen(4));
                }
                if (FromNetGame)
                {
                    ScreenManager.AddScreen(new NetworkGameOverScreen(networkSession, PI));
                }
            }

			// Rises 0.05 per update to above 5, about 100 updates where the clamped colour is
			// fully visible, then falls from 1 to 0 over 20 updates, flips NameDate and rises
			// again: the column fades out, switches content and fades back in.
			if (GoinUp == true)
				TextAlpha += 0.05f;
			else
				TextAlpha -= 0.05f;

            if (GoinUp == true)
            {
                if (TextAlpha > 5)
                {
                    TextAlpha = 1;
                    GoinUp = false;

                }
            }
            else
            {
                if (TextAlpha <= 0)
                {
                    TextAlpha = 0;
                    NameDate = !NameDate;
                    GoinUp = true;
                }
            }

		}

		/// <summary>
		/// Takes the lower of pulse and screen fade, so pulse values above 1 hold the column steady
		/// while a fade-out still hides it.
		/// </summary>
		private Color GetColor_Alpha(Color c)
		{
			float z = TextAlpha;
			if (z > Alpha)
				z = Alpha;
			return new Color(c, z);
		}

        private Color GetColor(Color c)
        {
            return new Color(c, Alpha);
        }


		/// <summary>
		/// saferect is a struct copy, so the 80-pixel shift stays local. Shadow overrides any
		/// highlight with black and shifts x by 1; the caller shifts y. Rows are spaced by the
		/// height of "ABC01", bar rows below StartY.
		/// </summary>
		private void DrawScore(SpriteBatch spriteBatch, int num, string gamertag, long score, DateTime when, int StartY, int bar, Rectangle saferect, string msg, bool highlight, bool shadow)
		{
			saferect.X += 80;
			int z = 0;

			Color col = Color.White;
			if (highlight)
				col = Color.SkyBlue;

			if (shadow)
			{
				col = Color.Black;
				z = 1;
			}

			spriteBatch.DrawString(scoreFont, num.ToString() + ".  ",
				new Vector2(saferect.X + 10 + z,
				StartY + (this.ScreenManager.Font.MeasureString("ABC01").Y)
				* bar), GetColor(col));

			// Drops the first character of msg, e.g. "x12" draws as "Lvl 12."; an empty msg makes
			// Substring throw.
			spriteBatch.DrawString(scoreFont, "Lvl " + msg.Substring(1, msg.Length - 1) + ".",
				new Vector2(saferect.X + 60 + z,
				StartY + (this.ScreenManager.Font.MeasureString("ABC01").Y)
				* bar), GetColor(col));

			spriteBatch.DrawString(scoreFont, "Score " + score.ToString() + ".",
				new Vector2(saferect.X + 190 + z,
				StartY + (this.ScreenManager.Font.MeasureString("ABC01").Y)
				* bar), GetColor(col));

			string toDraw = "";

			if (NameDate)
				toDraw = gamertag;
			else
				toDraw = when.ToString();

			spriteBatch.DrawString(scoreFont, toDraw,
				new Vector2(saferect.X + 410 + z,
				StartY + (this.ScreenManager.Font.MeasureString("ABC01").Y)
				* bar), GetColor_Alpha(col));
		}


		private void DrawHeaders(SpriteBatch spriteBatch)
		{
		}
	}
}
