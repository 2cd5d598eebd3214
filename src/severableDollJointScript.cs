using UnityEngine;
using System.Collections.Generic;


//Usage: place this script on the joint that connects two ragdoll sections
//You will need to attach a "SceneToLocalTransform" script to each section
//You might like to add a "disconnector" script to this game object to disconnect the joint
//from the other sections when the severing event is called.
public class severableDollJointScript : MonoBehaviour {

	[System.NonSerialized]
	public List<severableDollJointScript> severPoints;

	[Range(0f, 0.99f)]
	public float threshold = 0.5f;
	public float approxWidth = 0.1f;
	public GameObject target;
	public bool lossIsFatal = true;
	public Material fillMaterial;
	[System.NonSerialized]
	public GameObject particleEffect;
	public GameObject boneToSplit;
	public bool HitsSeverThisCollider=false;
	public bool DoNotSeverButCutThrough=false;
	public bool chop=false;//note that we aren't bothering with freechop or joint chop

	// Tracks whether there was a cut point after the fact
	[System.NonSerialized]
	public bool hasChopped = false;



	/// <summary>
	/// Skips a list that was built before Start, so early callers keep their result.
	/// </summary>
	void Start () {
		//don't rebuild if already built
		if (severPoints == null) {
			BuildSeverList ();
		}
	}

	/// <summary>
	/// Collects this joint plus every joint whose connected body is this rigidbody, unless hits
	/// sever only this collider.
	/// </summary>
	public void BuildSeverList()
	{
		severPoints = new List<severableDollJointScript>();
		// Needs a whenStruckScript with a rootScript on the same object.
		severableDollJointScript[] severmes  = GetComponent<whenStruckScript>().rootScript.GetComponentsInChildren<severableDollJointScript>();
		foreach (severableDollJointScript severme in severmes)
		{
			if (severme == this) {
				severPoints.Add (severme);
			} else if(!HitsSeverThisCollider)
			{
				Joint connecty = severme.GetComponent<Joint>();
				if (connecty && connecty.connectedBody == (GetComponent<Rigidbody>()) )
				{
					severPoints.Add (severme);
				}
			}
			
		}
	}

	void Update () {
		chopProcess ();
	}

	public GameObject chopNow()
	{
		chop = true;
		return chopProcess ();
	}

	/// <summary>
	/// Runs every frame; while a chop fails the flag stays set and it retries next frame.
	/// </summary>
	private GameObject chopProcess ()
	{
		if (chop && !hasChopped) {
			GameObject bone = boneToSplit;
			if (bone == null)
				bone = gameObject;
			GameObject severed = SeverRagDoll.Chop (target, bone, threshold, fillMaterial, particleEffect);
			// Only a successful chop ends the process, so each joint cuts at most once.
			if (severed) {
				chop = false;
				hasChopped = true;
			}
			return severed;
		}
		return null;
	}
		
	List<SplitMeshEdges> _tempEdges;
	float _lastThreshold;
	GameObject _lastTarget, _lastBone;

	/// <summary>
	/// The edge search is cached and only rerun when threshold, target or bone changes.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (!hasChopped && target != null) {
			GameObject bone = boneToSplit;
			if (bone == null)
				bone = gameObject;
			if (_tempEdges == null || _lastThreshold != threshold || target != _lastTarget || bone != _lastBone) {
				_tempEdges = SeverRagDoll.findAllEdges (target, bone, threshold);
				_lastThreshold = threshold;
				_lastTarget = target;
				_lastBone = bone;
			}
			Gizmos.color = Color.cyan;
			foreach (SplitMeshEdges edgeset in _tempEdges) {
				foreach (PolygonEdge edge in edgeset.edges) {
					Gizmos.DrawLine (edgeset.obj.transform.TransformPoint (edgeset.verts [edge.v1]), edgeset.obj.transform.TransformPoint (edgeset.verts [edge.v2]));
				}
			}


			Gizmos.color = Color.yellow;
			// Draws approxWidth as a diameter.
			Gizmos.DrawWireSphere (transform.position, approxWidth / 2.0f);
		}
	}

}
