/*
 * Reads one player's controller each frame and turns it into movement, look and button fields that
 * other code reads. update() first updates idle time from the previous frame's state, then runs
 * the keyboard, Xbox or joystick reader. It then toggles menu mode and, while the menu is open,
 * turns movement into one-shot menu commands and zeroes the gameplay inputs. The keyboard and
 * joystick readers look keys up in the map that the constructor builds from gameData defaults; the
 * Xbox reader goes through xboxWrapper. Each reader ends in scaleMovement, which limits diagonal
 * input, applies walk or run speed and scales look by sensitivity.
 */
using UnityEngine;

public class characterInput {
    public enum ControllerType { NONE, KBD, XBOX, JOY }
	
    public ControllerType type;
    public inputConfig config = new inputConfig();
    public Vector2 look = new Vector2();
    public Vector2 move = new Vector2();
    /// <summary>
    /// Each "Press" field is true only on the frame its button goes from up to down; the matching
    /// plain field holds the button's current state.
    /// </summary>
    public bool aim = false, fire = false, throwItem = false, throwItemPress = false;
    public bool nextItem = false, nextItemPress = false;
    public bool nextLight = false, nextLightPress = false;
    public bool pickup = false, pickupPress = false;
    public bool dropItem = false, dropItemPress = false;
    /// <summary>
    /// isRunning keeps last frame's run value so that scaleMovement can keep running on after the
    /// run button is released.
    /// </summary>
    protected bool isRunning = false, run = false;
    public bool any = false;
    public bool menuButton = false, menuButtonPress = false;
    public bool menuMode = false;
    public bool disableMenu = false;
    /// <summary>
    /// Menu command codes are 1 up, 2 down, 3 right, 4 left, 5 confirm and 0 none; menuCommandLock
    /// makes a held input report its code on one frame only.
    /// </summary>
    public int menuCommand = 0;
    public bool menuCommandLock = false;
    public bool lockView = false;
    public float idleTime = 0f;
    private int controllerID = 0;
    public float dynamicAimSensitivity = .5f;
    /// <summary>
    /// Global ids are 1 for keyboard, 2 to 5 for Xbox pads and 6 to 7 for joysticks, with both ends
    /// of each range included.
    /// </summary>
    public static int ID_RANGE_KEYBOARD = 1;
    public static int[] ID_RANGE_XBOX = new int[]{2,5};
    public static int[] ID_RANGE_JOYSTICK = new int[]{6,7};

    public characterInput(ControllerType c, int id) {
        if (c == ControllerType.JOY || c == ControllerType.KBD) {
            for (int i = 0; i < config.identifiers.Length; ++i) {
                // Only keyboard and joystick get a key map; in each default the placeholder " X "
                // is replaced by the id passed in, and entries containing "trigger" are later read
                // as axes.
                config.map[i] = gameData.Instance.defaultKeyPressFor(config.identifiers[i], id);
                config.map[i] = config.map[i].Replace(" X ", " " + id + " ");
                config.isAxisMappedToBtn[i] = config.map[i].Contains("trigger");
            }
        }
        this.set(c, id);
    }

    public void set(ControllerType c, int id) {
        type = c;
        controllerID = id;
    }

    public void update() {
        idleTime += Time.deltaTime;
        // This runs before the readers, so it tests the inputs left from the previous frame.
        if (anyCommand()) idleTime = 0;

        if (type == ControllerType.XBOX) {
            updateXBOX();
        } else if (type == ControllerType.KBD) {
            updateKBD();
        } else if (type == ControllerType.JOY) {
            updateJoystick();
        }

        if (menuButtonPress) {
            // A press toggles the menu, but while disableMenu is set a press can only close it.
            menuMode = !menuMode && !disableMenu;
        }

        // Vertical input wins over horizontal, and both win over confirm.
        if (menuMode) {
            if (move.y > 0) {
                menuCommand = 1;
            } else if (move.y < 0) {
                menuCommand = 2;
            } else if (move.x > 0) {
                menuCommand = 3;
            } else if (move.x < 0) {
                menuCommand = 4;
            } else if (type == ControllerType.KBD && GetKey("space")) {
                menuCommand = 5;
            } else if (type == ControllerType.XBOX && xboxWrapper.button(xboxWrapper.btn.a, controllerID)) {
                menuCommand = 5;
            } else if (type == ControllerType.JOY && (GetKey("joystick " + controllerID + " button 0") || GetKey("joystick " + controllerID + " button 14"))) {
                menuCommand = 5;
            } else {
                menuCommand = 0;
                menuCommandLock = false;
            }
            
            // Holding up gives 1 on the first frame and sets the lock; later frames give 0 until
            // all input is released, which clears the lock.
            if (menuCommand > 0 && !menuCommandLock) {
                menuCommandLock = true;
            } else {
                menuCommand = 0;
            }

            // Gameplay fields are zeroed so the character does not move while the menu is open;
            // menuButton is left alone so the next press can close it.
            clearInputs();
        }
    }

    private void clearInputs() {
        move.x = 0;
        move.y = 0;
        look.x = 0;
        look.y = 0;
        run = false;
        aim = false;
        fire = false;
        nextItem = false;
        nextItemPress = false;
        nextLight = false;
        nextLightPress = false;
        throwItem = false;
        throwItemPress = false;
        pickup = false;
        pickupPress = false;
        dropItem = false;
        dropItemPress = false;
    }

    public bool anyCommand() {
        if (run) return true;
        if (aim) return true;
        if (fire) return true;
        if (nextItem) return true;
        if (nextLight) return true;
        if (throwItem) return true;
        if (pickup) return true;
        if (dropItem) return true;
        if (Mathf.Abs(move.x) > 0.01f) return true;
        if (Mathf.Abs(move.y) > 0.01f) return true;
        return false;
    }

    private bool GetKey(string button) {
        // An empty mapping counts as unbound.
        if (button == string.Empty) return false;
        return Input.GetKey(button);
    }

    private bool GetKey(inputConfig.id button) {
        // Trigger entries name an axis and count as pressed above 0.6.
        if (config.isAxisMappedToBtn[(int)button]) { 
            return Input.GetAxis(config.button(button)) > 0.6f;
        } else if (config.button(button) != string.Empty) {
            return Input.GetKey(config.button(button));
        } else {
            return false;
        }
    }

    private void updateJoystick() {
        move.x = 0f;
        move.y = 0f;
        // Stick axes are read first and then overridden by any mapped digital direction; if both
        // are held, DOWN wins over UP and RIGHT wins over LEFT.
        move.x = Input.GetAxis("Joystick "+controllerID+" Move X");
        move.y = Input.GetAxis("Joystick "+controllerID+" Move Y");
        
        if (GetKey(inputConfig.id.UP)) move.y = 1f;
        if (GetKey(inputConfig.id.DOWN)) move.y = -1f;
        if (GetKey(inputConfig.id.LEFT)) move.x = -1f;
        if (GetKey(inputConfig.id.RIGHT)) move.x = 1f;
        
        look.x = Input.GetAxis("Joystick "+controllerID+" Look X");
        look.y = Input.GetAxis("Joystick "+controllerID+" Look Y");
        // The dead zone is used only for the joystick look stick; mouse deltas are used as they
        // come.
        look = removeDeadZone(look);

        updateKeyBtns();
    }

    private void updateKBD() {
        move.x = 0f;
        move.y = 0f;
        if (GetKey(inputConfig.id.UP)) move.y = 1f;
        if (GetKey(inputConfig.id.DOWN)) move.y = -1f;
        if (GetKey(inputConfig.id.LEFT)) move.x = -1f;
        if (GetKey(inputConfig.id.RIGHT)) move.x = 1f;

        look.x = Input.GetAxis("Mouse X");
        look.y = Input.GetAxis("Mouse Y");

        updateKeyBtns();
    }

    private void updateKeyBtns() {
        run = GetKey(inputConfig.id.RUN);
        // Creep halves movement before scaling, so (1,0) becomes 0.5 and ends as 1.5 at walk
        // speed.
        if (GetKey(inputConfig.id.CREEP)) {
            move.x /= 2;
            move.y /= 2;
        }
        aim = GetKey(inputConfig.id.AIM);
        fire = GetKey(inputConfig.id.FIRE);
        // Each press is found by comparing with last frame's stored value before that value is
        // overwritten.
        menuButtonPress = !menuButton && GetKey(inputConfig.id.MENU);
        menuButton = GetKey(inputConfig.id.MENU);
        nextItemPress = !nextItem && GetKey(inputConfig.id.NEXTITEM);
        nextItem = GetKey(inputConfig.id.NEXTITEM);
        nextLightPress = !nextLight && GetKey(inputConfig.id.NEXTLIGHT);
        nextLight = GetKey(inputConfig.id.NEXTLIGHT);
        throwItemPress = !throwItem && GetKey(inputConfig.id.THROW);
        throwItem = GetKey(inputConfig.id.THROW);
        pickupPress = !pickup && GetKey(inputConfig.id.PICKUP);
        pickup = GetKey(inputConfig.id.PICKUP);
        dropItemPress = !dropItem && GetKey(inputConfig.id.DROP);
        dropItem = GetKey(inputConfig.id.DROP);

        scaleMovement();
    }

    private float removeDeadZoneAxis(float input) {
        if (input >= 0) {
            // Values within 0.2 of zero give 0, and the rest are rescaled so that full deflection
            // stays 1: 0.6 gives 0.5, and -0.6 gives -0.5.
            return Mathf.Max(0f, (input - 0.2f) * 1.25f);
        } else {
            return -Mathf.Max(0f, (Mathf.Abs(input) - 0.2f) * 1.25f);
        }
    }

    private Vector2 removeDeadZone(Vector2 input) {
        input.x = removeDeadZoneAxis(input.x);
        input.y = removeDeadZoneAxis(input.y);
        return input;
    }
    
    private void updateXBOX() {
        run = xboxWrapper.button(xboxWrapper.btn.lb, controllerID);
        // The Xbox path sets no creep or drop input.
        move = xboxWrapper.leftStick(controllerID);
        
        look = xboxWrapper.rightStick(controllerID);
        look = removeDeadZone(look);

        aim = xboxWrapper.button(xboxWrapper.btn.lt, controllerID);
        fire = xboxWrapper.button(xboxWrapper.btn.rt, controllerID);
        throwItemPress = !throwItem && xboxWrapper.button(xboxWrapper.btn.rb, controllerID);
        throwItem = xboxWrapper.button(xboxWrapper.btn.rb, controllerID);
        nextItemPress = !nextItem && xboxWrapper.button(xboxWrapper.btn.b, controllerID);
        nextItem = xboxWrapper.button(xboxWrapper.btn.b, controllerID);
        nextLightPress = !nextLight && xboxWrapper.button(xboxWrapper.btn.x, controllerID);
        nextLight = xboxWrapper.button(xboxWrapper.btn.x, controllerID);
        menuButtonPress = !menuButton && xboxWrapper.button(xboxWrapper.btn.start, controllerID);
        menuButton = xboxWrapper.button(xboxWrapper.btn.start, controllerID);
        pickupPress = !pickup && xboxWrapper.button(xboxWrapper.btn.a, controllerID);
        pickup = xboxWrapper.button(xboxWrapper.btn.a, controllerID);

        scaleMovement();
    }

    private void scaleMovement() {
        if (lockView){
            look.x = 0;
            look.y = 0;
        }
        // Once running starts, it stays on while either move axis is past 0.5, even after the
        // button is released.
        if(isRunning) {
            if(Mathf.Abs(move.x) > 0.5 || Mathf.Abs(move.y) > 0.5) {
                run = true;
            }
        }
        isRunning = run;

        float magnitude = 1.0f;
        // Diagonals only: over unit length the vector is normalised, so (1,1) becomes about
        // (0.707,0.707). Otherwise it is scaled so that its larger axis is 0.74; for (0.6,0.6)
        // that gives magnitude 1.0465 and about (0.573,0.573), while (0.5,0.25) gives 0.827 and
        // stays unchanged.
        if (Mathf.Abs(move.x) > .001f && Mathf.Abs(move.y) > .001f) {
            if (Mathf.Pow(move.x,2) + Mathf.Pow(move.y,2) > 1f) {
                magnitude = Mathf.Sqrt(Mathf.Pow(move.x,2) + Mathf.Pow(move.y,2));
            } else if (Mathf.Abs(move.x) > Mathf.Abs(move.y)) {
                magnitude = Mathf.Sqrt(Mathf.Pow(move.x*(.74f/Mathf.Abs(move.x)),2) + Mathf.Pow(move.y*(.74f/Mathf.Abs(move.x)),2));
            } else {
                magnitude = Mathf.Sqrt(Mathf.Pow(move.y*(.74f/Mathf.Abs(move.y)),2) + Mathf.Pow(move.x*(.74f/Mathf.Abs(move.y)),2));
            }
        }
        if (magnitude > 1f) {
            move.x /= magnitude;
            move.y /= magnitude;
        }
        // Speed is applied after limiting, so each move component ends within 3 when walking or 4
        // when running.
        float walkSpeed = run ? 4f : 3f;
        move.x *= walkSpeed;
        move.y *= walkSpeed;
            
        // Sensitivity and inversion come before the aim multiplier; with the default 0.5, aiming
        // halves look speed.
        look.x *= config.sensitivity;
        look.y *= config.sensitivity;
        if (config.invertLook) {
            look.y = -look.y;
        }
        if (aim) {
            look.x *= dynamicAimSensitivity;
            look.y *= dynamicAimSensitivity;
        }
    }

    /// <summary>
    /// Rumble reaches Xbox pads only; other types ignore it.
    /// </summary>
    public void setRumble(float low, float high) {
        if (type == ControllerType.XBOX) {
            xboxWrapper.setRumble(low, high, controllerID);
        }
    }

    public static bool AnyActionButton(int id) {
        int controllerID = ControllerID(id);
        if (id == ID_RANGE_KEYBOARD) {
            // The keyboard accepts space or the a key as an action.
            return UnityEngine.Input.GetKey("space") || UnityEngine.Input.GetKey("a");
        } else if (ID_RANGE_XBOX[0] <= id && id <= ID_RANGE_XBOX[1]) {
            return xboxWrapper.button(xboxWrapper.btn.a, controllerID) || xboxWrapper.button(xboxWrapper.btn.start, controllerID);
        } else if (ID_RANGE_JOYSTICK[0] <= id && id <= ID_RANGE_JOYSTICK[1]) {
            return UnityEngine.Input.GetKey("joystick "+controllerID+" button 0") || UnityEngine.Input.GetKey("joystick "+controllerID+" button 14");
        }
        return false;
    }

    /// <summary>
    /// Xbox ids 2 to 5 map to 0 to 3, joystick ids 6 and 7 map to 1 and 2, and anything else maps
    /// to 0.
    /// </summary>
    public static int ControllerID(int id) {
        if (ID_RANGE_XBOX[0] <= id && id <= ID_RANGE_XBOX[1]) {
            return id - ID_RANGE_XBOX[0];
        } else if (ID_RANGE_JOYSTICK[0] <= id && id <= ID_RANGE_JOYSTICK[1]) {
            return 1 + id - ID_RANGE_JOYSTICK[0];
        } else {
            return 0;
        }
    }
}
