/*
 * Shows a log of the last ten messages on a TextMesh that turns each frame to face the camera.
 */
using UnityEngine;

public class infoBoxScript : MonoBehaviour {
    protected TextMesh txt;
    string[] texthistory;
    // Use this for initialization
    void Start () {
        texthistory = new string[10];
        txt = GetComponent<TextMesh>();
        txt.text = "Initializing...";
        GetComponent<Renderer>().material.color = Color.white;
    }
    
    public string text {
        get {
            return txt.text;
        }

        set {
            txt.text = value;
        }
    }

    public void setText(string textstring, Color c) {
        // Before Start has run there is no TextMesh, so the call does nothing.
        if (txt) {
            text = ">";
            // History shifts down one slot and drops the oldest message; text is rebuilt from
            // oldest to newest, so the new message ends up last.
            for (int i = 9; i > 0; i--) {
                texthistory[i] = texthistory[i-1];
                text = text+"\n\n>"+texthistory[i];
            }
            texthistory[0] = textstring;
            text = text+"\n\n>"+texthistory[0];
            GetComponent<Renderer>().material.color = c;
        }
    }

    void OnGUI() {

    }

    // Update is called once per frame
    void Update () {
        if (Camera.current) {
            transform.LookAt(Camera.current.transform.position, Vector3.up); // Make box face the camera.
        } else if (Camera.main) {
            transform.LookAt(Camera.main.transform.position, Vector3.up); // Make box face the camera.
        }
        // LookAt points the local forward axis at the camera, and the half turn about up makes the
        // text's readable side face it.
        transform.Rotate(Vector3.up, 180); // rotate: box faces camera.
    }
}
