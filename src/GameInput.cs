/*
 * Maps the keyboard and the first gamepad onto one set of buttons and directions, polling both on
 * every call. Each method is true while any of its inputs is held: Z, X, C and V stand for A, B, X
 * and Y, and directions accept the arrow keys, WASD or the D-pad. There is no edge detection, so a
 * held input reads true on every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MassBreakers
{
    public class GameInput
    {
        public GameInput()
        {
        }

        public bool IsA()
        {
            // The non-short-circuit | reads the gamepad even when the key is already down; the
            // result is the same as with ||.
            return Keyboard.GetState().IsKeyDown(Keys.Z) | GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed;
        }

        public bool IsB()
        {
            return Keyboard.GetState().IsKeyDown(Keys.X) | GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed;
        }

        public bool IsX()
        {
            return Keyboard.GetState().IsKeyDown(Keys.C) | GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed;
        }

        public bool IsY()
        {
            return Keyboard.GetState().IsKeyDown(Keys.V) | GamePad.GetState(PlayerIndex.One).Buttons.Y == ButtonState.Pressed;
        }

        public bool IsUp()
        {
            KeyboardState keyState = Keyboard.GetState();
            return keyState.IsKeyDown(Keys.Up) | Keyboard.GetState().IsKeyDown(Keys.W) | GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed;
        }

        public bool IsDown()
        {
            KeyboardState keyState = Keyboard.GetState();
            return keyState.IsKeyDown(Keys.Down) | Keyboard.GetState().IsKeyDown(Keys.S) | GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed;
        }

        public bool IsLeft()
        {
            KeyboardState keyState = Keyboard.GetState();
            return keyState.IsKeyDown(Keys.Left) | Keyboard.GetState().IsKeyDown(Keys.A) | GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed;
        }

        public bool IsRight()
        {
            KeyboardState keyState = Keyboard.GetState();
            return keyState.IsKeyDown(Keys.Right) | Keyboard.GetState().IsKeyDown(Keys.D) | GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed;
        }
    }
}
