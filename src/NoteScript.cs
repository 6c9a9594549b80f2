using UnityEngine;
using UnityEngine.UI;

namespace PrilaVo
{
    /// <summary>
    /// On a note object: clicking its button broadcasts the note's id.
    /// </summary>
    public class NoteScript : MonoBehaviour
    {
        public string id = string.Empty;

        void Awake()
        {
            gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                EventDispatcher.global.Dispatch<string>("NoteClick", id);
            });
        }
    }
}
