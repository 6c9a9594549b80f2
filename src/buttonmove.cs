/*
 * Raises this UI object by 10 units in local y when the global "NoteAttribute" event carries its
 * name, and lowers it again when another name arrives while it is fully raised. An event only sets
 * the endpoints and resets timebox, and Update then moves y toward toVector3. The timer grows by
 * 10 per second against a time of 1, so each move takes about 0.1 seconds.
 */
using UnityEngine;

public class buttonmove : MonoBehaviour {
private Vector3 Orgin_position;
private Vector3 Target_position;
    private Vector3 fromVector3;
    private Vector3 toVector3; 
    private float timebox;
    private float time = 1.0f;
    public string id = string.Empty;
    // Use this for initialization
    void Awake() {
        // The listener is removed in OnDestroy, so a destroyed object no longer gets the event.
        EventDispatcher.global.AddListener<string>("NoteAttribute", OnNoteAttribute);
            Orgin_position = gameObject.transform.localPosition;
            Target_position = Orgin_position;
            Target_position.y += 10;
        fromVector3 = Orgin_position;
        toVector3 = Orgin_position;
        id = name;
    }
    public void OnNoteAttribute(string data)
    {
        if (data.Equals(id))
        {
            if (gameObject.transform.localPosition == Target_position)
            {
                return;
            }
            fromVector3 = Orgin_position;
            toVector3 = Target_position;
            timebox = 0.0f;
            return;
        }
        // An object that is still moving is not reversed, because this check needs an exact match
        // with the raised position.
        if (gameObject.transform.localPosition == Target_position)
        {
            fromVector3 = Target_position;
            toVector3 = Orgin_position;
            timebox = 0.0f;
            return;
        }
    }
    void OnDestroy() {
        EventDispatcher.global.RemoveListener<string>("NoteAttribute", OnNoteAttribute);
    }
    void Start() {
    }
    void Update () {
		// Lerp clamps its factor to 1, so y ends exactly on toVector3.y and this check then stops
		// any further updates.
		if(gameObject.transform.localPosition == toVector3)
        {
            return;
        }
        timebox += Time.deltaTime * 10;
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, Mathf.Lerp(fromVector3.y, toVector3.y, timebox / time), gameObject.transform.localPosition.z);
    }
}
