using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;


namespace IceNine
{
	/// <summary>
	/// This screen implements the actual game logic.  It contains
	/// client system and mode framework code.
	/// </summary>
	public class GameplayScreen : GameScreen
	{
		/// <summary>
		/// Players are laid out as concentric catchers on the ring; index 0 is outermost at radius,
		/// each next one playerSeparation pixels further in (285, 255, 225).
		/// </summary>
		const  int	maxPlayers = 3;
		const  int	playerSeparation = 30;
		const float	baseCannonVelocityFactor = 0.05f;
		const float	baseIceballVelocityFactor = 1.0f;
		const  int	maxIceballs = 30;
		const  int	baseLevelBalls = 25;
		const  int	ballPoints = 10;
		const  int	maxBlowups = 10;
		/// <summary>
		/// The chain banner holds still for this many frames after sliding; the slide itself spans
		/// iceChainSlideFrames and runs ten times faster, so 280 slide frames take 28 updates.
		/// </summary>
		const  int	iceChainHoldFrames = 120;
		const  int	iceChainSlideFrames = 280;
		/// <summary>
		/// Every 50th consecutive catch shows the chain banner; on Easy this is also the reward
		/// interval, otherwise chainRewardAmount (100) is.
		/// </summary>
		const  int	chainDisplayAmount = 50;

		const string	pauseString = "PAUSE";

		const int	maxBallSFX = 10;

		public enum GameState
		{
			Menu,
			Pause,
			LevelWait,
			Gameplay,
			Blowup,
			HighScoreExit
		};


		float	playerVelocityFactor = 0.15f;
		float	cannonVelocityFactor = baseCannonVelocityFactor;
		float	iceballVelocityFactor = baseIceballVelocityFactor;
		float	levelVelocityIncrement = 0.3f;
		float	cannonVelocityIncrement = 0.002f;

		ContentManager				content;
		Texture2D					backgroundTexture;
		
		GameObject[]				players;
		int							centerX;
		int							centerY;
		Vector2						centerXY;
		int							radius;
		GameObject					cannon;
		int							cannonDirection = 1;
		int							currLevelIceballs;
		int							maxLevelIceballs = baseLevelBalls;
		int							levelBallIncrement = baseLevelBalls;
		GameObject[]				iceballs;
		GameObject[]				blowups;
		Rectangle					viewportRect;

		Random						random = new Random();
		/// <summary>
		/// Any value at or above 59 makes the first shot fire on the next update, since the shot
		/// test compares against random.Next(60), which never exceeds 59.
		/// </summary>
		int							counter = 999;  // Shoot pretty quickly - initial delay.

		GameState					currGameState = GameState.Gameplay;

		bool						anyBallAlive;
		
		int							level = 1;
		int							score = 0;

		int							nextExtra;
		/// <summary>
		/// Indexed by (int)Options.currentDifficulty, so the Difficulty enum must keep exactly
		/// these four values in this order; this also sizes the HUD column of ball icons.
		/// </summary>
		int[]						maxMiss = {10, 5, 3, 1};	// difficulty = 0, 1, 2, 3

		int							miss;		// --total miss count
		int							currMiss;	// --current miss count
		int							currChain;	// --current chain - sequence of balls not missed - to obtain reward points
		/// <summary>
		/// Must stay above zero; AddScore takes currChain modulo this value.
		/// </summary>
		int							chainRewardAmount = 100;	// --100 at normal difficulty, 50 on easy
		int							lastChain;	// --last chain value for chain display - value remains while slide is
														// taking place.
		int							chainSlideIn = 0;	// --chain display slide value - time for display slide to occur

		SpriteFont					fontGameHUD;

		Vector2						scoreLabelDrawPoint = new Vector2(100, 65);
		Vector2						scorePointsDrawPoint = new Vector2(100, 115);
		Vector2						levelLabelDrawPoint = new Vector2(100, 220);
		Vector2						levelValueDrawPoint = new Vector2(100, 270);
		Vector2						chainLabelDrawPoint = new Vector2(100, 375);
		Vector2						chainValueDrawPoint = new Vector2(100, 425);
		Vector2						iceballLeftPoint = new Vector2(1000, 120);
		Vector2						chainCurrPoint;
		Vector2						chainDestinationPoint = new Vector2(1000, 65);
		Vector2						pauseDrawPoint;
		Vector2						pressAPoint;

		Vector2						debugDrawPoint = new Vector2(0.1f, 0.1f);
		Vector2						missDrawPoint = new Vector2(100, 75);
		Vector2						chainDrawPoint = new Vector2(100, 125);
		Vector2						currMissDrawPoint = new Vector2(100, 150);
		Vector2						fpsDrawPoint = new Vector2(100, 175);

		Color						pauseColor;

		float						fps;
		int							frames;
		float						deltaFPSTime = 0;
		
		// Iceball texture kept for the HUD display of remaining misses.
		Texture2D					iceballTexture;
		
		SFXTracker           sfxCatchBall;
		SFXTracker           sfxShootBall;
		SFXTracker           sfxMissBall;
		SFXTracker           sfxExtra;

		/// <summary>
		/// Indexed by difficulty like maxMiss; SetLevel shows the upsell screen once a trial score
		/// reaches the entry when a level begins.
		/// </summary>
		int[]                trialScoreMax = { 18000, 18000, 8000, 8000 };  // max is 18,000 for beginner or normal; 8,000 for hard or insane




		/// <summary>
		/// Constructor.
		/// </summary>
		public GameplayScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

			// Choose the cannon velocity increment and the game rate by difficulty.
			if (Options.currentDifficulty == Difficulty.Easy || Options.currentDifficulty == Difficulty.Normal)
			{
				levelVelocityIncrement = 0.15f;
				cannonVelocityIncrement = 0.001f;
			}
			if (Options.currentDifficulty == Difficulty.Easy)
				chainRewardAmount = chainDisplayAmount;
		}



		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		public override void LoadContent()
		{
			if (content == null)
				content = new ContentManager(ScreenManager.Game.Services, "Content");

			centerX = ScreenManager.GraphicsDevice.Viewport.Width / 2;
			centerY = ScreenManager.GraphicsDevice.Viewport.Height / 2;
			centerXY = new Vector2(centerX, centerY);
			pressAPoint = new Vector2(centerXY.X, 500);

			radius = 285;

			pauseColor = new Color(0, 0, 0, 192); // pause menu ShadeEntryColor

			backgroundTexture = content.Load<Texture2D>("background");

			// Create and initialize player objects.
			players = new GameObject[maxPlayers];
			// Six frames played 0,1,2,3,2,1 so the animation loops back and forth without a jump;
			// the alternate (golden) frames below follow the same order so both arrays share
			// currFrameShowing.
			Texture2D[] playerTextures = new Texture2D[6] {content.Load<Texture2D>("Sprites\\player_0"),
												 content.Load<Texture2D>("Sprites\\player_1"),
												 content.Load<Texture2D>("Sprites\\player_2"),
												 content.Load<Texture2D>("Sprites\\player_3"),
												 content.Load<Texture2D>("Sprites\\player_2"),
												 content.Load<Texture2D>("Sprites\\player_1")};
			for (int i = 0; i < maxPlayers; i++)
			{
				players[i] = new GameObject(playerTextures, 6, 5);
				players[i].position = new Vector2(centerX, centerY);
				players[i].rotation = MathHelper.ToRadians(270);
				players[i].alive = true;

				players[i].spritesAlt[0] = content.Load<Texture2D>("Sprites\\player_alt_0");
				players[i].spritesAlt[1] = content.Load<Texture2D>("Sprites\\player_alt_1");
				players[i].spritesAlt[2] = content.Load<Texture2D>("Sprites\\player_alt_2");
				players[i].spritesAlt[3] = content.Load<Texture2D>("Sprites\\player_alt_3");
				players[i].spritesAlt[4] = content.Load<Texture2D>("Sprites\\player_alt_2");
				players[i].spritesAlt[5] = content.Load<Texture2D>("Sprites\\player_alt_1");
			}

			// Create cannon object.
			Texture2D[] cannonTextures = new Texture2D[6] {content.Load<Texture2D>("Sprites\\cannon_0"),
												 content.Load<Texture2D>("Sprites\\cannon_1"),
												 content.Load<Texture2D>("Sprites\\cannon_2"),
												 content.Load<Texture2D>("Sprites\\cannon_3"),
												 content.Load<Texture2D>("Sprites\\cannon_2"),
												 content.Load<Texture2D>("Sprites\\cannon_1")};
			cannon = new GameObject(cannonTextures, 6, 5);
			cannon.position = new Vector2(centerX, centerY);
			cannon.rotation = MathHelper.ToRadians(270);

			// Create iceball objects.
			iceballs = new GameObject[maxIceballs];
			Texture2D[] iceballTextures = new Texture2D[1];
			for (int i = 0; i < maxIceballs; i++)
			{
				// Every iceball shares this one-element texture array, so it must hold the same
				// texture for all of them.
				iceballTextures[0] = content.Load<Texture2D>("Sprites\\Iceball3");
				iceballs[i] = new GameObject(iceballTextures, 1, 15);
			}
			iceballTexture = iceballTextures[0];

			// Create blowup objects.
			Texture2D[] blowupTextures = new Texture2D[maxBlowups];
			for (int i = 0; i < maxBlowups; i++)
			{
				// Content names run blowup1..blowup10, one texture per frame, so maxBlowups also
				// sets the frame count passed below.
				blowupTextures[i] = content.Load<Texture2D>("Sprites\\blowup"+(i+1));
			}

			blowups = new GameObject[maxBlowups];
			for (int i = 0; i < maxBlowups; i++)
			{
				blowups[i] = new GameObject(blowupTextures, maxBlowups, 3);
			}

			fontGameHUD = content.Load<SpriteFont>(@"Fonts\GameHUD");

			// Center the pause string on the screen.
			Vector2 pauseMeasure = fontGameHUD.MeasureString(pauseString);
			pauseDrawPoint.X = (float)(centerXY.X - pauseMeasure.X / 2.0);
			pauseDrawPoint.Y = (float)(centerXY.Y - pauseMeasure.Y / 2.0);

			viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
				ScreenManager.GraphicsDevice.Viewport.Height);
			
			// Resets ball count, speeds and counter; also moves to LevelWait when level wait is
			// on, so the first level can wait for A too.
			SetLevel(1);
			// The first extra-catcher threshold; AddScore adds the same step each time one is
			// earned, so a zero or negative setting disables awards.
			nextExtra = Options.extraPoints[Options.currentExtra];


			ScreenManager.songs.Play(Options.currentSongName);


			// setup sound effects
			sfxCatchBall  = new SFXTracker(content.Load<SoundEffect>("Sounds\\zap 1"), maxBallSFX);
			sfxShootBall  = new SFXTracker(content.Load<SoundEffect>("Sounds\\shoot 1"), maxBallSFX);
			sfxMissBall   = new SFXTracker(content.Load<SoundEffect>("Sounds\\miss 1"), maxBallSFX);
			sfxExtra      = new SFXTracker(content.Load<SoundEffect>("Sounds\\life 1"), 1);

			// Loading is done - keep the game from trying to catch up on the time spent.
            ScreenManager.Game.ResetElapsedTime();
   
			base.LoadContent();
		}

		/// <summary>
		/// Unload graphics content used by the game.
		/// </summary>
		public override void UnloadContent()
		{
			content.Unload();
			base.UnloadContent();
		}


		/// <summary>
		/// Updates the state of the game.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// High score has been entered and named - exit to main menu.
			if (currGameState == GameState.HighScoreExit)
			{
				// Gracefully return to the menu screen.
				foreach (GameScreen screen in ScreenManager.GetScreens())
					screen.ExitScreen();

				ScreenManager.AddScreen(new BackgroundScreen(), ControllingPlayer);
				ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
				ScreenManager.AddScreen(new HighScoresScreen(), ControllingPlayer);
				return;
			}

			// Gameplay independent of any screen transition - that's in base class GameScreen.cs 
			// Active does not transition or notifying message boxes.
			if (IsActive && !Guide.IsVisible)
			{
				// Update FPS counter.
				deltaFPSTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

				// Update frame counter for all sprites - frames not dependent on game state.
				foreach (GameObject obj in players)
				{
					obj.UpdateFrame();
				}

				cannon.UpdateFrame();

				// Update chain highlight Slide-In
				if (chainSlideIn > 0)
				{
					// While above the hold span the banner is sliding and counts down by 10 per
					// frame; in the hold span it counts down by 1, so 400 takes 28 + 120 = 148
					// frames.
					if (chainSlideIn > iceChainHoldFrames) 
						chainSlideIn -= 10;
					else
						chainSlideIn--;

					if (chainSlideIn < 0)
						chainSlideIn = 0;
				}

				if (currGameState == GameState.Gameplay)
				{
					// Shoot a new iceball?
					//  Shoot only when current level iceball count has not yet been reached
					if (currLevelIceballs < maxLevelIceballs)
					{
						counter++;

						// A fresh random limit each frame means a shot fires after an irregular
						// wait, averaging well under a second at 60 updates per second.
						if (counter >= random.Next(60))
						{

							counter = 0;

							ShootIceBall();
						}
					}
					else if (!anyBallAlive)
					{
						// New level increments level and sets the ball count and velocities.
						SetLevel(level + 1);
					}
					

					UpdateIceBalls();
					UpdateBlowups();

					// Update cannon.
					cannon.rotation += cannonDirection * cannonVelocityFactor;
					// Keeps rotation within [0, 2π); the upper wrap snaps to 0, dropping the small
					// overshoot.
					if (cannon.rotation < 0)
						cannon.rotation += MathHelper.ToRadians(360);
					else if (cannon.rotation >= MathHelper.ToRadians(360))
						cannon.rotation = 0;
				}
				else if (currGameState == GameState.Blowup || currGameState == GameState.LevelWait)
				{
					// Update iceball - for e.g., ball countdown to blowup only.
					foreach (GameObject ball in iceballs)
					{
						if (ball.alive)
						{
							ball.UpdateFrame();
						}
					}

					// Update blowups.
					UpdateBlowups();
				}
			}
		}


		/// <summary>
		/// Shoot an iceball from the cannon using the current level iceball velocity.
		/// </summary>
		public void ShootIceBall()
		{
			// Create a new ball.
			//  Note: As long as the game logic in Update() does not consider position
			// of ball offscreen, we can create and destroy balls as we like.
			foreach (GameObject ball in iceballs)
			{
				// If all maxIceballs slots are alive no ball is fired, and currLevelIceballs is
				// left unchanged, so the shot is simply delayed.
				if (!ball.alive)
				{
					ball.alive = true;
					anyBallAlive = true;

					currLevelIceballs += 1;

					// Position is the sprite's top-left corner, so subtracting center puts the
					// ball's middle on the cannon hub.
					ball.position = cannon.position - ball.center;
					ball.velocity = new Vector2((float) Math.Cos(cannon.rotation),
						(float) Math.Sin(cannon.rotation)) * iceballVelocityFactor;

					// On odd levels the cannon changes direction less often.
					if (level % 2 == 1)
					{
						if (random.NextDouble() < 0.125f)
							cannonDirection = -cannonDirection;
					}
					else if (random.NextDouble() < 0.75f)
						cannonDirection = -cannonDirection;

					sfxShootBall.Play();

					break;
				}
			}
		}


		/// <summary>
		/// Called when a player clicks an OK box in the popup (clicking B will pass 
		/// through this general code for now)
		/// </summary>
		void GameOverConfirmed(object sender, PlayerIndexEventArgs e)
		{
			// A position of -1 means the score does not place in the table, so no name is asked
			// for.
			if (HighScores.FindScorePosition(score) == -1)
			{
				// Gracefully return to the menu screen.
				foreach (GameScreen screen in ScreenManager.GetScreens())
				{
					screen.ExitScreen();
				}

				ScreenManager.AddScreen(new BackgroundScreen(), ControllingPlayer);
				ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
				return;
			}

			sfxExtra.Play();

			string message               = "High Score Entry";
			string instructions			 = "You got a high score!  Please enter your name.";
			string availableText		 = HighScores.lastHighScoreName;

			if (Guide.IsTrialMode == true)
			{
				instructions += "\nUnlock the full version of Ice 9 to save your high scores between sessions!";
			}

			// Ask the player for a name for the high score.
			Guide.BeginShowKeyboardInput(
				e.PlayerIndex,
				message,
				instructions,
				availableText,
				GetHighScoreText,
				null);
		}


		void GetHighScoreText(IAsyncResult result)
		{
			// Get name from keyboard.
			HighScores.lastHighScoreName = Guide.EndShowKeyboardInput(result);
			// The position is looked up again after input because the table could have been
			// changed while the keyboard was showing.
			int newNamePosition = HighScores.FindScorePosition(score);

			if (newNamePosition >= 0)
			{
				HighScores.AddScoreAt(score, HighScores.lastHighScoreName, newNamePosition);
			}

			StorageTracker.Save(FileType.HighScores);

			// The screen change is deferred to Update through this state rather than made from the
			// keyboard callback.
			currGameState = GameState.HighScoreExit;
		}


		/// <summary>
		/// Add a new blowup explosion to replace the iceball.
		/// </summary>
		/// <param name="ball"></param>
		private void KillBall(GameObject ball)
		{
			ball.alive = false;

			foreach (GameObject blowup in blowups)
			{
				if (!blowup.alive)
				{
					blowup.alive = true;

					blowup.position.X = ball.position.X + ball.center.X;
					blowup.position.Y = ball.position.Y + ball.center.Y;

					sfxMissBall.Play();

					break;
				}
			}
		}


		/// <summary>
		/// Exclusive updates to iceballs in play.
		/// </summary>
		public void UpdateIceBalls()
		{
			anyBallAlive = false;

			// Update iceball.
			foreach (GameObject ball in iceballs)
			{
				if (ball.alive)
				{
					anyBallAlive = true;

					ball.position += ball.velocity;

					// Check if this ball is offscreen - off circlular orbit to the outside.
					Vector2 centerPoint = new Vector2(centerX - ball.center.X, centerY - ball.center.Y);
					// Measured from the hub to the ball's top-left, matched by offsetting the
					// centre by the ball's half-size; the extra 15 pixels let the ball clear the
					// outermost catcher first.
					if (Vector2.Distance(centerPoint, ball.position) >= radius + 15)
					{
						KillBall(ball);

						// Count a miss and reset the chain.
						miss++;
						currMiss++;
						currChain = 0;

						// Reaching the difficulty's miss limit costs one catcher and replays from
						// a lower level, not necessarily the end of the game.
						if (currMiss >= maxMiss[(int)Options.currentDifficulty])
						{
							// Game over, oh boy.
							currGameState = GameState.Blowup;

							// Kill remaining balls one after another with a small countdown delay between
							int currentFrames = 1;
							foreach (GameObject ballBlowup in iceballs)
							{
								if (ballBlowup.alive == true)
								{
									// Staggers the remaining balls 3 frames apart (1, 4, 7, ...)
									// so they burst one after another; UpdateBlowups kills each
									// when its countdown reaches zero.
									ballBlowup.countdownFrames = currentFrames;
									currentFrames += 3;
								}
							}

							currMiss = 0;

							// Lose one player - outermost first or innermost first per options.
							if (Options.currentOutsideFirst == true)
							{
								for (int i = 0; i < maxPlayers; i++)
								{
									if (players[i].alive == true)
									{
										players[i].alive = false;
										break;
									}
								}
							}
							else
							{
								for (int i = maxPlayers-1; i >= 0; i--)
								{
									if (players[i].alive == true)
									{
										players[i].alive = false;
										break;
									}
								}
							}
						}
					}
					else
					{
						// Update bounding rectangles for collision detection.
						ball.transform = Matrix.CreateTranslation(
							new Vector3(ball.position, 0.0f)
						);

						ball.boundingRect = CalculateBoundingRectangle(
							new Rectangle(
								0,
								0,
								ball.width,
								ball.height),
							ball.transform
						);


						ball.UpdateFrame();
					}
				}
			}
		}


		/// <summary>
		/// Update all blowups, including playing out blow up animation for destroyed player.
		/// </summary>
		public void UpdateBlowups()
		{
			bool anyBlowup = false;
			int oldFrame;

			// Update blowups.
			foreach (GameObject blowup in blowups)
			{
				if (blowup.alive)
				{
					oldFrame = blowup.currFrameShowing;
					blowup.UpdateFrame();
					// A drop in frame index means the animation wrapped past its last frame, which
					// ends this blowup.
					if (oldFrame > blowup.currFrameShowing) //would go back to beginning since last frame or not looping
					{
						blowup.alive = false;
					}
					else
					{
						anyBlowup = true;
					}
				}
			}

			// Even if no players are left. wait for blowup players to finish blow up animation.
			if (currGameState == GameState.Blowup)
			{
				// Update iceball for Blowup i.e., if ball countdown to blowup on game over only.
				foreach (GameObject ball in iceballs)
				{
					if (ball.alive)
					{
						anyBlowup = true;

						// countdownFrames is assumed to reach zero through UpdateFrame, which runs
						// on live balls in the Blowup state.
						if (ball.countdownFrames == 0)
							KillBall(ball);
					}
				}

				// The Blowup state lasts until every burst animation and every staggered ball is
				// gone; only then is the game-over or replay decided.
				if (!anyBlowup && currGameState == GameState.Blowup)
				{
					// Check if all players are dead - end of game.
					bool allDead = true;
					for (int i = 0; i < maxPlayers; i++)
					{
						if (players[i].alive == true)
						{
							allDead = false;
							break;
						}
					}
					
					if (allDead == true)
					{
						MessageBoxScreen gameOverMessageBox;

						gameOverMessageBox = new MessageBoxScreen("GAME OVER", false);
						// Both accept and cancel go to the same handler, so dismissing the box
						// either way leads to high-score entry or the menu.
						gameOverMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(GameOverConfirmed);
						gameOverMessageBox.Cancelled += new EventHandler<PlayerIndexEventArgs>(GameOverConfirmed);
						ScreenManager.AddScreen(gameOverMessageBox, ControllingPlayer);
					}
					else
					{
						// Replay the previous level (level 1 stays at level 1).
						if (level == 1)
							SetLevel(1);
						else
							SetLevel(level - 1);
					}
				}
			}
		}


		/// <summary>
		/// Lets the game respond to player input: pausing, starting a waiting level,
		/// turning the players and catching iceballs.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			// Only look for input if a game or level is active.
			if (currGameState == GameState.Gameplay || currGameState == GameState.LevelWait)
			{
				// Look up inputs for the active player profile.
				int playerIndex = (int)ControllingPlayer.Value;

				KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
				GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

				// The game pauses either if the user presses the pause button, or if
				// they unplug the active gamepad. This requires us to keep track of
				// whether a gamepad was ever plugged in, because we don't want to pause
				// on PC if they are playing with a keyboard and have no gamepad at all!
				bool gamePadDisconnected = !gamePadState.IsConnected &&
										   input.GamePadWasConnected[playerIndex];

				if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
				{
					ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
				}
				else
				{
					PlayerIndex player;
					if (currGameState == GameState.LevelWait && input.IsNewButtonPress(Buttons.A, ControllingPlayer, out player))
					{
						currGameState = GameState.Gameplay;
					}

					// Determine the rotation angle of the players based on the left thumbstick.
					Vector2 direction = gamePadState.ThumbSticks.Left;
					if (direction.X != 0.0f || direction.Y != 0.0f)
					{
						direction.Normalize();
						// Acos gives 0..π; it is negated and flipped by the sign of Y to give a
						// full-circle angle matching the stick, then wrapped into [0, 2π).
						float angle = -(float)Math.Acos(direction.X);
						if (direction.Y < 0)  // I.e., for a negative Y, was above 180 and now below for declining continued value
							angle = -angle;
						if (angle < 0)
							angle += MathHelper.ToRadians(360);
						else if (angle >= MathHelper.ToRadians(360))
							angle = 0;

							// Turn the shortest way.
								// Rotate all players in unison.
								if (players[0].rotation > angle)
								{
									// A gap over 180° means the other way is shorter, so the
									// catcher turns across the 0/360 seam; the clamp below stops
									// it overshooting the target on the direct path.
									if (players[0].rotation - angle > MathHelper.ToRadians(180))
									{
										players[0].rotation += playerVelocityFactor;
									}
									else
									{
										players[0].rotation -= playerVelocityFactor;
									}
									if (players[0].rotation < angle)
										players[0].rotation = angle;
								}
								else if (players[0].rotation < angle)
								{
									if (angle - players[0].rotation > MathHelper.ToRadians(180))
									{
										players[0].rotation -= playerVelocityFactor;
									}
									else
									{
										players[0].rotation += playerVelocityFactor;
									}
									if (players[0].rotation > angle)
										players[0].rotation = angle;
								}

						if (players[0].rotation < 0)
							players[0].rotation += MathHelper.ToRadians(360);
						else if (players[0].rotation >= MathHelper.ToRadians(360))
							players[0].rotation = 0;
					}
					
					// Set player positions regardless of input at the time.
					for (int i = 0; i < maxPlayers; i++)
					{
						// Every catcher follows catcher 0, which carries the single shared
						// rotation even when catcher 0 is not alive.
						players[i].rotation = players[0].rotation;
						players[i].position.X = (float)Math.Cos(players[0].rotation) * 
											(radius-playerSeparation*i) + centerX;
						players[i].position.Y = (float)Math.Sin(players[0].rotation) *
											(radius-playerSeparation*i) + centerY;

						// Update bounding rectangles for collision detection.
						//  Note that you can use transform matrices relative to a point other
						// than the origin of the coordinate system.  This matrix translates
						// the sprite texture rectangle so that its origin (center) lies at
						// the origin of the coordinate system. Then we perform a rotation,
						// then finally a translation that places the sprite center at the
						// desired position in world space.
						players[i].transform = Matrix.CreateTranslation(
							new Vector3(-players[i].center, 0.0f)) *
							Matrix.CreateRotationZ(players[i].rotation) *
							Matrix.CreateTranslation(
							new Vector3(players[i].position, 0.0f));

						players[i].boundingRect = CalculateBoundingRectangle(
							new Rectangle(
								0,
								0,
								players[i].width,
								players[i].height),
							players[i].transform
						);

						if (players[i].alive == true)
						{
							// Check for a collision with iceball.
							foreach (GameObject ball in iceballs)
							{
								if (ball.alive)
								{
									if (players[i].boundingRect.Intersects(ball.boundingRect))
									{
										if (IntersectPixels(
											players[i].transform,
											players[i].width, players[i].height,
											players[i].textureData[players[i].currFrameShowing],
											ball.transform,
											ball.width, ball.height,
											ball.textureData[ball.currFrameShowing]))
										{
											// Caught balls vanish without a blowup, and the break
											// limits each catcher to one ball per frame.
											ball.alive = false;

											AddScore(ballPoints);

											sfxCatchBall.Play();

											// Turn himself golden for 15 frames when he catches any ball.
											players[i].countdownFrames = 15;

											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}


		// Add score and handle chain rewards and extra players per Options.
		private void AddScore(int incScore)
		{
			score += incScore;

			currChain++;	// basically equivalent to any sequence of hits resulting in a chain reward being obtained.
			// Every chainRewardAmount catches without a miss forgives one miss and adds the chain
			// length as a bonus, e.g. 100 extra points at a chain of 100.
			if (currChain % chainRewardAmount == 0) 
			{
				if (currMiss > 0)
					currMiss--;

				score += currChain;	// Add bonus after some chain "cash" level reached.
			}

			// Check chain display.
			if (currChain % chainDisplayAmount == 0)
			{
				lastChain = currChain;
				chainSlideIn = iceChainHoldFrames + iceChainSlideFrames;
			}

			// Award an extra player
			if (nextExtra > 0 && score >= nextExtra)
			{
				sfxExtra.Play();

				// Add threshold of subsequent extra life credits too.
				nextExtra += Options.extraPoints[Options.currentExtra];

				if (Options.currentOutsideFirst == true)
				{
					// Only indices below maxPlayers-1 (or above 0) are revived, which matches the
					// end that UpdateIceBalls removes last; one catcher per threshold.
					for (int i = maxPlayers - 2; i >= 0; i--)
					{
						if (players[i].alive == false)
						{
							players[i].alive = true;
							break; // only add one new extra at a time - if any are missing
						}
					}
				}
				else
				{
					for (int i = 1; i < maxPlayers; i++)
					{
						if (players[i].alive == false)
						{
							players[i].alive = true;
							break; // only add one new extra at a time - if any are missing
						}
					}
				}
			}
		}


		/// <summary>
		/// Sets the current game play level.
		/// </summary>
		/// <param name="newLevel">New gameplay level.</param>
		protected void SetLevel(int newLevel)
		{
			if (Guide.IsTrialMode == true && score >= trialScoreMax[(int)Options.currentDifficulty])
			{
				ScreenManager.AddScreen(new UpsellScreen(), ControllingPlayer);
			}

			// Each level adds a new range of balls.
			level = newLevel;
			// Ball count and speeds grow linearly: level 3 on Normal fires 25 + 2×25 = 75 balls at
			// 1.0 + 2×0.15 = 1.3 velocity factor.
			maxLevelIceballs = baseLevelBalls + ((level - 1) * levelBallIncrement);

			iceballVelocityFactor = baseIceballVelocityFactor + (level - 1) * levelVelocityIncrement;
			cannonVelocityFactor = baseCannonVelocityFactor + (level - 1) * cannonVelocityIncrement;

			// Forces an immediate first shot once the level starts.
			counter = 999;
			currLevelIceballs = 0;

			if (Options.currentLevelWait == true) // only if level wait enabled - else simply go on with Gameplay
				currGameState = GameState.LevelWait;
			else
				currGameState = GameState.Gameplay;
		}


		/// <summary>
		/// Draw graphics relevant to the actual game - some additional drawing is
		/// generally performed by the base GameScreen (e.g., transition)
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// FPS Measurement/Tracking
			frames++;
			if (deltaFPSTime >= 1.0f)
			{
				fps = frames / deltaFPSTime;
				deltaFPSTime = 0;
				frames = 0;
			}

			ScreenManager.GraphicsDevice.Clear(Color.Black);

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			spriteBatch.Draw(backgroundTexture, viewportRect, Color.White);

			// Draw iceball sprites.
			foreach (GameObject ball in iceballs)
			{
				if (ball.alive)
				{
					spriteBatch.Draw(
						ball.sprites[ball.currFrameShowing],
						ball.position,
						Color.White
					);
				}
			}

			// Draw player sprites.
			foreach (GameObject player in players)
			{
				if (player.alive)
				{
					if (player.countdownFrames == 0)
					{
						spriteBatch.Draw(
							 player.sprites[player.currFrameShowing],
							 player.position,
							 null,
							 Color.White,
							 player.rotation,
							 player.center,
							 1.0f,
							 SpriteEffects.None,
							 0
						 );
					}
					else
					{
						spriteBatch.Draw(
							 player.spritesAlt[player.currFrameShowing],
							 player.position,
							 null,
							 Color.White,
							 player.rotation,
							 player.center,
							 1.0f,
							 SpriteEffects.None,
							 0
						 );
					}
				}
			}

			// Draw cannon sprite.
			spriteBatch.Draw(
				cannon.sprites[cannon.currFrameShowing],
				cannon.position,
				null,
				Color.White,
				cannon.rotation,
				cannon.center,
				1.0f,
				SpriteEffects.None,
				0
			);

			//************* HUD ************
			spriteBatch.DrawString(fontGameHUD, "Score:", scoreLabelDrawPoint, Color.Yellow); 
			spriteBatch.DrawString(fontGameHUD, score.ToString(), scorePointsDrawPoint, Color.Yellow);
			spriteBatch.DrawString(fontGameHUD, "Level:", levelLabelDrawPoint, Color.Yellow); 
			spriteBatch.DrawString(fontGameHUD, level.ToString(), levelValueDrawPoint, Color.Yellow);
			spriteBatch.DrawString(fontGameHUD, "Chain:", chainLabelDrawPoint, Color.Yellow); 
			spriteBatch.DrawString(fontGameHUD, currChain.ToString(), chainValueDrawPoint, Color.Yellow);

			chainCurrPoint = chainDestinationPoint;
			if (chainSlideIn > iceChainHoldFrames)
			{
				chainCurrPoint.X += (chainSlideIn - iceChainHoldFrames); 
			}

			// Show the chain message while it slides in and for the last iceChainHoldFrames, when it only holds.
			if (chainSlideIn > 0)
			{
				spriteBatch.DrawString(fontGameHUD, "Chain " + lastChain.ToString() + "!", chainCurrPoint, Color.Yellow);
			}
			
			// Show max misses and how many remain
			Vector2 leftBallOrigin = new Vector2(0, 0);
			Vector2 leftBallPoint = iceballLeftPoint;

			// One icon per allowed miss, each placed one texture height plus 10 pixels below the
			// last; all are gray while the Blowup state lasts.
			for (int i = 0; i < maxMiss[(int)Options.currentDifficulty]; i++)
			{
				// Show missed balls in gray and remaining ones in normal color.
				if ((i < currMiss) || (currGameState == GameState.Blowup))
				{
					spriteBatch.Draw(iceballTexture, leftBallPoint, null,
											Color.DarkSlateGray, 0.0f, leftBallOrigin, 1.0f, SpriteEffects.None, 0);
										
				}
				else
				{
					spriteBatch.Draw(iceballTexture, leftBallPoint, null,
											Color.White, 0.0f, leftBallOrigin, 1.0f, SpriteEffects.None, 0);
				}

				// Always increment for the next vertical ball in the HUD.
				leftBallPoint.Y += (iceballTexture.Height + 10.0f);  // 10 pixels of spacing
			}

			// Draw blowup sprites.
			foreach (GameObject blowup in blowups)
			{
				if (blowup.alive)
				{
					spriteBatch.Draw(
						blowup.sprites[blowup.currFrameShowing],
						blowup.position,
						null,
						Color.White,
						blowup.rotation,
						blowup.center,
						1.0f,
						SpriteEffects.None,
						0
					);
				}
			}

			if (currGameState == GameState.LevelWait && IsActive)
			{
				string pressAString = "Press A to start level " + level.ToString();
				Vector2 origin = new Vector2(fontGameHUD.MeasureString(pressAString).X / 2.0f, 0.0f);
				spriteBatch.DrawString(fontGameHUD, pressAString, pressAPoint, Color.Yellow, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
			}

			spriteBatch.End();

			// If the game is transitioning, let the ScreenManager fade in and out our
			// sprites by fading the entire backbuffer to black. And then interpolating
			// our sprite alpha as appropriate.
			if (TransitionPosition > 0)
			{
				ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
			}
		}


		/// <summary>
		/// Calculates an axis aligned rectangle which fully contains an arbitrarily
		/// transformed axis aligned rectangle.
		/// </summary>
		/// <param name="rectangle">Original bounding rectangle.</param>
		/// <param name="transform">World transform of the rectangle.</param>
		/// <returns>A new rectangle which contains the trasnformed rectangle.</returns>
		public static Rectangle CalculateBoundingRectangle(Rectangle rectangle,
			Matrix transform)
		{
			// Get all four corners in local space
			Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
			Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
			Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
			Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

			// Transform all four corners into global space
			Vector2.Transform(ref leftTop, ref transform, out leftTop);
			Vector2.Transform(ref rightTop, ref transform, out rightTop);
			Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
			Vector2.Transform(ref rightBottom, ref transform, out rightBottom);

			// Find the minimum and maximum extents of the rectangle in world space
			Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
				Vector2.Min(leftBottom, rightBottom));
			Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
				Vector2.Max(leftBottom, rightBottom));

			// Return that as a rectangle
			return new Rectangle((int)min.X, (int)min.Y,
				(int)(max.X - min.X), (int)(max.Y - min.Y));
		}


		/// <summary>
		/// Determines if there is overlap of the non-transparent pixels
		/// between two sprites.
		/// </summary>
		/// <param name="transformA">World transform of the first sprite.</param>
		/// <param name="widthA">Width of the first sprite's texture.</param>
		/// <param name="heightA">Height of the first sprite's texture.</param>
		/// <param name="dataA">Pixel color data of the first sprite.</param>
		/// <param name="transformB">World transform of the second sprite.</param>
		/// <param name="widthB">Width of the second sprite's texture.</param>
		/// <param name="heightB">Height of the second sprite's texture.</param>
		/// <param name="dataB">Pixel color data of the second sprite.</param>
		/// <returns>True if non-transparent pixels overlap; false otherwise</returns>
		public static bool IntersectPixels(Matrix transformA, int widthA,
			int heightA, Color[] dataA, Matrix transformB, int widthB,
			int heightB, Color[] dataB)
		{
			// Calculate a matrix which transforms from A's local space into
			// world space and then into B's local space
			Matrix transformAToB = transformA * Matrix.Invert(transformB);

			// When a point moves in A's local space, it moves in B's local space with a
			// fixed direction and distance proportional to the movement in A.
			// This algorithm steps through A one pixel at a time along A's X and Y axes
			// Calculate the analogous steps in B:
			Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, transformAToB);
			Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, transformAToB);

			// Calculate the top left corner of A in B's local space
			// This variable will be reused to keep track of the start of each row
			Vector2 yPosInB = Vector2.Transform(Vector2.Zero, transformAToB);

			// For each row of pixels in A
			for (int yA = 0; yA < heightA; yA++)
			{
				// Start at the beginning of the row
				Vector2 posInB = yPosInB;

				// For each pixel in this row
				for (int xA = 0; xA < widthA; xA++)
				{
					// Round to the nearest pixel
					int xB = (int)Math.Round(posInB.X);
					int yB = (int)Math.Round(posInB.Y);

					// If the pixel lies within the bounds of B
					if (0 <= xB && xB < widthB &&
						0 <= yB && yB < heightB)
					{
						// Get the colors of the overlapping pixels
						Color colorA = dataA[xA + yA * widthA];
						Color colorB = dataB[xB + yB * widthB];

						// If both pixels are not completely transparent,
						if (colorA.A != 0 && colorB.A != 0)
						{
							// then an intersection has been found
							return true;
						}
					}

					// Move to the next pixel in the row
					posInB += stepX;
				}

				// Move to the next row
				yPosInB += stepY;
			}
			// No intersection found
			return false;
		}
	}
}
