/*
 * Lets extra players join mid-game and animates the split-screen layout. While at least one player
 * lives, each frame polls one controller slot plus the keyboard for an action button and spawns a
 * spawnable player there, passing the first living player's playerScript to the factory, then sets
 * up its camera rect, mounts and saved data. Afterwards every player's camera rect slides toward
 * its slot from screens.
 */
using UnityEngine;
using System.Collections.Generic;

public class addMorePlayersScript : MonoBehaviour {
	
	void Start () {
		
	}

	/// <summary>
	/// Per-player cache of the child Camera, filled lazily by updateScreens so
	/// GetComponentInChildren runs once per player.
	/// </summary>
	Dictionary<GameObject,Camera> cameras;

	/// <summary>
	/// Controller slot polled this frame; it cycles 1, 2, 3, 0, so each Xbox offset is checked once
	/// every four frames.
	/// </summary>
	int currentCheckID = 1;
	void Update () {
		//count living players
		int livingPlayers = 0;
		playerScript playerSc = null;
		if(gameData.Instance.playerList != null){
			foreach(GameObject g in gameData.Instance.playerList){
				// Destroyed or null entries are skipped; playerSc ends up as the first living
				// player in list order.
				if(g && g.GetComponent<playerScript>().isAlive()){
					if(playerSc == null) playerSc = g.GetComponent<playerScript>();
					livingPlayers++;
				}
			}
		}
		
		// With no living player, nobody can join.
		if(livingPlayers > 0){
			int nextXboxMod = currentCheckID;
			if(++currentCheckID > 3){ //increment id and wrap around to zero
				currentCheckID = 0;
			}
			int id = nextXboxMod + characterInput.ID_RANGE_XBOX[0];
			if(xboxWrapper.on () && characterInput.AnyActionButton(id) && gameData.Instance.playerIsSpawnable(id)){
				GameObject p = playerFactory.addXboxPlayer(id,characterInput.ControllerID(id),playerSc);
				p.GetComponent<playerScript>().noIntro = true;
				p.GetComponent<playerScript>().setupCamera();
				// The camera starts at its initial rect, and updateScreens then slides it toward
				// its target rect.
				p.GetComponent<playerScript>().camScript.getCamera().rect = startingPoint(p);
				adjustMounts(p);
				savePlayer.load(p.GetComponent<playerScript>()); //also apply the last save data to the new player.
			}
			
			int joystickMod = nextXboxMod + characterInput.ID_RANGE_JOYSTICK[0];
			// Joystick joins need the Xbox wrapper off and only use offsets 0 and 1, so at most
			// two joystick ids are polled.
			if(!xboxWrapper.on() && nextXboxMod < 2 && characterInput.AnyActionButton(joystickMod) && gameData.Instance.playerIsSpawnable(joystickMod)){
				GameObject p = playerFactory.addJoystickPlayer(joystickMod,characterInput.ControllerID(joystickMod),playerSc);
				p.GetComponent<playerScript>().noIntro = true;
				p.GetComponent<playerScript>().setupCamera();
				p.GetComponent<playerScript>().camScript.getCamera().rect = startingPoint(p);
				adjustMounts(p);
				savePlayer.load(p.GetComponent<playerScript>()); //also apply the last save data to the new player.
			}
			
			if(characterInput.AnyActionButton(characterInput.ID_RANGE_KEYBOARD) && gameData.Instance.playerIsSpawnable(characterInput.ID_RANGE_KEYBOARD)){
				GameObject p = playerFactory.addKeyPlayer(characterInput.ID_RANGE_KEYBOARD,playerSc); 
				p.GetComponent<playerScript>().noIntro = true;
				p.GetComponent<playerScript>().setupCamera();
				p.GetComponent<playerScript>().camScript.getCamera().rect = startingPoint(p);
				adjustMounts(p);
				savePlayer.load(p.GetComponent<playerScript>()); //also apply the last save data to the new player.
			}
		}
		if(gameData.Instance != null && gameData.Instance.playerList != null){
			updateScreens();
		}
	}

	protected Rect startingPoint(GameObject p){
		return screens.Instance.getInitialScreen(gameData.Instance.playerList.IndexOf(p));
	}
	
	//actual intersect moving followed by rounder mover
	private float movFTo(float f, float dest){
		// The step is a third of the frame time, so a change of 1 takes about three seconds. With
		// deltaTime 0.03 the step is 0.01: f 0.5 toward 0 gives 0.49. Within one step it snaps to
		// dest so it does not jitter around it.
		float rectStep = Time.deltaTime / 3.000f;
		if(gameData.Instance.FAST_SPLITSCREEN){
			return dest;
		}else if(f < dest - rectStep){ // move towards a closer rectangle (in the way larger directions move first)
		    return f + rectStep;
		}else if(f > dest + rectStep){
		    return f - rectStep;
		}
		return dest;
	}
	private void moveCameraRectTo(Camera c, Rect r){
		Rect rr = c.rect;
		// Each edge and size moves at the same rate, so the largest differences finish last.
		rr = new Rect(movFTo(rr.xMin,r.xMin),movFTo(rr.yMin,r.yMin),movFTo(rr.width,r.width),movFTo(rr.height,r.height));
		c.rect = rr;
	}
	
	private void adjustMounts(GameObject added){
		// At exactly two players the first one is adjusted too, along with the newcomer; otherwise
		// only the added player gets the -0.3 z offset.
		if(gameData.Instance.playerList.Count == 2){
			foreach(GameObject play in gameData.Instance.playerList){
				play.GetComponent<playerCameraScript>().AdjustMounts(new Vector3(0,0,-0.3f));
			}
		}else{
			added.GetComponent<playerCameraScript>().AdjustMounts(new Vector3(0,0,-0.3f));
		}
	}
	
	private void updateScreens(){
		if(cameras == null){
			cameras = new Dictionary<GameObject, Camera>();
		}
		if(gameData.Instance.playerList != null && gameData.Instance.playerList.Count > 0){
			foreach(GameObject p in gameData.Instance.playerList){
				if(p != null){
					if(!cameras.ContainsKey(p)){
						cameras.Add(p,p.GetComponentInChildren<Camera>());
					}
					Camera c = cameras[p];
					// The target comes from the player's current list index, so if the order
					// changes the camera slides to the new slot.
					Rect r = screens.Instance.getScreen(gameData.Instance.playerList.IndexOf(p));
					if(c){
						moveCameraRectTo(c,r);
					}
				}
			}
		}
	}
}
