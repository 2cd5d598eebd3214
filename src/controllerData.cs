using UnityEngine;

/// <summary>
/// Snapshot of CharacterController shape and stepping settings, so they can be changed temporarily
/// and put back with restore.
/// </summary>
public class controllerData {
    float height; //capsule
    float radius; //capsule
    float slope; //slope limit
    float step; //stepoffset
    Vector3 center; //the center of the capsule.
    
    //store CharacterController class settings
    public controllerData(CharacterController c) {
        center = c.center;
        height = c.height;
        radius = c.radius;
        slope = c.slopeLimit;
        step = c.stepOffset;
    }
    
    //restore CharacterController class settings
    public void restore(CharacterController c) {
        c.center = center;
        c.height = height;
        c.radius = radius;
        c.slopeLimit = slope;
        c.stepOffset = step;
    }
}
