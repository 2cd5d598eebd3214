/// <summary>
/// Populates a floor with monsters and tripwire traps. addMonsters removes spawners that can't
/// reach the start, places the monsters set in the scenery, then rolls creatures onto the remaining
/// spawn points. It collects the ones that can carry items so SetupKeybearers can give the first of
/// them the key when the floor is gated. trapFloor filters the waypoints, rolls one trap set and
/// passes the same array through repeated addWireTrap calls. addMonster and addWireTrap share the
/// loop that picks a random non-null point; addMonster clears the point it uses in the caller's
/// array, so two calls with one array never place two monsters on the same spawner.
/// </summary>
public class creatureFactory {

	/// <summary>
	/// Places the creature with identity rotation; the overload below chooses the point.
	/// </summary>
	public static UnityEngine.GameObject addMonster(string name, UnityEngine.GameObject[] pts, UnityEngine.Vector3 posit) {
		return addMonster(name, pts, posit, UnityEngine.Quaternion.identity);
	}
	/// <summary>
	/// Counts a living creature only once it is placed, so aliveCreatures stays as it was when the
	/// load or placement fails and null is returned.
	/// </summary>
	public static UnityEngine.GameObject addMonster(string name, UnityEngine.GameObject[] pts, UnityEngine.Vector3 posit, UnityEngine.Quaternion rot) {
		UnityEngine.Object myobj = virtualResources.Instance.Load( name);
		if (myobj) {
			// Retry budget for the random pick below. It stays at 1000 when the first pick is
			// usable and drops by one for each null entry rolled. It falls to 0 or below once the
			// budget runs out, which the check below treats as no free point.
			int MAXITER=1000;
			int rand=0;
			if (pts != null) {
				rand = UnityEngine.Random.Range(0,pts.Length);
				while (pts[rand] == null && MAXITER-- > 0) rand = UnityEngine.Random.Range(0,pts.Length);	

			}
			
			// Also true when pts is null, because the budget is never touched and posit is used
			// instead.
			if (MAXITER > 0) {
				gameData.Instance.aliveCreatures+=1;
                UnityEngine.GameObject cret = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(myobj, UnityEngine.Vector3.zero, rot);
				cret.AddComponent<saveItemScript>();
				cret.GetComponent<saveItemScript>().initialize(saveItemScript.TYPE.MONSTER, name);
				gameData.Instance.monsterList.Add(cret);
				if (pts != null) {
					cret.transform.position = pts[rand].transform.position;
					// Clearing the entry in the caller's array marks the spawner as used, so the
					// next addMonster call with the same array rolls past it.
					pts[rand] = null;
				} else {
					cret.transform.position = posit;
				}
				
				// When the prefab has an attachPoint child, the whole creature shifts by the
				// offset from that child to its root, so the child lands on the spawn point. A
				// root at (5,0,5) with its child at (5,1,5.5) moves by (0,-1,-0.5), which puts the
				// child at (5,0,5).
				UnityEngine.Transform child = cret.transform.Find("attachPoint");
				if (child) {
				//have to adjust position manually because we don't know how it will rotate
					cret.transform.Translate(cret.transform.position-child.position, UnityEngine.Space.World);
				}
				
				return cret;
			} else {
				UnityEngine.Debug.Log("place monster failed: no free monster point");
			}
		}
		return null;
       
    }
    
   /// <summary>
   /// Drops a trap prefab at a random non-null waypoint, snapped onto static geometry, and returns
   /// the same array. Unlike addMonster it does not clear the chosen entry, so repeated calls can
   /// reuse a waypoint. With multiples above 1, every copy shares one position and one path node.
   /// </summary>
   public static UnityEngine.GameObject[] addWireTrap(string name, UnityEngine.GameObject[] pts, UnityEngine.Vector3 posit, float heightFromFloor = 0.3f, int multiples = 1) {
		UnityEngine.Object myobj = virtualResources.Instance.Load( name);
		if (myobj) {
			int MAXITER=1000;
			int rand=0;
			if (pts != null) {
				rand = UnityEngine.Random.Range(0,pts.Length);
				while (pts[rand] == null && MAXITER-- > 0) rand = UnityEngine.Random.Range(0,pts.Length);	

			}
			
			if (MAXITER > 0) {
				UnityEngine.Vector3 itemPos = posit;
				if (pts != null) {
					UnityEngine.RaycastHit hitStand;
					// Casts up to 3 units straight down against static colliders. On a hit the
					// trap sits heightFromFloor above the floor; otherwise it stays at the
					// waypoint's own height.
					if (UnityEngine.Physics.Raycast(pts[rand].transform.position, UnityEngine.Vector3.down, out hitStand, 3, layers.STATICCOLLIDERS())) {
						itemPos = hitStand.point+UnityEngine.Vector3.up*(heightFromFloor);
					} else {
						itemPos = pts[rand].transform.position;
					}
				}
				for (int i=0; i < multiples; i++) {
					UnityEngine.GameObject newtripwire = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(myobj, itemPos, UnityEngine.Quaternion.identity);
					newtripwire.AddComponent<saveItemScript>();
					newtripwire.GetComponent<saveItemScript>().initialize(saveItemScript.TYPE.ITEM, name);
					newtripwire.GetComponent<tripwireScript>().pathNode = pts[rand];
				}
			}
		}
		return pts;
	}
	
	/// <summary>
	/// Picks one trap set for the floor and lays a floor-scaled number of traps along waypoints
	/// that are farther than 20 from the start and are neither ambush nor dynamic nodes.
	/// </summary>
	public static void trapFloor (int floornum, bool spiders) {
		
        UnityEngine.GameObject[] allPaths = UnityEngine.GameObject.FindGameObjectsWithTag("waypoint");
		System.Collections.Generic.List<UnityEngine.GameObject> pathsList = new System.Collections.Generic.List<UnityEngine.GameObject>();
		
        pathsList.AddRange(allPaths);
		
		pathsList = pathsList.FindAll(i => !i.GetComponent<ambushNode>() && i.GetComponent<waypointNode>().distanceToStart > 20
				 && !i.GetComponent<waypointNode>().dynamic);
		
                allPaths = pathsList.ToArray();
		int trapset = 0;  //wires
		// Each later roll overrides the earlier ones, so the last roll that passes wins and the
		// spider roll beats all of them. On floor 3, spears need a roll above max(30,50)=50, about
		// 50%; bombs above max(40,79)=79, about 21%; the mixed set above max(50,85)=85, about 15%.
		// Floor 1 only ever gets wires or spiders.
		if (floornum > 1 && UnityEngine.Random.Range(0.0f,100.0f) > UnityEngine.Mathf.Max(30,80-floornum*10)) trapset = 1;  //spears
        if (floornum > 1 && UnityEngine.Random.Range(0.0f,100.0f) > UnityEngine.Mathf.Max(40,100-floornum*7))  trapset = 2; //bombs
		if (floornum > 1 && UnityEngine.Random.Range(0.0f,100.0f) > UnityEngine.Mathf.Max(50,100-floornum*5))  trapset = 3; //all
		if (spiders && UnityEngine.Random.Range(0.0f,100.0f) > 10)                                trapset = 4; //spiders
		
		switch (trapset) {
		case 0: //wires
			// Trap counts grow with the floor. Floor 3 gets 6 alarm wires here, or 9 spears, 11
			// bombs, 7+7+9 in the mixed set, or 9 web placements.
			for (int i=0; i < 3 + floornum; i++) {
				allPaths = addWireTrap("trap_prefabs/tripwire_alarm", allPaths, UnityEngine.Vector3.zero);
			}
			break;
		case 1:
			for (int i=0; i < 6 + floornum; i++) {
				allPaths = addWireTrap("trap_prefabs/tripwire_spear", allPaths, UnityEngine.Vector3.zero);
			}
			break;
		case 2:
			for (int i=0; i < 8 + floornum; i++) {
				allPaths = addWireTrap("trap_prefabs/tripwire_bomb", allPaths, UnityEngine.Vector3.zero);
			}
			break;
		case 3:
			for (int i=0; i < 4 + floornum; i++) {
				allPaths = addWireTrap("trap_prefabs/tripwire_alarm", allPaths, UnityEngine.Vector3.zero);
			}
			for (int i=0; i < 4 + floornum; i++) {
				allPaths = addWireTrap("trap_prefabs/tripwire_bomb", allPaths, UnityEngine.Vector3.zero);
			}
			for (int i=0; i < 6 + floornum; i++) {
				allPaths = addWireTrap("trap_prefabs/tripwire_spear", allPaths, UnityEngine.Vector3.zero);
			}
			break;
		case 4:
			for (int i=0; i < 6 + floornum; i++) {
				// Webs sit 0.6 above the floor, and each call stacks 1 to 9 copies, since the
				// integer Random.Range excludes its upper bound.
				allPaths = addWireTrap("trap_prefabs/tripwire_web", allPaths, UnityEngine.Vector3.zero,0.6f,UnityEngine.Random.Range(1,10));
			}
			break;
		}
	}
	
	/// <summary>
	/// Places the floor's current grunt at an exact position; currentGrunt is set by addMonsters.
	/// </summary>
	public static void addGrunt(UnityEngine.Vector3 position) {
		addMonster(gameData.Instance.currentGrunt, null, position, UnityEngine.Quaternion.identity);
	}
	
	
    /// <summary>
    /// True only for creatures with basicAICreatureScript whose canCarryItems is set; false for a
    /// null object (no monster placed).
    /// </summary>
    private static bool CanCarry(UnityEngine.GameObject obj) {
        return obj && obj.GetComponent<basicAICreatureScript>() && obj.GetComponent<basicAICreatureScript>().canCarryItems;
    }

    /// <summary>
    /// Gives the key to the first collected carrier by replacing its AddToInventory list, and
    /// records that carrier as gameData's keyBearer. With no carriers the floor is ungated instead,
    /// so this call never leaves a gated floor without a key holder.
    /// </summary>
    private static void SetupKeybearers(System.Collections.Generic.List<UnityEngine.GameObject> keyBearers) {
		UnityEngine.Debug.Log("setting up keyBearers!");
    	if (!gameData.Instance.floorIsGated) return; //unnecessary to go wasting keys!

		if (keyBearers.Count > 0) {
			UnityEngine.Debug.Log("adding key");
			UnityEngine.GameObject bearer = keyBearers[0];
			bearer.GetComponent<basicCreatureScript>().AddToInventory = new System.Collections.Generic.List<string>();
			bearer.GetComponent<basicCreatureScript>().AddToInventory.Add("decoration_prefabs/_nonplacedmount/key");
			gameData.Instance.keyBearer = bearer.GetComponent<basicCreatureScript>();
		} else {
			UnityEngine.Debug.Log("no keybearers");
			gameData.Instance.floorIsGated = false;
		}
	
    }
	
	/// <summary>
	/// Builds the monster roster for a floor. qty is a weighted tally, not a head count (a Minotaur
	/// adds 2 or 3), and it rises even when a spawn fails. Every while loop below stops once qty
	/// passes MAX_MONSTER.
	/// </summary>
	public static void addMonsters(int floornum) {
		if (floornum <= 0) return;
		
		int qty=0;
		int maxqty = gameData.Instance.MAX_MONSTER;
		// danger grows by 0.1 per floor and is capped at 1 from floor 10 on; it lowers the
		// threshold of the extra-grunt loop.
		float danger = UnityEngine.Mathf.Clamp(floornum/10.0f, 0         , 1);
		
			
		UnityEngine.Debug.Log("adding monsters of difficulty "+UnityEngine.Mathf.Round(danger*100.0f)+"%");

			gameData.Instance.floorIsGated = true;
	
		UnityEngine.GameObject[] spawn = UnityEngine.GameObject.FindGameObjectsWithTag("monsterSpawn");

		specificMonsterPointScript[] specificMonsterPoints = UnityEngine.Object.FindObjectsOfType<specificMonsterPointScript>();
		
		System.Collections.Generic.List<UnityEngine.GameObject> keyBearers = new System.Collections.Generic.List<UnityEngine.GameObject>();
		

		//if any monsters are off the path, remove their spawner		
		
		//generic will say if a spawner has no path nearby, destroy the spawner
			connectionChecker checkerSpawns = new connectionChecker(0.6f,1.4f);
			// Destroyed spawners stay in the spawn array, but Unity's overloaded == makes them
			// compare equal to null, so addMonster's pick loop skips them as it skips used points.
			foreach (UnityEngine.GameObject obj in spawn) {
				waypointNode closest = checkerSpawns.closestVisibleNodeTo(obj.transform.position);

					if (!closest || !closest.connectedToStart) 
			  			UnityEngine.Object.DestroyImmediate(obj);
			}
			
		 UnityEngine.Debug.Log("floor number at monster creation: "+floornum);
		UnityEngine.Debug.Log(specificMonsterPoints.Length+" scenery specific monster points");

		// Scenery-placed monsters come first and use their point's own position and rotation, so
		// they use up no spawn entries.
		if (specificMonsterPoints.Length > 0) {

		foreach (specificMonsterPointScript monst in  specificMonsterPoints) {
	
			UnityEngine.GameObject a = creatureFactory.addMonster("monster_prefabs/"+monst.monster, null, monst.transform.position, monst.transform.rotation);

			// addMonster can return null, which CanCarry treats as no carrier.
			if (CanCarry(a)) keyBearers.Add(a);
		}
		}

		// Random spawns need more than one spawner; with one or none, only the scenery monsters
		// exist.
		if (spawn.Length > 1) {
			
			string grunt = string.Empty;
			
			// A forced monster replaces the whole roll: FORCE_MONSTER_NUM copies, then an early
			// return. Any copy that can't carry ungates the floor, and SetupKeybearers then
			// returns at once.
			if (gameData.Instance.FORCE_MONSTER != string.Empty) {
				for (int i=0; i < gameData.Instance.FORCE_MONSTER_NUM; i++) {
					UnityEngine.GameObject a = creatureFactory.addMonster("monster_prefabs/"+gameData.Instance.FORCE_MONSTER, spawn, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
					if (CanCarry(a)) keyBearers.Add(a);
					else gameData.Instance.floorIsGated = false;
				}
				
				gameData.Instance.currentGrunt = "monster_prefabs/"+gameData.Instance.FORCE_MONSTER;
				SetupKeybearers(keyBearers);
				return;
			}
			
			// Only one branch of this chain runs, and each Random.Range after || or && is rolled
			// only when the earlier test doesn't settle the result. A Minotaur or a poltergeist
			// leaves grunt empty, as does a failed last roll (about 2% on floors other than 2).
			if (floornum == 5 || (UnityEngine.Random.Range(0.0f,100.0f) > 80 && floornum > 3)) {
					 UnityEngine.Debug.Log("add mino");
				creatureFactory.addMonster("monster_prefabs/Minotaur", spawn, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
				qty+=2;
			}
			else if (floornum == 1 && UnityEngine.Random.Range(0.0f,100.0f) > 20) {
				creatureFactory.addMonster("monster_prefabs/poltergeist", spawn, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
			}
			else if (floornum == 3 || (UnityEngine.Random.Range(0.0f,100.0f) > 97 || (floornum >= 5 && UnityEngine.Random.Range(0.0f,100.0f) > 30))) {
				grunt = "monster_prefabs/SplatterZombie";
			} else if (floornum ==2 || UnityEngine.Random.Range(0.0f,100.0f) > 2) {
								
				grunt = "monster_prefabs/StickMan";
			}
			
			if (grunt != string.Empty) {
				UnityEngine.GameObject a = creatureFactory.addMonster(grunt, spawn, UnityEngine.Vector3.zero);
				if (CanCarry(a)) keyBearers.Add(a);
				else gameData.Instance.floorIsGated = false;
			} else
				gameData.Instance.floorIsGated = false;
			// Records the choice for addGrunt, and it may be empty.
			gameData.Instance.currentGrunt = grunt;
			
			qty++;
			bool qingHotGal = false;	
		
			if (UnityEngine.Random.Range(0.0f,100.0f) > 50)
			{
				UnityEngine.GameObject a = creatureFactory.addMonster("monster_prefabs/Minotaur", spawn, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
				if (CanCarry(a)) keyBearers.Add(a);
				qty+=3;
			}
			// A roll above 00 on the 0..100 float range passes unless it lands on exactly 0, so
			// these four spawns happen on nearly every floor.
			if (UnityEngine.Random.Range(0.0f,100.0f) > 00)
			{
				UnityEngine.GameObject a = creatureFactory.addMonster("monster_prefabs/poltergeist", spawn, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
				if (CanCarry(a)) keyBearers.Add(a);
				qty+=1;
			}
			if (UnityEngine.Random.Range(0.0f,100.0f) > 00)
			{
				UnityEngine.GameObject sd = creatureFactory.addMonster("monster_prefabs/SundayGhost", spawn, UnityEngine.Vector3.zero);
				if (CanCarry(sd)) keyBearers.Add(sd);
				qty+=1;
			}
			if (UnityEngine.Random.Range(0.0f,100.0f) > 00)
			{
				UnityEngine.GameObject s = creatureFactory.addMonster("monster_prefabs/Spider", spawn, UnityEngine.Vector3.zero);
				if (CanCarry(s)) keyBearers.Add(s);
				qty+=1;
			}
			
				if (UnityEngine.Random.Range(0.0f,100.0f) > 00)
			{
				UnityEngine.GameObject skeleton = creatureFactory.addMonster("monster_prefabs/Skeleton", spawn, UnityEngine.Vector3.zero);
				if (CanCarry(skeleton)) keyBearers.Add(skeleton);
				qty+=1;
			}
			
			
			
			// Each loop goes on with a 90% chance per pass. addcount caps the SplatterZombie
			// extras at 3 and the StickMan extras at 7, and qty ends either loop once it passes
			// MAX_MONSTER.
			int addcount = 0;
			while (UnityEngine.Random.Range(0.0f,100.0f) > 10)
			{
				if (++addcount > 3) break;
				if (++qty > maxqty) break;
				UnityEngine.GameObject s = creatureFactory.addMonster("monster_prefabs/SplatterZombie", spawn, UnityEngine.Vector3.zero);
				if (CanCarry(s)) keyBearers.Add(s);
			
			}
			addcount = 0;
			while (UnityEngine.Random.Range(0.0f,100.0f) > 10)
			{
				if (++addcount > 7) break;
				if (++qty > maxqty) break;
				
				UnityEngine.GameObject m = creatureFactory.addMonster("monster_prefabs/StickMan", spawn, UnityEngine.Vector3.zero);
				if (CanCarry(m)) keyBearers.Add(m);
			}
			
			// Extra grunts, only from floor 3 up. Each pass needs a roll above
			// 70-100*danger+6*qty, and qty grows with every spawn, so the odds fall 6 points each
			// time. Floor 4 with qty 8 needs a roll above 70-40+48=78, about 22%; once the
			// threshold reaches 100 the loop ends.
			if (grunt != string.Empty)
				while (UnityEngine.Random.Range(0.0f,100.0f) > 70-100*danger+qty*6 && floornum > 2)
					{
					if (++qty > maxqty) break;

					UnityEngine.GameObject g = creatureFactory.addMonster(grunt, spawn, UnityEngine.Vector3.zero);
					if (CanCarry(g)) keyBearers.Add(g);
					}
				
			// When ENFORCE_DANGER_MINIMUMS is set, tops the roster up to floornum monsters, plus
			// one above floor 2. Floor 4 with qty 3 needs 5, so two more spawn. The integer
			// Random.Range gives 0..99, so StickMan comes up 49 times in 100.
			int minmonst = qty+(qingHotGal?1:0);
			while (gameData.Instance.ENFORCE_DANGER_MINIMUMS && minmonst < floornum + (floornum > 2 ? 1 : 0))
			{
				if (++qty > maxqty) break;
				
				if (UnityEngine.Random.Range(0,100) > 50) {
					UnityEngine.GameObject m = creatureFactory.addMonster("monster_prefabs/StickMan", spawn, UnityEngine.Vector3.zero);
					if (CanCarry(m)) keyBearers.Add(m);
				} else {
					UnityEngine.GameObject s = creatureFactory.addMonster("monster_prefabs/SplatterZombie", spawn, UnityEngine.Vector3.zero);
																 if (CanCarry(s)) keyBearers.Add(s);
				}
				minmonst++;
			}
			
		}
		
		UnityEngine.Debug.Log("gated true, setupkeybearers!");
		// Gating is set again here after the roll, so SetupKeybearers decides it by whether any
		// carrier was collected.
		gameData.Instance.floorIsGated = true;
		SetupKeybearers(keyBearers);
	}
}
