// Stand-in for XNA Framework 3.1: GamePadButtons.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadButtons
    {
        Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }
        public ButtonState Start { get { return Get(Buttons.Start); } }
        public ButtonState BigButton { get { return Get(Buttons.BigButton); } }
        public ButtonState LeftShoulder { get { return Get(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(Buttons.RightShoulder); } }
        public ButtonState LeftStick { get { return Get(Buttons.LeftStick); } }
        public ButtonState RightStick { get { return Get(Buttons.RightStick); } }

        ButtonState Get(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
