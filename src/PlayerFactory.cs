/// <summary>
/// Spawns player characters at the level entry and keeps gameData's player bookkeeping in order.
/// addPlayers resets the player list, then recreates one player per active ID in keyboard, Xbox,
/// joystick order. The first one created stands at the entry point, and each later one is placed on
/// a nearby unobstructed navigation node through addPlayer's toPlayer path. The typed add methods
/// wrap addPlayer and set the input on the result. After each add, the list is sorted by player
/// number and camera IDs are renumbered; setupScreens then splits the screen among that list, and a
/// spectator camera is used when no one joins.
/// </summary>
public class playerFactory {
	
	public static UnityEngine.GameObject addPlayer(int id, playerScript toPlayer = null) {
		gameData.Instance.aliveCreatures+=1;
		
		
		UnityEngine.Vector3 posit = gameData.Instance.entryPoint.position;
		UnityEngine.Quaternion rot = gameData.Instance.entryPoint.rotation;
		
		
		System.Collections.Generic.List<UnityEngine.Object> playerObjs = new System.Collections.Generic.List<UnityEngine.Object>();
		playerObjs.Add(virtualResources.Instance.Load("player_prefabs/girl"));
		playerObjs.Add(virtualResources.Instance.Load("player_prefabs/boy"));

		if (toPlayer != null) {
			//this algorithm gets two ends of a chain in the nav system
			connectionChecker check  = new connectionChecker(0.6f, 1.4f);
			// The search starts from the player being joined, so the new player lands near it.
			check.selfGameObject = toPlayer.gameObject;
			waypointNode node = check.closestWalkableOrVisibleNode();
			
			UnityEngine.RaycastHit hitStand;
			
			int iterations = 0;
			
			// When joining an existing player, walks random links until a node has no obstruction
			// under it by ray or sphere cast. Count is the exclusive bound, so any link may be picked.
			bool rayhit  = UnityEngine.Physics.Raycast(node.transform.position + UnityEngine.Vector3.up*2, UnityEngine.Vector3.down, out hitStand, 1.4f, layers.ALLOBSTRUCTIONS( ));
			// Both casts start 2 units above the node and reach 1.4 down, so a node counts as
			// blocked when anything sits between 0.6 and 2 units above it. The sphere cast, with
			// radius 0.5, also catches obstructions the thin ray misses.
			bool spherehit  = UnityEngine.Physics.SphereCast(node.transform.position + UnityEngine.Vector3.up*2,0.5f, UnityEngine.Vector3.down, out hitStand, 1.4f, layers.ALLOBSTRUCTIONS( ));
			
			while ((++iterations < 1000) && (rayhit || spherehit)) {
				node = node.links[UnityEngine.Random.Range(0,node.links.Count)].linkednode;
			
				rayhit  = UnityEngine.Physics.Raycast(node.transform.position + UnityEngine.Vector3.up*2, UnityEngine.Vector3.down, out hitStand, 1.4f, layers.ALLOBSTRUCTIONS( ));
			       spherehit  = UnityEngine.Physics.SphereCast(node.transform.position + UnityEngine.Vector3.up*2,0.5f, UnityEngine.Vector3.down, out hitStand, 1.4f, layers.ALLOBSTRUCTIONS( ));

			}
		
			// After 999 hops without a clear node, the new player keeps the entry point and the
			// entry rotation.
			if (iterations < 1000) {
					posit = node.transform.position;
					rot = toPlayer.transform.rotation;
			}
		}
		
		// Abs((id+1)%2) gives 1 (boy) for even ids and 0 (girl) for odd ones, so id 2 loads the
		// boy prefab; Abs keeps negative ids in range too.
		UnityEngine.GameObject newplayer = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(playerObjs[UnityEngine.Mathf.Abs((id+1) % 2)], posit, rot);
		// The Contains check keeps IDs unique when addPlayers recreates players whose IDs are
		// already active.
		if (!gameData.Instance.activePlayerIDs.Contains(id))
			gameData.Instance.activePlayerIDs.Add(id);
		newplayer.GetComponent<playerScript>().playerNumber = id;
		gameData.Instance.activePlayerIDs.Sort();
		gameData.Instance.playerList.Add(newplayer);
		// Sorting by playerNumber makes the list order independent of join order; setupScreens
		// uses this order to assign screen slots.
		gameData.Instance.playerList.Sort(delegate(UnityEngine.GameObject g1, UnityEngine.GameObject g2) { 
			return g1.GetComponent<playerScript>().playerNumber.CompareTo(g2.GetComponent<playerScript>().playerNumber);});
		
		//determine camera id
		UnityEngine.Debug.Log("setting cam ids");
		foreach (UnityEngine.GameObject ply in gameData.Instance.playerList) {
			// Every player gets its place in the sorted list, so a player added before others moves
			// them on by one.
			ply.GetComponent<playerScript>().GetComponent<playerCameraScript>().cameraID 
				= 1+gameData.Instance.playerList.FindIndex(val => val == ply);
				UnityEngine.Debug.Log("setting camera id to "+(1+gameData.Instance.playerList.FindIndex(val => val == ply)));
		}
		
		return newplayer;
	}
	
	public static UnityEngine.GameObject addKeyPlayer(int id, playerScript toPlayer = null) {
		UnityEngine.GameObject player = addPlayer(id, toPlayer);
		// Keyboard input always uses controller index 0 and is set on the returned player after
		// placement and camera numbering.
		player.GetComponent<playerScript>().input = new characterInput(characterInput.ControllerType.KBD, 0);
		return player;
	}

	public static UnityEngine.GameObject addJoystickPlayer(int id, int controllerid, playerScript toPlayer = null) {
		UnityEngine.GameObject player = addPlayer(id, toPlayer);
		player.GetComponent<playerScript>().input = new characterInput(characterInput.ControllerType.JOY, controllerid);
		return player;
	}

	public static UnityEngine.GameObject addXboxPlayer(int id, int controllerid, playerScript toPlayer = null) {
		UnityEngine.GameObject player = addPlayer(id, toPlayer);
		player.GetComponent<playerScript>().input = new characterInput(characterInput.ControllerType.XBOX, controllerid);
		return player;
	}
	
	
	/* add all available players */
	public static void addPlayers(UnityEngine.GameObject r, bool loadPlayers)
	{
		// An entryPointScript child, when present, replaces the root's own transform as the spawn
		// spot.
		gameData.Instance.entryPoint = r.transform;
			if (r.GetComponentInChildren<entryPointScript>()) {
			gameData.Instance.entryPoint = r.GetComponentInChildren<entryPointScript>().transform;
		}
		
		// The player list is rebuilt from scratch, but activePlayerIDs is kept, since it decides
		// which players are recreated below.
		gameData.Instance.playerList = new System.Collections.Generic.List<UnityEngine.GameObject>();
		gameData.Instance.deadPlayerIDs.Clear();		
		
		
		UnityEngine.GameObject firstplayer = null;
			
		if (loadPlayers) {
		
			// The keyboard player, when active, is created first and so takes the entry point
			// itself.
			if (gameData.Instance.activePlayerIDs.Contains(characterInput.ID_RANGE_KEYBOARD)) 
				firstplayer = addKeyPlayer(characterInput.ID_RANGE_KEYBOARD, null);
			
			for (int i = characterInput.ID_RANGE_XBOX[0] ; i <= characterInput.ID_RANGE_XBOX[1]; i++)
				if (gameData.Instance.activePlayerIDs.Contains(i)) {
					if (firstplayer == null)
						firstplayer = addXboxPlayer(i, characterInput.ControllerID(i), null);
					else addXboxPlayer(i, characterInput.ControllerID(i), firstplayer.GetComponent<playerScript>() );
				}
			
			for (int i = characterInput.ID_RANGE_JOYSTICK[0] ; i <= characterInput.ID_RANGE_JOYSTICK[1]; i++)
				if (gameData.Instance.activePlayerIDs.Contains(i)) {
				if (firstplayer == null)
					firstplayer = addJoystickPlayer(i, characterInput.ControllerID(i), null);
					else addJoystickPlayer(i, characterInput.ControllerID(i), firstplayer.GetComponent<playerScript>() );
				}
		}
		
		// Ambient audio follows the first sorted player, or the spectator camera when nobody was
		// added.
		if (gameData.Instance.playerList.Count > 0)  
			playerFactory.addAmbience(gameData.Instance.playerList[0]);
			
		if (gameData.Instance.playerList.Count == 0) {
			UnityEngine.Object o = virtualResources.Instance.Load("player_prefabs/CinematicCam");
			if (o) {
				UnityEngine.GameObject spectator = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(o, r.transform.position + new UnityEngine.Vector3(2,1.25f,0), UnityEngine.Quaternion.identity);
				playerFactory.addAmbience(spectator);
			}
		}
		
		//adjustments to have all cameras always fullscreen
		setupScreens();
	}
	
	/// <summary>
	/// Parenting to g makes the ambience move with its holder, offset by (2,1.25,0).
	/// </summary>
	public static void addAmbience(UnityEngine.GameObject g) {
		UnityEngine.Object o = virtualResources.Instance.Load("effect_prefabs/ambientAudio");
		if (o) {
			UnityEngine.GameObject audio = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(o, g.transform.position + new UnityEngine.Vector3(2,1.25f,0), UnityEngine.Quaternion.identity);
			audio.transform.parent = g.transform;
		}
	}
	
	/// <summary>
	/// Each camera gets the screen rect for its index in the sorted list. Only with two or three
	/// players do all mounts get AdjustMounts with -0.3 on z; one player, or four and more, keep
	/// them unchanged.
	/// </summary>
	public static void setupScreens() {
		foreach (UnityEngine.GameObject thisPlayer in gameData.Instance.playerList) {
			if (thisPlayer.GetComponentInChildren<playerCameraScript>().getCamera())
				thisPlayer.GetComponentInChildren<playerCameraScript>().getCamera().rect = 
					screens.Instance.getScreen(gameData.Instance.playerList.IndexOf(thisPlayer));
		}
		
		if (gameData.Instance.playerList.Count == 2) {
			gameData.Instance.playerList[0].GetComponent<playerCameraScript>().AdjustMounts(new UnityEngine.Vector3(0, 0,-0.3f));
			gameData.Instance.playerList[1].GetComponent<playerCameraScript>().AdjustMounts(new UnityEngine.Vector3(0, 0,-0.3f));
		}
		
		if (gameData.Instance.playerList.Count == 3) {
			gameData.Instance.playerList[0].GetComponent<playerCameraScript>().AdjustMounts(new UnityEngine.Vector3(0, 0,-0.3f));
			gameData.Instance.playerList[1].GetComponent<playerCameraScript>().AdjustMounts(new UnityEngine.Vector3(0, 0,-0.3f));
			gameData.Instance.playerList[2].GetComponent<playerCameraScript>().AdjustMounts(new UnityEngine.Vector3(0, 0,-0.3f));
		}
	}
}
