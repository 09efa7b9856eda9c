using System;
using Microsoft.Xna.Framework;

namespace IceNine
{
    /// <summary>
    /// One layer of the screen stack: a menu, a message box or the game itself. The ScreenManager
    /// updates and draws it, gives it input while it is on top, and moves it through its
    /// transitions.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields
        float transitionPosition = 1;
        ScreenState screenState = ScreenState.TransitionOn;
        bool otherScreenHasFocus;
        #endregion

        #region Properties
        /// <summary>
        /// A popup lets the screens below it stay drawn and keep transitioned on.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
        }

        /// <summary>
        /// 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - transitionPosition * 255); }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        /// <summary>
        /// Set by ExitScreen: the screen transitions off and then removes itself.
        /// </summary>
        public bool IsExiting { get; private set; }

        /// <summary>
        /// True while the screen is on (or coming on) and no screen above has taken the input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn || screenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player whose input this screen takes, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }
        #endregion

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Moves the transition on or off. Unlike HandleInput, this runs whether or not the
        /// screen is on top.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                screenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                screenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                screenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Steps the transition position towards 0 (direction -1) or 1 (direction 1); returns
        /// false once it gets there.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float step = 1;
            if (time > TimeSpan.Zero)
                step = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition = MathHelper.Clamp(transitionPosition + step * direction, 0, 1);

            return direction < 0 ? transitionPosition > 0 : transitionPosition < 1;
        }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Transitions the screen off before removing it, or removes it at once when it has no
        /// transition off.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }
    }
}
