/*
 * Reads XInput gamepad state for controllers 0 to 3 and exposes sticks, buttons and rumble. Stick
 * and button reads go through currentState. currentState polls each controller at most once per
 * frame and caches the result in the shared static arrays, so repeated reads within a frame agree.
 */
using UnityEngine;
using XInputDotNetPure;

public class xboxWrapper {

	public enum btn {a,b,x,y,rb,rt,lb,lt,start,back};
	public static GamePadState[] savedState = null;
	public static int[] savedTime;
	
	public static bool on () {
		return true;
	}
	
	public static Vector2 leftStick (int controllerId) {
		GamePadState s = currentState(controllerId);
		return new Vector2(s.ThumbSticks.Left.X, s.ThumbSticks.Left.Y);
	}
	
	public static Vector2 rightStick (int controllerId) {
		GamePadState s = currentState(controllerId);
		return new Vector2(s.ThumbSticks.Right.X, s.ThumbSticks.Right.Y);
	}
	
	public static GamePadState currentState (int id) {
		if (savedState == null)
		{
			savedState = new GamePadState[4];
			savedTime = new int[4];
		}
		
		// Compares against the frame number of the last poll; the arrays are allocated lazily with
		// 4 slots, so ids must be 0 to 3.
		if (Time.frameCount != savedTime[id])
		{
			GamePadState state = GamePad.GetState((PlayerIndex)id);
			savedState[id] = state;
			savedTime[id] = Time.frameCount;
			return state;
		}
			
		return savedState[id];
	}
	
	public static bool button (btn but, int controllerId) {
		GamePadState s = currentState(controllerId);
		switch (but)
		{
			case btn.a: return (s.Buttons.A == ButtonState.Pressed);
			case btn.b: return (s.Buttons.B == ButtonState.Pressed);
			case btn.x: return (s.Buttons.X == ButtonState.Pressed);
			case btn.y: return (s.Buttons.Y == ButtonState.Pressed);

			case btn.lb: return (s.Buttons.LeftShoulder == ButtonState.Pressed);
			// Triggers count as pressed above 0.1 of their analog range.
			case btn.lt: return (s.Triggers.Left > .1f);
			
			case btn.rb: return (s.Buttons.RightShoulder == ButtonState.Pressed);
			case btn.rt: return (s.Triggers.Right > .1f);

			case btn.back: return (s.Buttons.Back == ButtonState.Pressed);
			case btn.start: return (s.Buttons.Start == ButtonState.Pressed);
		}
		
		// Reached only for undefined enum values.
		return false;
	}
	
	public static void setRumble(float low, float high, int controllerId) {
		GamePad.SetVibration((PlayerIndex)controllerId, low, high);
	}
}
