/*
 * Spawns the books_specialmount prefab named after this object, at this object's position and
 * rotation, under its parent.
 */
using UnityEngine;

public class replaceFromBooksScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		itemFactory.createItem("decoration_prefabs/books_specialmount/"+name,transform.position,transform.rotation,transform.parent.gameObject);
	}
}
