/*
 * Keeps the current and previous keyboard and gamepad state for each of four players and turns
 * them into edge-triggered queries, where a press counts only on the update in which the key or
 * button goes from up to down. Update must run once per frame before any query, because it moves
 * current into last and then polls fresh state. The menu properties combine keys and buttons
 * across all players, while the PlayerIndex overloads check one player. Button queries also record
 * the player who pressed in lastActiveIndex.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields




        /// <summary>
        /// Arrays are indexed by (int)PlayerIndex, so players One to Four map to slots 0 to 3.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Set as a side effect of any button query that finds a new press; keyboard queries leave
        /// it unchanged.
        /// </summary>
        public PlayerIndex lastActiveIndex;

        /// <summary>
        /// Set by Update once a pad has been seen connected, so an unplugged pad can be told
        /// from one that was never there.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }


        #endregion



        #region Public Methods


        public bool MenuUp
        {
            // LeftThumbstickUp is read as a button, so pushing the stick past its threshold reads
            // as one press until it is released again.
            get { return IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.DPadUp) || IsNewButtonPress(Buttons.LeftThumbstickUp); }
        }


        /// <summary>
        /// Checks for a "menu down" input action.
        /// </summary>
        public bool MenuDown
        {
            get { return IsNewKeyPress(Keys.Down) || IsNewButtonPress(Buttons.DPadDown) || IsNewButtonPress(Buttons.LeftThumbstickDown); }
        }


        /// <summary>
        /// Checks for a "menu select" input action.
        /// </summary>
        public bool MenuSelect
        {
            get { return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) || IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.Start); }
        }


        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// </summary>
        public bool MenuCancel
        {
            get { return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back); }
        }


        /// <summary>
        /// Checks for a "pause the game" input action.
        /// </summary>
        public bool PauseGame
        {
            // Escape and Back are also cancel inputs, so a screen that checks both on the same
            // frame sees both as true.
            get { return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.Back) || IsNewButtonPress(Buttons.Start); }
        }


        public void Update()
        {

            // Last must be copied before the new state is read, or current and last would match
            // and no press would ever be new. Before the first call both arrays hold defaults with
            // nothing pressed.
            for (int i = 0; i < MaxInputs; i++)
            {

                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Keyboard.GetState with a PlayerIndex reads that player's own keyboard.
                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;

            }
        }


        /// <summary>
        /// Helper for checking if a key was pressed during this update.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            // Returns at the first player found pressing, so later players are not checked.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)i))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Helper for checking if a key was pressed during this update by a specific player
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
            return (CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) &&
                    LastKeyboardStates[(int)playerIndex].IsKeyUp(key));
        }


        /// <summary>
        /// Helper for checking if a key was pressed during this update by the controlling player,
        /// or by any player when controllingPlayer is null; playerIndex reports who pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                return IsNewKeyPress(key, playerIndex);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)i))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }


        /// <summary>
        /// Helper for checking if a button was pressed during this update
        /// by any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            // Stops at the first match, so when several players press together lastActiveIndex
            // names the lowest index.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Helper for checking if a button was pressed during this update by a specific player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {

            bool pressed = (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) &&
                    LastGamePadStates[(int)playerIndex].IsButtonUp(button));

            if (pressed)
                lastActiveIndex = playerIndex;

            return pressed;
        }

        /// <summary>
        /// Helper for checking if a button was pressed during this update by the controlling
        /// player, or by any player when controllingPlayer is null; playerIndex reports who
        /// pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                return IsNewButtonPress(button, playerIndex);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// Checks for a "menu select" input action from a specific player,
        /// reading both the keyboard and the gamepad.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            // Evaluation stops at the first true check, so a button check, and with it the
            // lastActiveIndex update, runs only if no earlier key or button matched.
            return (IsNewKeyPress(Keys.Space, playerIndex) ||
                    IsNewKeyPress(Keys.Enter, playerIndex) ||
                    IsNewButtonPress(Buttons.A, playerIndex) ||
                    IsNewButtonPress(Buttons.Start, playerIndex));
        }

        /// <summary>
        /// Checks for a "menu cancel" input action from a specific player,
        /// reading both the keyboard and the gamepad.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex playerIndex)
        {
            return (IsNewKeyPress(Keys.Escape, playerIndex) ||
                    IsNewButtonPress(Buttons.B, playerIndex) ||
                    IsNewButtonPress(Buttons.Back, playerIndex));
        }

        /// <summary>
        /// Checks for a "menu cancel" input action from the controlling player, or from any
        /// player when controllingPlayer is null; playerIndex reports who pressed it.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Checks for a "menu left" input action from the controlling player, or from any player
        /// when controllingPlayer is null.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Checks for a "menu right" input action from the controlling player, or from any player
        /// when controllingPlayer is null.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Checks for a "pause the game" input action from the controlling player, or from any
        /// player when controllingPlayer is null.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex));
        }

        #endregion

    }

   
}
