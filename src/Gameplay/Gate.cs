using UnityEngine;

/// <summary>
/// Pitch is randomized per goal between 0.85 and 1.2, and the ball's own AudioSource plays a random
/// clip from aC.
/// </summary>
public class Gate : MonoBehaviour {
    public AudioClip[] aC;

    /// <summary>Обект входа/выхода в ворота</summary>
    static GameObject[] in_obj = new GameObject[2];

    /// <summary>1 или 2</summary>
    public int my_index;

    public string tag_ball = "ball";
    public string tag_bad_ball = "ball DROPED";

    /// <summary>Отработает при столкновения шара с воратами</summary>
    public System.Action onGate = () => { };

    private void OnTriggerEnter(Collider other)
    {
        // Tags are read from the collider's parent, so the ball's collider must sit on a child
        // object.
        GameObject g = other.transform.parent.gameObject;
        in_obj[my_index] = g;

        if (g.tag == tag_ball ||
            g.tag == tag_bad_ball)
        {
            // in_obj is static and shared by every Gate. A goal counts only when an object enters
            // the index 1 trigger after it was last recorded at index 0.
            if (my_index == 1 && in_obj[0] == g)
            {
                onGate();// отработать при столкновения шара с воратами

                // Untagging makes both tag checks fail on later entries, so one ball triggers
                // onGate at most once.
                g.tag = "Untagged";
                g.GetComponent<AudioSource>().pitch = Random.Range(.85f, 1.2f);
                g.GetComponent<AudioSource>().PlayOneShot(aC[Random.Range(0, aC.Length)]);
            }
        }
    }
}
