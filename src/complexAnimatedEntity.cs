using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-animation settings keyed by an id; animname is the clip actually played, which may differ
/// from the id.
/// </summary>
public class animProps {
    public string id;
    public string animname;
    public float maxturnpersec;
    public enum locktype {OFF, MOVEMENT};
    public Vector3 movement;
    public float startMove;
    public float endMove;
    public bool loop;
    public locktype animlock;
    public overlayProps overlay;
    public bool blockAllOverlays = false;
    public bool doNotBlendOnto = false;
    public float playSpeed = 1f;
    public complexAnimatedEntity.animStackMode animstack = complexAnimatedEntity.animStackMode.NORMAL;
    
    public animProps(string animID, string animName, overlayProps animOverlay, float maximumturn,Vector3 animmovement, locktype animlocknum) {
        id = animID;
        animname = animName;
        maxturnpersec = maximumturn;
        movement = animmovement;
        animlock = animlocknum;
        // Any lock other than OFF blocks overlays by default; AnimationSetAllowOverlays can clear
        // this afterwards.
        blockAllOverlays = (animlock > 0);
        overlay = animOverlay;
        loop = true;
    startMove = 0;
    // Movement is allowed over the whole clip unless AnimationSetMovetimes narrows it.
    endMove =99999;
    }

    public animProps(string animID, float maximumturn,Vector3 animmovement, locktype animlocknum) {
        id = animID;
        animname = animID;
        maxturnpersec = maximumturn;
        movement = animmovement;
        animlock = animlocknum;
        blockAllOverlays = (animlock > 0);
        overlay = null;
        loop = true;
    startMove = 0;
    endMove =99999;
    }
}

public class overlayProps {
    public string animname;
    public string bone;

    public overlayProps(string animName, string rootBone) {
        animname = animName;
        bone=rootBone;
    }
}

public class complexAnimatedEntity : MonoBehaviour {
    public bool debug = false;
    public Dictionary<string, animProps> animproperties; //animproperties: {maxturnpersec, {animationlock type, {movementspeed}}
    [System.NonSerialized]public Animation anims;	//Call to the unity Animation class
    protected List<string> animEvents; //List<string> containing all event names
    protected animProps.locktype animlock; //animation lock variable
    protected string currentanim; //placeholder for which animation is currently triggered.
    public enum animStackMode {NORMAL, LOOKANIMOVERLAYLOOK};
    protected int defaultLayer = 5; //what defines the default layer
    protected float maxturnangle; //maximum angle at which this entity can turn over time.
    [System.NonSerialized]public float turningdelta; //additional change in movement direction
    protected overlayProps currentoverlay; //the current animation overlay set on top of any animation already playing
    [System.NonSerialized]public string currentEventAnimation; //current event triggered.
    protected string queuedAnim = string.Empty;

    public void updateAnimation() {
    }
	
    /**
        * The Start method has all of its child methods executed and is prioritized 2nd, behind in terms of priority Awake and in
        * terms of execution order before Update added.
    **/
    public void Start() {
        animEvents = new List<string>();
        animproperties = new Dictionary<string, animProps>();
    }
	
    /**
        * Set the animations by custom ID/name, and pass the movement speed and the animation lock type to be working with.
    **/
	public void AnimationSetProperties(string name, float turnrate, Vector3 movement, animProps.locktype animlock) {
		animproperties[name] = new animProps(name, turnrate, movement, animlock);
	}
    
    public void AnimationSetProperties(string id, string animname, float turnrate, Vector3 movement, animProps.locktype animlock) {
		animproperties[id] = new animProps(id, animname, null, turnrate, movement, animlock);
	}
	
    public void AnimationSetProperties(string id, string animname, overlayProps overlay, float turnrate, Vector3 movement, animProps.locktype animlock) {
		animproperties[id] = new animProps(id, animname, overlay, turnrate, movement, animlock);
	}

    /// <summary>
    /// The matched id must already be registered, or the dictionary lookup throws.
    /// </summary>
    public void AnimationSetProperties(string id, string animname, overlayProps overlay, string matchname) {
		animproperties[id] = new animProps(id, animname, overlay, animproperties[matchname].maxturnpersec, animproperties[matchname].movement, animproperties[matchname].animlock);
	}
	
    public void AnimationSetProperties(string id, string matchname) {
		animproperties[id] = new animProps(id, id, null, animproperties[matchname].maxturnpersec, animproperties[matchname].movement, animproperties[matchname].animlock);
	}
	
    public void AnimationSetStack(string id, animStackMode stack) {
		// A missing id is only logged; the next line still throws.
		if(!animproperties.ContainsKey(id)) Debug.Log("Animation key missing: "+id);
		animproperties[id].animstack = stack;
	}

    public void AnimationSetLooping(string id, bool loops) {
		animproperties[id].loop = loops;
	}
	
	public void AnimationSetMovetimes(string id, float startMoveTime, float endMoveTime){
		animproperties[id].startMove = startMoveTime;
		animproperties[id].endMove = endMoveTime;
    }

    public void AnimationSetSpeed(string id, float speed) {
		animproperties[id].playSpeed = speed;
	}
    
    public void AnimationSetAllowOverlays(string id) {
        animproperties[id].blockAllOverlays = false;
    }

    public void AnimationSetLockType(string id, animProps.locktype locktype) {
        animproperties[id].animlock = locktype;
    }

    public void AnimationSetForbidBlending(string id) {
        animproperties[id].doNotBlendOnto = true;
    }
    
    /**
        * Set a lock for animation complete events, and this will set the enity animation lock off once complete.
    **/
	public void animationComplete(string anim) {
		anims.Stop(anim);
		animlock = animProps.locktype.OFF;
		currentEventAnimation = null;
        if (debug) Debug.Log("done: unlocked anim lock");
        if (queuedAnim != string.Empty) {
            Animate(queuedAnim, true);
            anims.Sample();
        }
	}

    /// <summary>
    /// Throws if no animation has been played yet, since currentanim is then null.
    /// </summary>
    public bool stillAnimatingEvent() {
        return currentEventAnimation ==  animproperties[currentanim].animname;
    }

    /**
        *	This method sets up a list of events to start happening from the time a event is added to the animation timeline.
        *	The method, beyond its attempt to add a event to any animation, is tasked with stating anims[anim_name].clip.length
        *	in order for a function successfully timeline event to compute.
    **/
    public void AnimationAddEvent(string anim_name, string functionName, float time, string id = "") {
        if (time > anims[anim_name].clip.length) Debug.Log("Error: animation "+anim_name+" is too short for event "+functionName+" to happen at "+time+"s. This will cause weird behaviour unless fixed");
        if (debug) Debug.Log("launching locked anim: "+anim_name);
        if (anims.gameObject.GetComponent<animationCallbacksScript>() == null) {
            anims.gameObject.AddComponent<animationCallbacksScript>();
        }
        currentEventAnimation = anim_name;
        // Each clip, function and id combination is added only once, because events stay on the
        // shared clip and would otherwise fire repeatedly.
        if(animEvents.Find(item => item == anim_name+functionName+id) != anim_name+functionName+id) {
            AnimationEvent evt = new AnimationEvent();
            evt.functionName = functionName;
            evt.time = time;
            evt.stringParameter = anim_name;
            anims[anim_name].clip.AddEvent(evt);
            animEvents.Add( anim_name+functionName+id);
        }
    }

    public void AnimateImmediate(string name, overlayProps additionalOverlay = null) {
        Animate(name, true, additionalOverlay);
    }

    public float AnimLen(string name) {
        return anims[name].length;
    }

    /**
        * The method Animate, written with a public access modifier as this is an accessible method and can be called by any
        * script. The method Animate is generally at the discretion of the complexAnimatedEntity when he is instantiated.
        * Bear in mind that you must have both a registered animation name and you must have both the animation lock, movespeed,
        * and max turn rate information to also trasmit to this method.
    **/
    public void Animate(string name, bool immediate = false, overlayProps additionalOverlay = null) {
        // Remembered so a request made during a lock can be replayed by animationComplete; cleared
        // below when it plays now.
        queuedAnim = name;
        if (animproperties == null) {
			Debug.Log("ERROR: animproperties not initialized!");
			return;
		}
		
        if (!animproperties.ContainsKey(name)) {
            Debug.Log("ERROR: Animation problem. could not find '"+name+"'  "+animproperties.Count);
            return;
        }
		
		if(animproperties[name].animname.Length < 1) {
			Debug.Log("ERROR: anim "+ name + " properties not set!");
			return;
		}
        
        string actual_animation = animproperties[name].animname;
        animProps.locktype animation_lock = animlock;
        // While a lock is held only overlays are updated; the base animation and currentanim stay
        // as they were.
        if (animation_lock == animProps.locktype.OFF) {
            queuedAnim = string.Empty;
            currentanim = name;
            maxturnangle = animproperties[name].maxturnpersec;
            animlock = animproperties[name].animlock;
            anims[actual_animation].speed = animproperties[name].playSpeed;
            anims[actual_animation].layer = defaultLayer;
            
            if (animproperties[name].animstack == animStackMode.LOOKANIMOVERLAYLOOK) anims[actual_animation].blendMode = AnimationBlendMode.Additive;
            if (animproperties[name].animstack == animStackMode.NORMAL) anims[actual_animation].blendMode = AnimationBlendMode.Blend;

            if (anims[actual_animation].time >= anims[actual_animation].length) { // you've run out of animation time
                if (animproperties[name].loop) { // we're looping, so wrap the time around
                    anims[actual_animation].time -= anims[actual_animation].length;
                } else { // we're not looping, so hold at the end
                    anims[actual_animation].time = anims[actual_animation].length;
                }
            }
			
            // Locked animations restart from zero and unlock through an event at the clip's end.
            if (animlock > 0) {
                anims[actual_animation].time = 0;
                AnimationAddEvent(actual_animation, "animationComplete", anims[actual_animation].length);
            }
        }
          
        // Layer 8 holds the one-off overlay passed in, layer 7 the overlay tied to the current
        // animation; both are cleared before being set again.
        AnimationsDisableOnLayer(8);
        if (additionalOverlay != null && anims.enabled) {
            anims[additionalOverlay.animname].layer = 8;
            anims[additionalOverlay.animname].AddMixingTransform(anims.gameObject.transform.Find(additionalOverlay.bone));
            anims[additionalOverlay.animname].weight = 1;
            anims[additionalOverlay.animname].enabled = true;
        }

        AnimationsDisableOnLayer(7);
        if (animproperties[currentanim].overlay != null && anims.enabled) {
            currentoverlay = animproperties[currentanim].overlay;
            anims[currentoverlay.animname].layer = 7;
            anims[currentoverlay.animname].AddMixingTransform(anims.gameObject.transform.Find(currentoverlay.bone));
            anims[currentoverlay.animname].weight = 1;
            anims[currentoverlay.animname].enabled = true;
        } else if(currentoverlay != null) {
            anims[currentoverlay.animname].enabled = false;
            currentoverlay = null;
        } 
        
        if (animation_lock == 0) {
            if(immediate){
                anims.Play(actual_animation);
            } else {
                anims.CrossFade(actual_animation);
            }
            if(immediate){
                anims[actual_animation].weight = 1;
            }
        }
    }

    /**
        * this method breaks up the direct interentity transformation of the parent class complexAnimatedEntity into constituent animation layers,
        * focusing on what to do from a weighted layer value approach.
    **/
    public void AnimationBlendStatic(string animname, int layer, float normalizedtime, float blendspeed) {
        if(!animproperties.ContainsKey(animname)) Debug.Log("ERROR: animproperties "+animname+" missing");
        string actual_animation = animproperties[animname].animname;
        if(anims[actual_animation] == null) Debug.Log("ERROR: anim " + actual_animation + " missing");
        anims[actual_animation].layer = layer;
        anims[actual_animation].blendMode = AnimationBlendMode.Additive;
        // Maps -1..1 to normalized time 0.1..1.0, e.g. 0 gives 0.55; speed 0 holds the pose there
        // as a static additive blend.
        anims[actual_animation].normalizedTime = 0.1f + 0.9f*(1.0f + Mathf.Clamp(normalizedtime, -1, 1))/2;
        anims[actual_animation].enabled = true;
        // Weight grows by blendspeed each call up to 1, and is forced to 0 while the current
        // animation forbids blending onto it.
        anims[actual_animation].weight += blendspeed;
        if (currentanim != null && animproperties.ContainsKey(currentanim) && animproperties[currentanim].doNotBlendOnto) {
            anims[actual_animation].weight = 0;
        }
        anims[actual_animation].weight = System.Math.Min(1.0f, anims[actual_animation].weight);
        anims[actual_animation].speed = 0;
    }

	public void AnimationSetSpeedAndPosition(string animname, float cycletime, float normalizedtime) {
		string actual_animation = animproperties[animname].animname;
		anims[actual_animation].normalizedTime = normalizedtime;
	}

    /**
        * this method disables all animations set on the given layer, used in the assigning of those animations transitional position
        * in terms of what animations layer on top or on separate layers of one another.
    **/
    public void AnimationsDisableOnLayer(int layer) {
        foreach(AnimationState anim in anims) {
            if (anim.layer == layer) anim.enabled = false;
        }
    }
}
