// Stand-in for XNA Framework 3.1: GamePadState. Everything derives from the held buttons; the
// thumbstick and trigger buttons also give full deflection, so IsButtonDown and the analog values
// agree. A default GamePadState has every button up.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadState
    {
        Buttons buttons;
        bool isConnected;

        internal GamePadState(Buttons buttons, bool isConnected)
        {
            this.buttons = buttons;
            this.isConnected = isConnected;
        }

        public bool IsConnected { get { return isConnected; } }

        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }

        public GamePadDPad DPad
        {
            get
            {
                return new GamePadDPad(State(Input.Buttons.DPadUp), State(Input.Buttons.DPadDown),
                                       State(Input.Buttons.DPadLeft), State(Input.Buttons.DPadRight));
            }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                return new GamePadThumbSticks(
                    Stick(Input.Buttons.LeftThumbstickLeft, Input.Buttons.LeftThumbstickRight,
                          Input.Buttons.LeftThumbstickUp, Input.Buttons.LeftThumbstickDown),
                    Stick(Input.Buttons.RightThumbstickLeft, Input.Buttons.RightThumbstickRight,
                          Input.Buttons.RightThumbstickUp, Input.Buttons.RightThumbstickDown));
            }
        }

        public GamePadTriggers Triggers
        {
            get
            {
                return new GamePadTriggers(IsButtonDown(Input.Buttons.LeftTrigger) ? 1f : 0f,
                                           IsButtonDown(Input.Buttons.RightTrigger) ? 1f : 0f);
            }
        }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return (buttons & button) != button;
        }

        ButtonState State(Buttons button)
        {
            return IsButtonDown(button) ? ButtonState.Pressed : ButtonState.Released;
        }

        Vector2 Stick(Buttons left, Buttons right, Buttons up, Buttons down)
        {
            Vector2 value = Vector2.Zero;
            if (IsButtonDown(left)) value.X -= 1f;
            if (IsButtonDown(right)) value.X += 1f;
            if (IsButtonDown(up)) value.Y += 1f;
            if (IsButtonDown(down)) value.Y -= 1f;
            return value;
        }
    }
}
