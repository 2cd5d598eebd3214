using UnityEngine;
using System.Collections.Generic;




// helper class with stuff to sever ragdolls
// not directly attached to any objects...
public class SeverRagDoll {
	
	
	/// <summary>
	/// Not used by the code here.
	/// </summary>
	private static System.Predicate<Transform> bw ;
	
	// this function separates out game objects. let me explain ;
	// target is the gameobject which contains our ragdoll
	// bone is the bone we're cutting off
	// threshold is the proportion of a bone that a vertex should attach to to count as part of that bone * 
	//  0 - infinite polygons, 1 - some polygons 
	// fill is the material used to cover the new "hole" in the creature
	
	// this function duplicates the target, trashes unnenessary parts of each duplicate, then chops separately.
	// not terribly efficient
	public static GameObject Chop(GameObject target, GameObject bone, float _threshold, Material fill, GameObject particleEffect) {
		// The severed object is the first rigidbody at or below the bone; without one nothing is
		// cut and null is returned.
		Rigidbody bonerb = findFirstRigidbody(bone) ;
		GameObject boneObject = null ;
		if (bonerb) {
			boneObject = bonerb.gameObject ;
		}
		if (boneObject != null && target != null && target.transform != null ) {
			// create duplicate
			GameObject clone = Object.Instantiate(target,target.transform.position, target.transform.rotation) as GameObject ;
			// find all renderers in target
			SkinnedMeshRenderer[] renderers = findAllRenderers(target) ;
			SkinnedMeshRenderer[] cloneRenderers = findAllRenderers(clone) ;
			
			Vector3 pointOfChop = Vector3.zero ;
			Quaternion planeOfChop = Quaternion.identity ;
			
			// chop each renderer
			for (int i = 0 ; i < renderers.Length ; i ++) {
				SkinnedMeshRenderer renderer = renderers[i] ;
				SkinnedMeshRenderer cloneRenderer = cloneRenderers[i] ;
				ChoppedMesh answer = ChopMesh.chop(renderer.gameObject, bone, _threshold) ;
				// A zero point is treated as no cut on this renderer; the last renderer with a cut
				// sets the effect position and plane.
				if (answer.pointOfCut != Vector3.zero) {
					pointOfChop = answer.pointOfCut ;
					planeOfChop = answer.edges.plane ;
				}
				// now duplicate the renderer game object, add it to the hierarchy so it
				// gets cleaned up at the end, and stick the cut mesh on it
				if (answer.outerCap != null) {
					// Caps live on a copy of the renderer, parented beside it, with a single fill
					// material and the same bones so they skin identically.
					GameObject fillOuter = Object.Instantiate(renderer.gameObject) ;
					fillOuter.name = renderer.gameObject.name + "_cap" ;
					fillOuter.GetComponent<SkinnedMeshRenderer>().sharedMesh = answer.outerCap ;
					fillOuter.GetComponent<SkinnedMeshRenderer>().materials = new Material[1] ;
					fillOuter.GetComponent<SkinnedMeshRenderer>().material = fill ;
					fillOuter.GetComponent<SkinnedMeshRenderer>().bones = renderer.bones ;
					fillOuter.transform.parent = renderer.gameObject.transform.parent ;
				}
				// add new mesh to original renderer
				renderer.sharedMesh = answer.outer ;
				
				if (answer.innerCap != null) {
					GameObject fillInner = Object.Instantiate(cloneRenderer.gameObject) ;
					fillInner.name = cloneRenderer.gameObject.name + "_cap" ;
					fillInner.GetComponent<SkinnedMeshRenderer>().sharedMesh = answer.innerCap ;
					fillInner.GetComponent<SkinnedMeshRenderer>().materials = new Material[1] ;
					fillInner.GetComponent<SkinnedMeshRenderer>().material = fill ;
					fillInner.GetComponent<SkinnedMeshRenderer>().bones = cloneRenderer.bones ;
					fillInner.transform.parent = cloneRenderer.gameObject.transform.parent ;
				}
				cloneRenderer.sharedMesh = answer.inner ;
			}
			
			
			// now find corresponding limb/object from original and cloned object
			string nameToFind = boneObject.name ;
			// Matches by substring of the name, so the first object whose name contains it wins.
			GameObject fromClone = findObjectIn(nameToFind, clone) ;
			// clean things up around the chopping point
			removeStuffFromChild(bone, false) ;
			removeStuffFromAllButChild(clone, fromClone) ;
			// Link up missing parts so we can reattach everything later
			LogMissingParts(target, clone) ;
			// Set new target of chopped object in the clone object so we don't have everything floating around in close by
			setNewRoot(clone, fromClone) ;
			// set the parent of the from clone to the parent of the new clone
			fromClone.transform.parent = clone.transform.parent ;
			// set the parent of the clone to the new location of the missing bit
			clone.transform.parent = fromClone.transform ;
			// restore ragdoll
			basicCreatureScript.EnableRagDollChildren(fromClone, Vector3.zero) ;
			// Mark as root if its been cut off
			fromClone.GetComponent<whenStruckScript>().MakeMeRoot() ;
			
			
			// cleanup
			if (!fromClone.GetComponent<DontGoThroughThingsScript>()) {
				fromClone.AddComponent<DontGoThroughThingsScript>() ;
			}

			if (particleEffect != null) {
				// Effect on the severed side is flipped 180 degrees to face the opposite way from
				// the one on the body.
				GameObject nclone = Object.Instantiate(particleEffect,fromClone.transform.TransformPoint(pointOfChop), Quaternion.Euler(180,0,0) * planeOfChop * fromClone.transform.rotation) as GameObject ;
				nclone.transform.parent = fromClone.transform ;
				GameObject nclone2 = Object.Instantiate(particleEffect,boneObject.transform.TransformPoint(pointOfChop), planeOfChop * boneObject.transform.rotation) as GameObject ;
				nclone2.transform.parent = boneObject.transform ;
			}
			
			return fromClone ;
		}
		return null ;
	}
	
	// a function to find all the edges of a chopped mesh in advance, before you actually chop it
	public static List<SplitMeshEdges> findAllEdges(GameObject target, GameObject boneToSplit, float threshold) {
		List<SplitMeshEdges> answer = new List<SplitMeshEdges>();
		SkinnedMeshRenderer[] renderers = findAllRenderers(target) ;
		foreach (SkinnedMeshRenderer renderer in renderers) {
			answer.Add ( ChopMesh.findSeperationEdges(renderer.gameObject, boneToSplit, threshold) ) ;
		}
		return answer ;
	}
	
	// util - traverses the hierarchy, sets the target of everything to make sure they point
	// at a valid target
	public static void setNewRoot(GameObject g, GameObject root) {
		foreach (Transform t in g.transform) {
			setNewRoot(t.gameObject, root) ;
		}
		if (g.GetComponent<severableDollJointScript>() != null) {
			g.GetComponent<severableDollJointScript>().target = root ;
		}
	}
	
	// util - finds the first rigidbody on this object or a child object.
	// this is the name of the bone we use to tell which game object is chopped off - though in
	// practice, any component might work
	public static Rigidbody findFirstRigidbody(GameObject obj) {
		if (obj.GetComponent<Rigidbody>()) {
			return obj.GetComponent<Rigidbody>() ;
		}
		foreach (Transform t in obj.transform) {
			Rigidbody result = findFirstRigidbody(t.gameObject) ;
			if (result) {
				return result ;
			}			
		}
		return null ; 
	}
	
	// util = find all skinned meh renderers on an object
	public static SkinnedMeshRenderer[] findAllRenderers(GameObject o) {
		List<Transform> children = new List<Transform>( o.GetComponentsInChildren<Transform>() ) ;
		children = children.FindAll(delegate(Transform g) { return g.GetComponent<SkinnedMeshRenderer>() != null ; } );
		SkinnedMeshRenderer[] renderers = new SkinnedMeshRenderer[children.Count] ;
		for (int i = 0 ; i < renderers.Length ; i ++) {
			renderers[i] = children[i].GetComponent<SkinnedMeshRenderer>() ;
		}
		return renderers ;
	}
	
	// find an object with a certain name inside a container
	public static GameObject findObjectIn(string name, GameObject container) {
		// Substring match on the container first, then depth-first through children.
		if (container.name.Contains(name)) {
			return container ;
		}
		foreach (Transform t in container.transform) {
			GameObject result = findObjectIn(name, t.gameObject) ;
			if (result) {
				return result ;
			}
		}
		return null ;
	}
	
	// at the point we chop, we want to be able to track things like "what is this pretty red wing now"
	// from either side, so we store a bunch of "missing limb tracker" game objects that let us
	// reattach stuff. this function puts those in,
	public static void LogMissingParts(GameObject target, GameObject clone) {
		// we assume that nothing has been removed from the clone, which should be the case
		// though any strange re-parenting at runtime would mess things up
		
		// evaluate these together, as all parts must be in the same order
		Transform[] olds = target.GetComponentsInChildren<Transform>() ;
		Transform[] news = clone.GetComponentsInChildren<Transform>() ;
		if (olds.Length != news.Length) {
			Debug.Log("ERROR: Clone number of parts mismatch with original") ;
		}
		for (int i = 0 ; i < olds.Length ; i ++) {
			// try not to overwrite any old data here, as some scripts need to work off it
			// eventually.
			bodyPartIsNowElsewhereScript part1 = olds[i].GetComponent<bodyPartIsNowElsewhereScript>() ;
			bodyPartIsNowElsewhereScript part2 = news[i].GetComponent<bodyPartIsNowElsewhereScript>() ;
			// Keeps an existing location; only fills a missing one from the other side.
			if (part1 && part2) {
				if (part1.location != null) {
					part2.location = part1.location ;
				} else if (part2.location != null) {
					part1.location = part2.location ; 
				}
			} else if (part1) {
				// Only one side has the tracker: it points at the matching object on the other
				// side.
				part1.location = news[i].gameObject ;
			} else if (part2) {
				part2.location = olds[i].gameObject ;
			}			
		}
	}
	
	// part of the process at the point of separation - strip lots of stuff out of 
	// objects we don't use
	public static void removeStuffFromChild(GameObject part, bool removeSeverPoints) {
		foreach (Transform t in part.transform) {
			removeStuffFromChild(t.gameObject, true) ;
		}
		if (part.GetComponent<severableDollJointScript>()) {
			part.GetComponent<severableDollJointScript>().hasChopped = true ;
			if (removeSeverPoints) {
				Object.Destroy(part.GetComponent<severableDollJointScript>()) ;
			}
		}
		if (part.GetComponent<EnhanceCharacterJoint>()) {
			Object.Destroy(part.GetComponent<EnhanceCharacterJoint>()) ;
		}
		if (part.GetComponent<CharacterJoint>()) {
			Object.Destroy(part.GetComponent<CharacterJoint>()) ;
		}
		if (part.GetComponent<Collider>()) {
			Object.Destroy(part.GetComponent<Collider>()) ;
		}
		if (part.GetComponent<Rigidbody>()) {
			Object.Destroy(part.GetComponent<Rigidbody>()) ;
		}
		if (part.GetComponent<MeshRenderer>()) {
			Object.Destroy(part.GetComponent<MeshRenderer>()) ;
		}
		if (part.GetComponent<DontGoThroughThingsScript>()) {
			Object.Destroy(part.GetComponent<DontGoThroughThingsScript>()) ;
		}
		if (part.GetComponent<isFlammableScript>()) {
			Object.Destroy(part.GetComponent<isFlammableScript>()) ;
		}
		if (part.GetComponent<interestingObjectScript>()) {
			Object.Destroy(part.GetComponent<interestingObjectScript>()) ;
		}
		// Destroy is deferred to frame end, so the part is still used below this call.
		if (part.name == "burnFx") {
			Object.Destroy(part) ;
		}
		if (!part.GetComponent<bodyPartIsNowElsewhereScript>()) {
			part.AddComponent<bodyPartIsNowElsewhereScript>() ;
		}
		
	}
	/// <summary>
	/// Strips the clone except the severed part: joints go everywhere; colliders, bodies and such
	/// stay only on the child. Recursion stops at the child, so its descendants are untouched.
	/// </summary>
	public static void removeStuffFromAllButChild(GameObject part, GameObject child) {
		foreach (Transform t in part.transform) {
			if (part != child) {
				removeStuffFromAllButChild(t.gameObject, child) ;
			}
		}
		// always kill joints
		if (part.GetComponent<severableDollJointScript>()) {
			part.GetComponent<severableDollJointScript>().hasChopped = true ;
			Object.Destroy(part.GetComponent<severableDollJointScript>()) ;
		}
		if (part.GetComponent<EnhanceCharacterJoint>()) {
			Object.Destroy(part.GetComponent<EnhanceCharacterJoint>()) ;
		}
		if (part.GetComponent<CharacterJoint>()) {
			Object.Destroy(part.GetComponent<CharacterJoint>()) ;
		}
		if (part != child) {
			if (part.GetComponent<Collider>()) {
				Object.Destroy(part.GetComponent<Collider>()) ;
			}
			if (part.GetComponent<Rigidbody>()) {
				Object.Destroy(part.GetComponent<Rigidbody>()) ;
			}
			if (part.GetComponent<MeshRenderer>()) {
				Object.Destroy(part.GetComponent<MeshRenderer>()) ;
			}
			if (part.GetComponent<DontGoThroughThingsScript>()) {
				Object.Destroy(part.GetComponent<DontGoThroughThingsScript>()) ;
			}
			if (part.GetComponent<isFlammableScript>()) {
				Object.Destroy(part.GetComponent<isFlammableScript>()) ;
			}
			if (part.GetComponent<interestingObjectScript>()) {
				Object.Destroy(part.GetComponent<interestingObjectScript>()) ;
			}
			if (part.name == "burnFx") {
				Object.Destroy(part) ;
			}
			if (!part.GetComponent<bodyPartIsNowElsewhereScript>()) {
				part.AddComponent<bodyPartIsNowElsewhereScript>() ; 
			}
		}
	}
}
