/*
 * Works out the launch angle that sends a projectile at a fixed speed from start to end under
 * Physics.gravity, and returns the launch velocity as a world-space vector.
 */
using UnityEngine;

public class ballistics
{
    public ballistics()
    {  
    }

    public static bool CalculateTrajectory (Vector3 start, Vector3 end, float speed, bool low, out Vector3 trajectory){
        float height = start.y - end.y;

        end.y = start.y = 0;
        float distance = (end - start).magnitude;
        float V = speed;
        float gravity = Physics.gravity.y;

        //v^4 -g(gx^2 + 2yv^2)
        float root = V * V * V * V - gravity * (gravity * (distance * distance)  + 2 * height *(V*V));

        // A negative discriminant means no angle reaches the target at this speed, so the result
        // is a zero vector and false.
        if (root < 0)
        {
            trajectory = Vector3.zero;
            return false;
        }

        root = Mathf.Sqrt (root);

        float angle;

        if (low)
            angle = Mathf.Atan ((V * V - root) / (gravity * distance));
        else
            angle = Mathf.Atan ((V * V + root) / (gravity * distance));

        angle *= Mathf.Rad2Deg;

        trajectory = Vector3.forward*speed;
        trajectory = Quaternion.AngleAxis (-angle, Vector3.left) * trajectory;
        trajectory = Quaternion.LookRotation (end - start) * trajectory;

        return true;    

    }





}
