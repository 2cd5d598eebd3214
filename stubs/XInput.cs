// Stand-in for the outside gamepad library XInputDotNetPure (not the library itself): there is no pad.
// GetState gives the state that the host or a test set with SetState (by default not connected, nothing
// pressed, sticks and triggers at zero); SetVibration keeps the motor values for GetVibration.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }
    public enum ButtonState { Pressed, Released }

    public struct GamePadButtons
    {
        // Held as "pressed" flags, so the default value is all released.
        readonly bool start, back, leftShoulder, rightShoulder, a, b, x, y;
        /// <summary>
        /// There are no Guide or stick-click buttons here; the library's GamePadButtons also has
        /// them.
        /// </summary>
        public GamePadButtons(ButtonState start, ButtonState back, ButtonState leftShoulder, ButtonState rightShoulder,
            ButtonState a, ButtonState b, ButtonState x, ButtonState y)
        {
            this.start = start == ButtonState.Pressed; this.back = back == ButtonState.Pressed;
            this.leftShoulder = leftShoulder == ButtonState.Pressed; this.rightShoulder = rightShoulder == ButtonState.Pressed;
            this.a = a == ButtonState.Pressed; this.b = b == ButtonState.Pressed;
            this.x = x == ButtonState.Pressed; this.y = y == ButtonState.Pressed;
        }
        static ButtonState S(bool p) => p ? ButtonState.Pressed : ButtonState.Released;
        public ButtonState Start => S(start);
        public ButtonState Back => S(back);
        public ButtonState LeftShoulder => S(leftShoulder);
        public ButtonState RightShoulder => S(rightShoulder);
        public ButtonState A => S(a);
        public ButtonState B => S(b);
        public ButtonState X => S(x);
        public ButtonState Y => S(y);
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public StickValue(float x, float y) { X = x; Y = y; }
            public float X { get; }
            public float Y { get; }
        }
        public GamePadThumbSticks(StickValue left, StickValue right) { Left = left; Right = right; }
        public StickValue Left { get; }
        public StickValue Right { get; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float left, float right) { Left = left; Right = right; }
        public float Left { get; }
        public float Right { get; }
    }

    public struct GamePadState
    {
        /// <summary>
        /// There is no DPad or PacketNumber here, unlike the library's GamePadState.
        /// </summary>
        public GamePadState(bool isConnected, GamePadButtons buttons, GamePadThumbSticks thumbSticks, GamePadTriggers triggers)
        {
            IsConnected = isConnected; Buttons = buttons; ThumbSticks = thumbSticks; Triggers = triggers;
        }
        public bool IsConnected { get; }
        public GamePadButtons Buttons { get; }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }
    }

    public static class GamePad
    {
        static readonly GamePadState[] states = new GamePadState[4];
        static readonly float[,] vibration = new float[4, 2];

        /// <summary>
        /// Sticks come back exactly as set; the library's GetState applies a dead zone by default.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex) => states[(int)playerIndex];
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            vibration[(int)playerIndex, 0] = leftMotor;
            vibration[(int)playerIndex, 1] = rightMotor;
        }

        // Host and test hooks.
        public static void SetState(PlayerIndex playerIndex, GamePadState state) => states[(int)playerIndex] = state;
        public static (float leftMotor, float rightMotor) GetVibration(PlayerIndex playerIndex) =>
            (vibration[(int)playerIndex, 0], vibration[(int)playerIndex, 1]);
        public static void Reset()
        {
            System.Array.Clear(states);
            System.Array.Clear(vibration);
        }
    }
}
