using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One player's options menu, shown while its input is in menu mode: up and down pick a line,
/// left and right change it, confirm toggles it or, on a key binding, takes the next key pressed.
/// Every change is saved at once and the control guide redrawn.
/// </summary>
public class playerMenuScript : MonoBehaviour {

	public Text text;
	public applyKeyToTextureScript keyCap; //the menu's key cap, showing the key being pressed
	protected playerScript player;
	protected int selected = 0;
	protected bool waitingForKey = false;
	protected string heldKey = string.Empty;

	/// <summary>
	/// The first lines are invert look, sensitivity and control guide; one line per binding follows.
	/// </summary>
	protected const int FIRSTKEYLINE = 3;

	public void init(playerScript p) {
		player = p;
		updateText();
	}

	/// <summary>
	/// Multi-character key names, drawn as wide key caps and read as named keys when rebinding.
	/// Mouse and joystick names are left out, since key caps test those first.
	/// </summary>
	public static List<string> specialChars() {
		List<string> list = new List<string>{
			"space", "return", "enter", "backspace", "tab", "escape", "delete", "insert",
			"home", "end", "page up", "page down", "up", "down", "left", "right",
			"left shift", "right shift", "left ctrl", "right ctrl", "left alt", "right alt",
			"left cmd", "right cmd", "alt gr", "caps lock", "numlock", "scroll lock",
			"clear", "pause", "help", "print screen", "sys req", "break", "menu",
			"[.]", "[/]", "[*]", "[-]", "[+]", "[equals]"
		};
		for (int i = 1; i <= 15; i++) {
			list.Add("f" + i);
		}
		for (int i = 0; i <= 9; i++) {
			list.Add("[" + i + "]");
		}
		return list;
	}

	public void updateText() {
		inputConfig c = player.input.config;
		string s = string.Empty;
		for (int i = 0; i < lineCount(); i++) {
			s += (i == selected) ? "> " : "  ";
			if (i == 0) {
				s += "invert look: " + (c.invertLook ? "on" : "off");
			} else if (i == 1) {
				s += "sensitivity: " + c.sensitivity.ToString("0.0");
			} else if (i == 2) {
				s += "control guide: " + (c.controlGuide ? "on" : "off");
			} else {
				s += c.identifiers[i - FIRSTKEYLINE] + ": " + ((waitingForKey && i == selected) ? "press a key" : c.map[i - FIRSTKEYLINE]);
			}
			s += "\n";
		}
		text.text = s;
	}

	int lineCount() {
		return FIRSTKEYLINE + player.input.config.map.Length;
	}

	void Update () {
		text.enabled = player.input.menuMode;
		if (!player.input.menuMode) {
			waitingForKey = false;
			return;
		}

		inputConfig c = player.input.config;
		string key = keyCap.getCurrentlyPressedKey();
		if (waitingForKey) {
			// The key must go down after confirm, so the confirm key itself is not taken.
			if (key != string.Empty && heldKey == string.Empty) {
				c.map[selected - FIRSTKEYLINE] = key;
				c.isAxisMappedToBtn[selected - FIRSTKEYLINE] = false;
				c.isDefault = false;
				waitingForKey = false;
				changed();
			}
			heldKey = key;
			return;
		}

		int command = player.input.menuCommand;
		if (command == 1) {
			selected = (selected + lineCount() - 1) % lineCount();
			updateText();
		} else if (command == 2) {
			selected = (selected + 1) % lineCount();
			updateText();
		} else if (command >= 3) {
			if (selected == 0) {
				c.invertLook = !c.invertLook;
			} else if (selected == 2) {
				c.controlGuide = !c.controlGuide;
			} else if (selected == 1 && command != 5) {
				float step = (command == 3) ? 0.1f : -0.1f;
				c.sensitivity = Mathf.Clamp(Mathf.Round((c.sensitivity + step) * 10f) / 10f, 0.1f, 5f);
			} else if (selected >= FIRSTKEYLINE && command == 5) {
				waitingForKey = true;
				heldKey = key;
				updateText();
				return;
			} else {
				return;
			}
			changed();
		}
	}

	void changed() {
		savePlayer.saveConfig(player);
		player.updateControlGuide();
		updateText();
	}
}
