/*
 * Picks one child at random and replaces the whole group with a book item created from the prefab
 * named after that child. run does its work once, and only when the object has at least one child.
 */
using UnityEngine;

public class randomBooksScript : MonoBehaviour
{

    protected bool hasRun = false;
    // Use this for initialization
    void Start()
    {
        run();
    }

    public void run()
    {
        if (!hasRun)
        {
            hasRun = true;
            // GetComponentsInChildren includes this object's own transform, so the draw repeats
            // until a real child comes up; Length > 1 guarantees one exists.
            Transform[] children = gameObject.GetComponentsInChildren<Transform>();
            if (children.Length > 1)
            {
                Transform selected = children[Random.Range(0, children.Length)];
                while (selected == transform)
                {
                    selected = children[Random.Range(0, children.Length)];
                }

                for (int i = 0; i < children.Length; i++)
                {
                    // Each transform, this object's included, gets its local x set to zero and is
                    // deactivated, so this object goes inactive as well.
                    children[i].localPosition = new Vector3(0, children[i].localPosition.y, children[i].localPosition.z);
                    children[i].gameObject.SetActive(false);
                }

                // The chosen child's world position is read after its local x was zeroed; the new
                // item is parented to this object's grandparent.
                GameObject g = itemFactory.createItem("decoration_prefabs/books_specialmount/" + selected.gameObject.name, selected.position, selected.rotation, gameObject.transform.parent.parent.gameObject);
                enabled = false;
            }
        }
    }
}
