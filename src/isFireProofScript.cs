using UnityEngine;
/// <summary>
/// Spreads itself one level per Start when includeChildren is set: each child gets a copy, which in
/// turn covers its own children.
/// </summary>
public class isFireProofScript : MonoBehaviour {

	public bool includeChildren = true;

    void Start() {
        foreach (Transform child in this.transform)
        {
            if (includeChildren && !child.gameObject.GetComponent<isFireProofScript>())
            {
                isFireProofScript fire = child.gameObject.AddComponent<isFireProofScript>();
                fire.includeChildren = true;
            }
        }
    }
}
